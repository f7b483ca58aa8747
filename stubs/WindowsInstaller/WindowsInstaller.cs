// Stand-in for Windows Installer's custom action API (Microsoft.Deployment.WindowsInstaller), whose
// Session works only inside the Windows Installer host: just what SyneTo's custom action uses, with
// the session's log written to standard output.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public enum ActionResult
    {
        Success
    }

    public class Session
    {
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
