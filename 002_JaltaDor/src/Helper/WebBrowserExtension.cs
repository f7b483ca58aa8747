/*
 * Chooses what a hosted WPF WebBrowser shows: a page whose URL is read from config, or a bundled
 * offline HTML page when loading fails, an error page appears or no network traffic is seen.
 * LoadDynamicPage sets the page key and _url, and the three event handlers then work from that
 * shared state. Once the offline page loads, _url holds its local path, so the Navigating filter
 * then admits only that page. All navigation goes through UseDispatcherIfNecessary so it runs on
 * the browser's UI thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Navigation;
using JaltaDor.Exceptions;
using JaltaDor.Models;
using TracerX;
using System.Linq;

namespace JaltaDor.Helper
{
    public class WebBrowserExtension
    {
        /// <summary>
        /// The URL the browser may show; Navigating cancels any URI that does not contain it,
        /// compared trimmed and lower-cased.
        /// </summary>
        private string _url;
        private Logger _log;        
        private DynamicServerPageKeysEnum _dynamicServerPageKeysEnum;        
        /// <summary>
        /// Set after the first fallback in LoadCompleted. Loading the offline page raises
        /// LoadCompleted again while the connectivity check still fails, so without this flag the
        /// offline page would reload without end.
        /// </summary>
        private bool isstaticloaded;
        /// <summary>
        /// COM service-provider interface, used by SetSilent to reach the native browser object
        /// behind the managed control.
        /// </summary>
        [ComImport, Guid("6D5140C1-7436-11CE-8034-00AA006009FA"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleServiceProvider
        {
            [PreserveSig]
            int QueryService([In] ref Guid guidService, [In] ref Guid riid, [MarshalAs(UnmanagedType.IDispatch)] out object ppvObject);
        }
        /// <summary>
        /// Turns on silent mode for each new document, then swaps the standard error pages,
        /// detected by their title, for the offline page.
        /// </summary>
        public void WebBrowser_Navigated(WebBrowser webBrowser, object sender, NavigationEventArgs e)
        {   SetSilent(webBrowser, true);
            if (webBrowser.Document != null && (((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "Navigation Canceled" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "Page Not Found" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "This page can’t be displayed" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "This program cannot display the webpage"))
            {   LoadStaticHtmlPage(webBrowser);
            }
        }
        /// <summary>
        /// The offline page is loaded at most once for a missing document or failed connectivity
        /// check. Error-page titles trigger it on every load.
        /// </summary>
        public void WebBrowser_LoadCompleted(WebBrowser webBrowser, object sender, NavigationEventArgs e)
        {   if ((webBrowser.Document == null || !CheckInternetConnectivity()) && !isstaticloaded)
            {   LoadStaticHtmlPage(webBrowser);
                isstaticloaded = true;
            }
            else if (webBrowser.Document != null && (((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "Navigation Canceled" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "Page Not Found" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "This page can’t be displayed" || ((mshtml.HTMLDocument)webBrowser.Document).nameProp.Trim() == "This program cannot display the webpage"))
            {
                LoadStaticHtmlPage(webBrowser);
            }
            // Runs on every completed load that has a document, including the offline page.
            var script = @"document.documentElement.style.overflow ='hidden'";
            if (webBrowser.Document != null)
                webBrowser.InvokeScript("execScript", new object[] { script, "JavaScript" });
        }
        public void WebBrowser_Navigating(WebBrowser webBrowser, object sender, NavigatingCancelEventArgs e)
        {   if (!e.Uri.ToString().Trim().ToLower().Contains(_url.Trim().ToLower()))
            {   e.Cancel = true;
                if (!IsExternalLink(e.Uri))
                {   return;
                }
                var psi = new ProcessStartInfo
                {
                    FileName = e.Uri.AbsoluteUri
                };
                Process.Start(psi);
            }
        }
        /// <summary>
        /// Relative URIs and other schemes such as file or javascript are not opened outside.
        /// </summary>
        private static bool IsExternalLink(Uri uri)
        {   return uri != null && uri.IsAbsoluteUri
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto);
        }
        /// <summary>
        /// The enum member's name is the config key. Any failure, such as a missing key or a
        /// malformed URI, is logged and replaced by the offline page.
        /// </summary>
        public void LoadDynamicPage(WebBrowser webBrowser,DynamicServerPageKeysEnum dynamicServerPageKeysEnum)
        {   try
            {   _dynamicServerPageKeysEnum=dynamicServerPageKeysEnum;
                _url = Helper.Utility.ReadFromConfig(_dynamicServerPageKeysEnum.ToString());
                //Load Dynamic URL
                UseDispatcherIfNecessary(webBrowser, () =>
                {   webBrowser.Navigate(new Uri(_url));
                });
            }
            catch(Exception ex)
            {   if (_log == null)
                {   _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                }
                _log.Error(string.Format("Failed to load Dynamic HTML page. {0}", ex.Message), ex.StackTrace);
                LoadStaticHtmlPage(webBrowser);                
            }
        }
        /// <summary>
        /// Runs the action directly on the UI thread; from another thread it waits on a synchronous
        /// Dispatcher.Invoke.
        /// </summary>
        private void UseDispatcherIfNecessary(WebBrowser webBrowser, Action actionToBeExecuted)
        {   if (webBrowser.Dispatcher.CheckAccess())
            {   actionToBeExecuted();
            }
            else
            {   webBrowser.Dispatcher.Invoke(actionToBeExecuted);
            }
        }
        /// <summary>
        /// Does nothing if the page file is missing, and errors are only logged.
        /// </summary>
        private void LoadStaticHtmlPage(WebBrowser webBrowser)
        {   try
            {   string path = GetURL();
                if (File.Exists(path))
                {   _url = path.Replace(@"\", "/");    
                    UseDispatcherIfNecessary(webBrowser, () =>
                    {   webBrowser.Navigate(new Uri(_url));
                    });
                }
            }
            catch(Exception ex)
            {   if (_log == null)
                {   _log = MelretroAppContainer.ResolveInstance(typeof(Logger)) as Logger;
                }
                _log.Error(string.Format("Failed to load  HTML page. {0}", ex.Message), ex.StackTrace);                
            }
        }
        /// <summary>
        /// Maps the current page key to a file under StaticHTML in the application base directory.
        /// Other keys give an empty string, which File.Exists rejects.
        /// </summary>
        private string GetURL()
        {   string path = AppDomain.CurrentDomain.BaseDirectory;
            string RelativeURL=string.Empty;
            switch (_dynamicServerPageKeysEnum)
            {
                case DynamicServerPageKeysEnum.LevelUpPage:
                    RelativeURL = path + "StaticHTML\\MySQLQueryExplorer-Upgrade-Static.html";
                    break;
                case DynamicServerPageKeysEnum.ResourcesPage:
                    RelativeURL = path + "StaticHTML\\MySQLQueryExplorer-Resources-Static.html";
                    break;
                case DynamicServerPageKeysEnum.MoreFreeToolsPage:
                    RelativeURL = path + "StaticHTML\\MySQLQueryExplorer-MoreFreeTools-Static.html";
                    break;
            }
            return RelativeURL;
        }
        /// <summary>
        /// Queries the document's service provider for IWebBrowser2 and sets its Silent property
        /// through IDispatch. A null document skips everything.
        /// </summary>
        private void SetSilent(WebBrowser browser, bool silent)
        {   if (browser == null)
            {    throw new ArgumentNullException("browser");
            }
            var oleServiceProvider = browser.Document as IOleServiceProvider;
            if (oleServiceProvider != null)
            {   var IID_IWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
                var IID_IWebBrowser2 = new Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E");
                object webBrowser;
                oleServiceProvider.QueryService(ref IID_IWebBrowserApp, ref IID_IWebBrowser2, out webBrowser);
                if (webBrowser != null)
                {
                    webBrowser.GetType().InvokeMember("Silent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.PutDispProperty, null, webBrowser, new object[] { silent });
                }
            }
        }
        /// <summary>
        /// Returns true only when the network is reported available and some IPv4 interface that is
        /// up, not loopback and not tunnel has both sent and received bytes. Any exception yields
        /// false.
        /// </summary>
        private bool CheckInternetConnectivity()
        {
            bool result = false;
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {                    
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                    result = interfaces.Where(face => face.OperationalStatus == OperationalStatus.Up  && (face.NetworkInterfaceType != NetworkInterfaceType.Tunnel && face.NetworkInterfaceType != NetworkInterfaceType.Loopback)).Select(face => face.GetIPv4Statistics()).Any(statistics => (statistics.BytesReceived > 0) && (statistics.BytesSent > 0));                    
                }
            }
            catch (Exception ex)
            {
                new NotificationRoutineException(string.Format("Unable to reach to site due to {0}", ex.Message), ex);
            }
            return result;
        }
    }
}
