/*
 * Hosts an embedded WebBrowser that shows the page registered under
 * DynamicServerPageKeysEnum.MoreFreeToolsPage. One WebBrowserExtension does the page loading and
 * handles the browser's Navigating, Navigated and LoadCompleted events. Each handler passes this
 * browser along with the event, so the shared helper knows which control it is serving. ReloadPage
 * repeats the initial load, and MakeVisible shows or collapses the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;

namespace JaltaDor
{
    /// <summary>
    /// Interaction logic for MoreFreeTools.xaml
    /// </summary>
    public partial class MoreFreeTools : UserControl, IMoreFreeToolsView, INotifyReloadPage
    {
        #region Private Members

        #region Constructor

        public MoreFreeTools()
        {
            InitializeComponent();
            // The helper must exist before the handlers are attached, because each handler
            // forwards straight to it.
            _webBrowserExtension = new WebBrowserExtension();
            moreFreeToolsWebBrowser.Navigating += WebBrowser_Navigating;
            moreFreeToolsWebBrowser.LoadCompleted += WebBrowser_LoadCompleted;
            moreFreeToolsWebBrowser.Navigated += WebBrowser_Navigated;
            // The first load starts in the constructor, so the page begins loading as soon as the
            // control is created.
            _webBrowserExtension.LoadDynamicPage(moreFreeToolsWebBrowser,DynamicServerPageKeysEnum.MoreFreeToolsPage);
        }

        #endregion Constructor

        #region Event Handlers

        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            _webBrowserExtension.WebBrowser_Navigated(moreFreeToolsWebBrowser,sender, e);
        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            _webBrowserExtension.WebBrowser_LoadCompleted(moreFreeToolsWebBrowser,sender, e);
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            _webBrowserExtension.WebBrowser_Navigating(moreFreeToolsWebBrowser, sender, e);
        }

        #endregion Event Handlers

        #endregion Private Members

        #region Inerfaces

        #region INotifyReloadPage

        /// <summary>
        /// Reloads the same page key as the constructor, discarding wherever the user has
        /// navigated.
        /// </summary>
        public void ReloadPage()
        {
            _webBrowserExtension.LoadDynamicPage(moreFreeToolsWebBrowser,DynamicServerPageKeysEnum.MoreFreeToolsPage);
        }

        #endregion INotifyReloadPage

        #region IMoreFreeToolsView

        public bool MakeVisible
        {
            get { return _makeVisible; }
            set
            {
                _makeVisible = value;
                // Collapsed rather than Hidden, so the control takes no layout space while
                // invisible; the getter returns the last value set, not the live Visibility.
                this.Visibility = _makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion IMoreFreeToolsView

        #endregion Inerfaces

        private bool _makeVisible;
        private WebBrowserExtension _webBrowserExtension;
    }
}
