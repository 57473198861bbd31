/*
 * Reports machine, process and build facts, read anew from Environment and the executing assembly
 * on each property access. The log banner and the options page read them.
 */
using Jalvefen.SlickSchedule.AddIn.Release;
using Jalvefen.SlickSchedule.Common.Runtime;
using System;
using System.Reflection;

namespace Jalvefen.SlickSchedule.AddIn.Diagnostics
{
    public class RuntimeDetails : IRuntimeDetails
    {
        public bool Is64BitOS => Environment.Is64BitOperatingSystem;

        public bool Is64BitProcess => Environment.Is64BitProcess;

        public string MachineName => Environment.MachineName;

        public long MemoryWorkingSet => Environment.WorkingSet;

        public string OSVersion => Environment.OSVersion.VersionString;

        public string User => Environment.UserName;

        public Version Version => Assembly.GetExecutingAssembly().GetName().Version;

        public string PreReleaseName
        {
            get
            {
                // Without the assembly attribute the name is an empty string, which the options
                // page treats as a normal release.
                var preReleaseAttribute = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyPreReleaseAttribute)) as AssemblyPreReleaseAttribute;
                return preReleaseAttribute != null ? preReleaseAttribute.ReleaseName : "";
            }
        }
    }
}
