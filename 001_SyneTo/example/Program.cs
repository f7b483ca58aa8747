using System;
using Microsoft.Deployment.WindowsInstaller;
using SyneTo;

namespace SyneTo.Example
{
    /// <summary>
    /// Does the Windows Installer host's part on uninstall: calls the custom action with a session.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            ActionResult result = CustomActions.RemoveAppFolder(new Session());
            Console.WriteLine("RemoveAppFolder: {0}", result);
        }
    }
}
