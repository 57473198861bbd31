/*
 * Assembly-level attribute that holds a pre-release name; RuntimeDetails reads it, and a build
 * without it counts as a normal release.
 */
using System;
namespace Jalvefen.SlickSchedule.AddIn.Release
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class AssemblyPreReleaseAttribute : Attribute
    {
        private readonly string releaseName;

        public string ReleaseName => releaseName;


        public AssemblyPreReleaseAttribute(string releaseName)
        {
            this.releaseName = releaseName;
        }
    }
}
