using System;
using System.IO;

namespace MelretroMySQLQueryExplore.Helper
{
    /// <summary>
    /// Files in the program's profile folder, which the installer's RemoveAppFolder deletes on
    /// uninstall.
    /// </summary>
    public static class IOHelper
    {
        public static string ProfileFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Melretro", "MySql Query Explorer");
            }
        }

        public static string ServersInfoPath
        {
            get { return Path.Combine(ProfileFolder, "ServersInfo.xml"); }
        }

        public static string HostInformationPath
        {
            get { return Path.Combine(ProfileFolder, "HostInformation.xml"); }
        }
    }
}
