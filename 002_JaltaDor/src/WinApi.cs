/*
 * Win32 calls that a second instance uses to reach the first and that the first uses to restore
 * its window.
 */
using System;
using System.Runtime.InteropServices;

namespace JaltaDor
{
    public static class WinApi
    {
        /// <summary>
        /// A message posted to this handle goes to every top-level window. Only windows that know
        /// the registered message act on it.
        /// </summary>
        public const int HWND_BROADCAST = 0xffff;
        private const int SW_RESTORE = 9;

        /// <summary>
        /// The same string gives the same message number in every process, so both instances agree
        /// on it.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Unicode)]
        public static extern int RegisterWindowMessage(string message);

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

        [DllImport("user32")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public static void ShowToFront(IntPtr hwnd)
        {
            // Restores a minimized window before bringing it to the front.
            ShowWindow(hwnd, SW_RESTORE);
            SetForegroundWindow(hwnd);
        }
    }
}
