/*
 * Wraps an embedded WebBrowser that displays the page stored under
 * DynamicServerPageKeysEnum.ResourcesPage. Loading and the browser's Navigating, LoadCompleted and
 * Navigated events are all passed to a single WebBrowserExtension together with this browser
 * instance. ReloadPage loads the same page key again, and MakeVisible switches the control between
 * visible and collapsed.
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
    /// Interaction logic for Resources.xaml
    /// </summary>
    public partial class Resources : UserControl, IResourcesView, INotifyReloadPage
    {
        #region PrivateMembers

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Resources class.
        /// </summary>
        public Resources()
        {
            InitializeComponent();
            // Created before the events are hooked up, since every handler below calls into this
            // helper.
            _webBrowserExtension= new WebBrowserExtension();
            resourcesWebBrowser.Navigating += WebBrowser_Navigating;
            resourcesWebBrowser.LoadCompleted += WebBrowser_LoadCompleted;
            resourcesWebBrowser.Navigated += WebBrowser_Navigated;
            // Loading begins during construction, before the control is shown anywhere.
            _webBrowserExtension.LoadDynamicPage(resourcesWebBrowser, DynamicServerPageKeysEnum.ResourcesPage);

        }

        #endregion

        #region Event Handlers

        private void WebBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            _webBrowserExtension.WebBrowser_Navigated(resourcesWebBrowser,sender, e);
        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            _webBrowserExtension.WebBrowser_LoadCompleted(resourcesWebBrowser,sender, e);
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            _webBrowserExtension.WebBrowser_Navigating(resourcesWebBrowser, sender, e);
        }

        #endregion Event Handlers

        #endregion

        #region Inerfaces

        #region INotifyReloadPage
        
        public void ReloadPage()
        {
            // Uses the same key as the constructor, so any navigation away from the start page is
            // replaced.
            _webBrowserExtension.LoadDynamicPage(resourcesWebBrowser, DynamicServerPageKeysEnum.ResourcesPage);
        }

        #endregion INotifyReloadPage

        #region IResourcesView

        public bool MakeVisible
        {
            get { return _makeVisible; }
            set
            {
                _makeVisible = value;
                // Collapsed frees the layout space, unlike Hidden; _makeVisible keeps the
                // requested state for the getter.
                this.Visibility = _makeVisible ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion IResourcesView

        #endregion Inerfaces

        private bool _makeVisible;
        private WebBrowserExtension _webBrowserExtension;
    }
}
