/*
 * Implements, in one class, every view and dialog interface the tests replace. Each plain call
 * appends its name to Calls, and each message-box call appends "icon: message" to Messages. Both
 * appends are locked because view models may call them from worker threads.
 */
using System.Collections.Generic;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;

namespace JaltaDor.Tests
{
    /// <summary>
    /// Views replaced by recorders of what the view models ask of them.
    /// </summary>
    public class Recorder : IConnectToServer, IMelretroMessageBox, IMelretroTransactionConfirmationBox, ILevelUpView, IResourcesView, IMoreFreeToolsView, IMelretroConfirmationBox, IDashboardView
    {
        public readonly List<string> Calls = new List<string>();
        public readonly List<string> Messages = new List<string>();

        public void ShowWindow()
        {
            lock (Calls) Calls.Add("ShowWindow");
        }

        public void ShowWindow(string message, MelretroMessageBoxIcon icon)
        {
            lock (Messages) Messages.Add(icon + ": " + message);
        }

        public void HideWindow()
        {
            lock (Calls) Calls.Add("HideWindow");
        }

        /// <summary>
        /// A plain property with nothing recorded; whatever a view model sets is kept.
        /// </summary>
        public bool MakeVisible { get; set; }

        public void ReloadPage()
        {
            lock (Calls) Calls.Add("ReloadPage");
        }

        public void ResetAll()
        {
            lock (Calls) Calls.Add("ResetAll");
        }

        public void CloseWindow()
        {
            lock (Calls) Calls.Add("CloseWindow");
        }
    }
}
