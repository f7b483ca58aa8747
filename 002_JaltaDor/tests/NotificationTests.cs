/*
 * Tests the notification routine against a local HttpListener that serves three pages from an
 * in-memory dictionary, so a test changes a page by editing the dictionary. Each OnUpdateReceived
 * call is recorded as "<page> <show> <first run>". Every page must report a first run on the first
 * check, a changed page must report a badge, and an unreachable server must report nothing. The
 * main window's badges must follow these reports, except for a tab already marked as opened.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Models;
using Xunit;

namespace JaltaDor.Tests
{
    /// <summary>
    /// The three pages, served on the address that the test assembly's App.config names.
    /// </summary>
    public sealed class NotificationTests : IDisposable
    {
        /// <summary>
        /// Keys are the request paths the routine asks for. An unknown path throws
        /// KeyNotFoundException in Serve, which ends the serving loop.
        /// </summary>
        private readonly Dictionary<string, string> _pages = new Dictionary<string, string>
        {
            { "/level-up/", "level up 1" }, { "/resources/", "resources 1" }, { "/more-free-tools/", "tools 1" }
        };
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _updates = new List<string>();
        private readonly INotificationRoutine _routine;

        public NotificationTests()
        {
            _listener.Prefixes.Add("http://127.0.0.1:47811/");
            _listener.Start();
            // The thread is a background thread so it cannot keep the test process alive. It
            // answers requests one at a time until the listener stops.
            new Thread(Serve) { IsBackground = true }.Start();
            TestServer.NewContainer();
            _routine = (INotificationRoutine)MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine));
            // The tests read this list only after synchronous CheckServerDataStatus calls on their
            // own thread.
            _routine.OnUpdateReceived += (showNotification, isFirstRun, notifyTo) =>
                _updates.Add(string.Format("{0} {1} {2}", notifyTo, showNotification, isFirstRun));
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // GetContext blocks until a request arrives and throws once the listener is
                    // stopped or closed, which is how this loop ends.
                    var context = _listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes(_pages[context.Request.Url.AbsolutePath]);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>
        /// Checks every DynamicServerPageKeysEnum value in enum order, the order the expected
        /// update lists assume.
        /// </summary>
        private void CheckAll()
        {
            foreach (DynamicServerPageKeysEnum key in Enum.GetValues(typeof(DynamicServerPageKeysEnum)))
            {
                _routine.CheckServerDataStatus(key);
            }
        }

        [Fact]
        public void CheckServerDataStatusTellsFirstRunsAndChangedPages()
        {
            CheckAll();
            // On the first pass every page is new, so each report has showNotification False and
            // isFirstRun True.
            Assert.Equal(new[] { "LevelUp False True", "Resources False True", "MoreFreeTools False True" }, _updates);

            _updates.Clear();
            _pages["/resources/"] = "resources 2";
            CheckAll();
            // Only the resources page changed, so only Resources reports True, and no page counts
            // as a first run any more.
            Assert.Equal(new[] { "LevelUp False False", "Resources True False", "MoreFreeTools False False" }, _updates);

            _updates.Clear();
            _listener.Stop();
            // With the listener stopped, every request fails and the routine reports no update at
            // all.
            CheckAll();
            Assert.Empty(_updates);
        }

        [Fact]
        public void MainWindowBadgesShowChangedPagesUntilTheirTabIsOpened()
        {
            var mainWindow = (IMainWindowViewModel)MelretroAppContainer.ResolveInstance(typeof(IMainWindowViewModel));
            var hostInformation = (HostInformation)MelretroAppContainer.ResolveInstance(typeof(HostInformation));
            CheckAll();
            Assert.True(mainWindow.LevelUpNotification && mainWindow.ResourcesNotification && mainWindow.MoreFreeToolsNotification);

            // The badges are cleared by hand so the next checks show which ones come back on.
            mainWindow.LevelUpNotification = mainWindow.ResourcesNotification = mainWindow.MoreFreeToolsNotification = false;
            // Marking the More Free Tools tab as opened keeps its badge off even though its page
            // changed. Level Up, also changed, gets its badge back, and Resources was not checked
            // and stays off.
            hostInformation.IsMoreFreeToolsClicked = true;
            _pages["/level-up/"] = "level up 2";
            _pages["/more-free-tools/"] = "tools 2";
            _routine.CheckServerDataStatus(DynamicServerPageKeysEnum.LevelUpPage);
            _routine.CheckServerDataStatus(DynamicServerPageKeysEnum.MoreFreeToolsPage);

            Assert.True(mainWindow.LevelUpNotification);
            Assert.False(mainWindow.ResourcesNotification);
            Assert.False(mainWindow.MoreFreeToolsNotification);
        }

        [Fact]
        public void BeginNotificationShowsTheBadgesAtStartUp()
        {
            // One Recorder is registered as all three page views before notification starts.
            var pageView = new Recorder();
            MelretroAppContainer.Context[typeof(Interfaces.Views.ILevelUpView)] = pageView;
            MelretroAppContainer.Context[typeof(Interfaces.Views.IResourcesView)] = pageView;
            MelretroAppContainer.Context[typeof(Interfaces.Views.IMoreFreeToolsView)] = pageView;
            var mainWindow = (IMainWindowViewModel)MelretroAppContainer.ResolveInstance(typeof(IMainWindowViewModel));
            var container = (MelretroAppContainer)MelretroAppContainer.ResolveInstance(typeof(MelretroAppContainer));

            container.BeginNotification();

            // The badges are expected to appear after BeginNotification returns, so they are
            // polled for up to 30 seconds.
            TestServer.WaitFor(() => mainWindow.LevelUpNotification && mainWindow.ResourcesNotification && mainWindow.MoreFreeToolsNotification);
        }
    }
}
