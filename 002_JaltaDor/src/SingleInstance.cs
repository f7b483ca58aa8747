using System;
using System.Threading;

namespace JaltaDor
{
    /// <summary>
    /// Keeps the program to one instance per user session: a second start asks the first to come
    /// to the front and ends.
    /// </summary>
    public static class SingleInstance
    {
        private const string ProgramId = "Melretro MySQL Query Explorer {5B1D7A2E-3C4F-4E8B-9A61-0D2F7C8E4B13}";
        public static int WM_SHOWFIRSTINSTANCE = WinApi.RegisterWindowMessage("WM_SHOWFIRSTINSTANCE|" + ProgramId);
        private static Mutex _mutex;

        public static bool Start()
        {
            bool onlyInstance;
            _mutex = new Mutex(true, "Local\\" + ProgramId, out onlyInstance);
            return onlyInstance;
        }

        public static void ShowFirstInstance()
        {
            WinApi.PostMessage((IntPtr)WinApi.HWND_BROADCAST, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
        }

        public static void Stop()
        {
            _mutex.ReleaseMutex();
        }
    }
}
