/*
 * Checks that RemoveAppFolder deletes the program's profile folder and keeps its parent folder. It
 * also checks that the action still reports success when it runs again and there is nothing left
 * to delete.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace SyneTo.Tests
{
    public class CustomActionsTests
    {
        [Fact]
        public void RemoveAppFolderDeletesTheProfileFolderAndReportsSuccess()
        {
            // Each run builds its tree under a new temp folder, so runs never see each other's
            // files.
            string localData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // On Unix, .NET takes the local application data folder from XDG_DATA_HOME, so the
            // profile path resolves under this temp folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", localData);
            string profile = Path.Combine(localData, "Melretro", "MySql Query Explorer");
            // A subfolder with a file, not only top-level files, so the delete has to be
            // recursive.
            Directory.CreateDirectory(Path.Combine(profile, "Export"));
            File.WriteAllText(Path.Combine(profile, "ServersInfo.xml"), "<servers />");
            File.WriteAllText(Path.Combine(profile, "Export", "query.sql"), "select 1");
            try
            {
                Assert.Equal(ActionResult.Success, CustomActions.RemoveAppFolder(new Session()));
                Assert.False(Directory.Exists(profile));
                // Only the program's own folder goes; the parent folder stays.
                Assert.True(Directory.Exists(Path.Combine(localData, "Melretro")));

                // A second run finds the folder gone and must still succeed.
                Assert.Equal(ActionResult.Success, CustomActions.RemoveAppFolder(new Session()));
            }
            finally
            {
                Directory.Delete(localData, true);
            }
        }
    }
}
