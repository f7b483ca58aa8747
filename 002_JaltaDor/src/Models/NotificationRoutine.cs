using System;
using System.Collections.Generic;
using System.Net;
using JaltaDor.Exceptions;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;

namespace JaltaDor.Models
{
    /// <summary>
    /// Downloads a dynamic page and compares it with the copy kept from the last check of the same
    /// page, so that the main window can mark a tab whose page changed.
    /// </summary>
    public class NotificationRoutine : INotificationRoutine
    {
        private readonly Dictionary<DynamicServerPageKeysEnum, string> _lastContents = new Dictionary<DynamicServerPageKeysEnum, string>();

        public event NotifyUpdate OnUpdateReceived;

        /// <summary>
        /// The first check of a page is its first run; a later one notifies when the page changed.
        /// A page that cannot be downloaded is logged and raises nothing.
        /// </summary>
        public void CheckServerDataStatus(DynamicServerPageKeysEnum key)
        {
            string content;
            try
            {
                using (var webClient = new WebClient())
                {
                    content = webClient.DownloadString(Utility.ReadFromConfig(key.ToString()));
                }
            }
            catch (Exception ex)
            {
                new NotificationRoutineException(string.Format("Unable to check {0} for updates. {1}", key, ex.Message), ex);
                return;
            }
            string lastContent;
            bool isFirstRun;
            lock (_lastContents)
            {
                isFirstRun = !_lastContents.TryGetValue(key, out lastContent);
                _lastContents[key] = content;
            }
            var onUpdateReceived = OnUpdateReceived;
            if (onUpdateReceived != null)
            {
                onUpdateReceived(!isFirstRun && content != lastContent, isFirstRun, TabOf(key));
            }
        }

        private static MainTabs TabOf(DynamicServerPageKeysEnum key)
        {
            switch (key)
            {
                case DynamicServerPageKeysEnum.LevelUpPage:
                    return MainTabs.LevelUp;
                case DynamicServerPageKeysEnum.ResourcesPage:
                    return MainTabs.Resources;
                default:
                    return MainTabs.MoreFreeTools;
            }
        }
    }
}
