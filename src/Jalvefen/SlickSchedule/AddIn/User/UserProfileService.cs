/*
 * Gives the per-user data folder: the local application data folder with two fixed subfolder names
 * appended, rebuilt as a path on every read.
 */
using System;
using Jalvefen.SlickSchedule.Common.User;
using System.IO;
using Microsoft.Win32;

namespace Jalvefen.SlickSchedule.AddIn.User
{
    public class UserProfileService : IUserProfileService
    {
        public string HomeFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelvaTor", "SlickSchedule");
            }
        }
    }

}
