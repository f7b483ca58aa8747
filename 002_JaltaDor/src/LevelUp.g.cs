namespace JaltaDor {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Navigation;
    
    
    /// <summary>
    /// LevelUp
    /// </summary>
    public class LevelUp : System.Windows.Controls.UserControl, JaltaDor.Interfaces.Views.ILevelUpView, JaltaDor.Interfaces.Views.INotifyReloadPage, System.Windows.Markup.IComponentConnector {
        
        #line 41 "..\..\..\views\LevelUp.xaml"
        internal System.Windows.Controls.WebBrowser levelUpWebBrowser;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        private JaltaDor.Helper.WebBrowserExtension _webBrowserExtension;

        /// <summary>
        /// LevelUp Constructor
        /// </summary>
        public LevelUp() {
            this.InitializeComponent();

            this._webBrowserExtension = new Helper.WebBrowserExtension();
            this.levelUpWebBrowser.Navigating += this.WebBrowser_Navigating;
            this.levelUpWebBrowser.LoadCompleted += this.WebBrowser_LoadCompleted;
            this.levelUpWebBrowser.Navigated += this.WebBrowser_Navigated;
            this._webBrowserExtension.LoadDynamicPage(this.levelUpWebBrowser, Models.DynamicServerPageKeysEnum.LevelUpPage);
        }

        void WebBrowser_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            this._webBrowserExtension.WebBrowser_Navigated(this.levelUpWebBrowser, sender, e);
        }

        private void WebBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            this._webBrowserExtension.WebBrowser_LoadCompleted(this.levelUpWebBrowser, sender, e);
        }

        private void WebBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            this._webBrowserExtension.WebBrowser_Navigating(this.levelUpWebBrowser, sender, e);
        }

        public void ReloadPage()
        {
            this._webBrowserExtension.LoadDynamicPage(this.levelUpWebBrowser, Models.DynamicServerPageKeysEnum.LevelUpPage);
        }

        private bool _makeVisible;

        public bool MakeVisible
        {
            get
            {
                return this._makeVisible;
            }
            set
            {
                this._makeVisible = value;
                this.Visibility = this._makeVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/JaltaDor;component/views/levelup.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\views\LevelUp.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.levelUpWebBrowser = ((System.Windows.Controls.WebBrowser)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
