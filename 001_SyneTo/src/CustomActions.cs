/*
 * Deletes a per-user folder under local application data during installation, logs the attempt,
 * and reports success even when deletion fails.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace SyneTo
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult RemoveAppFolder(Session session)
        {
            try
            {
                session.Log("Begin RemoveAppFolder custom action");

                if (Directory.Exists(ProfilesFolder))
                {
                    // Passing true deletes the folder's contents as well; without it a non-empty
                    // folder would throw.
                    Directory.Delete(ProfilesFolder, true);
                }
            }
            catch (Exception ex)
            {
                session.Log(string.Format("Failed RemoveAppFolder custom action due to {0}", ex.Message));
            }
            // Also reached after a caught exception, so failures are only logged.
            return ActionResult.Success;
        }

        private static string ProfilesFolder
        {
            get
            {
                // The Create option makes the base folder exist before the path is built.
                string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.Create);
                return System.IO.Path.Combine(folder, "Melretro", "MySql Query Explorer");
            }
        }
    }
}
