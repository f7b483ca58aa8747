namespace JaltaDor {
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public class MainWindow : System.Windows.Window, JaltaDor.Interfaces.Views.IMainWindowView, System.Windows.Markup.IComponentConnector {
        
        #line 57 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Border appBorder;
        
        #line default
        #line hidden
        
        #line 81 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Grid melretroTitle;
        
        #line default
        #line hidden
        
        #line 92 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Image melretroImage;
        
        #line default
        #line hidden
        
        #line 100 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.TextBlock melretroText1;
        
        #line default
        #line hidden
        
        #line 109 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.TextBlock melretroText2;
        
        #line default
        #line hidden
        
        #line 118 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.TextBlock melretroVersion;
        
        #line default
        #line hidden
        
        #line 122 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Button maxRestBtn;
        
        #line default
        #line hidden
        
        #line 142 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Button btnDashboard;
        
        #line default
        #line hidden
        
        #line 189 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Button btnLevelUp;
        
        #line default
        #line hidden
        
        #line 233 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Button btnResources;
        
        #line default
        #line hidden
        
        #line 275 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Button btnMoreFreeTools;
        
        #line default
        #line hidden
        
        #line 315 "..\..\..\views\MainWindow.xaml"
        internal System.Windows.Controls.Grid UserControlGrid;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        private JaltaDor.Interfaces.ViewModels.IMainWindowViewModel _mainWindowViewModel;
        
        private TracerX.Logger _log;
        
        private JaltaDor.Interfaces.Views.IDashboardView _dashboardView;
        
        private JaltaDor.Interfaces.Views.ILevelUpView _levelUpView;
        
        private JaltaDor.Interfaces.Views.IResourcesView _resourcesView;
        
        private JaltaDor.Interfaces.Views.IMoreFreeToolsView _moreFreeToolsView;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public MainWindow() {
            this.InitializeComponent();
            this.melretroTitle.MouseLeftButtonDown += ((object sender, MouseButtonEventArgs args) =>
                DragMove()
            );
            this.MaxHeight = System.Windows.SystemParameters.MaximizedPrimaryScreenHeight;
            this.InitSpecificData();
        }
        
        protected override void OnSourceInitialized(System.EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = System.Windows.PresentationSource.FromVisual(this) as System.Windows.Interop.HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// Show User control on the click of Tabs
        /// </summary>
        public void ShowTab(JaltaDor.Models.MainTabs maintab) {
            try {
                var styleWithImage = SetDefaultState();
                this.ActivateContentControl(maintab, styleWithImage);
                this.NotifyToOffNotificationSymbol(maintab);
            }
            catch (Exception ex) {
                _log.Error(string.Format("Falied to Show Tab. {0}", ex.Message), ex.StackTrace);
            }
        }
        
        private void ActivateContentControl(JaltaDor.Models.MainTabs maintab, System.Windows.Style styleWithImage) {
            var serverInformation = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Models.HostInformation)) as JaltaDor.Models.HostInformation;
            switch (maintab)
            {
                case JaltaDor.Models.MainTabs.Dashboard:
                    this.btnDashboard.Style = styleWithImage;
                    this._dashboardView.MakeVisible = true;
                    this.UserControlGrid.Children.Clear();
                    this.UserControlGrid.Children.Add(this._dashboardView as System.Windows.Controls.UserControl);
                    break;
                case JaltaDor.Models.MainTabs.LevelUp:
                    this.btnLevelUp.Style = styleWithImage;
                    this._levelUpView.MakeVisible = true;
                    this.UserControlGrid.Children.Clear();	
					serverInformation.IsLevelUpClicked = true;
                    this.UserControlGrid.Children.Add(this._levelUpView as System.Windows.Controls.UserControl);
                    break;
                case JaltaDor.Models.MainTabs.Resources:
                    this.btnResources.Style = styleWithImage;
                    this._resourcesView.MakeVisible = true;
                    this.UserControlGrid.Children.Clear();
					serverInformation.IsResourceesClicked = true;
                    this.UserControlGrid.Children.Add(this._resourcesView as System.Windows.Controls.UserControl);
                    break;
                case JaltaDor.Models.MainTabs.MoreFreeTools:
                    this.btnMoreFreeTools.Style = styleWithImage;
                    this._moreFreeToolsView.MakeVisible = true;
                    this.UserControlGrid.Children.Clear();
					serverInformation.IsMoreFreeToolsClicked = true;
                    this.UserControlGrid.Children.Add(this._moreFreeToolsView as System.Windows.Controls.UserControl);
                    break;
                default:
                    break;
            }
        }

        public void ShowWindow()
        {
            this.Show();
        }

        public void MinimizeWindow()
        {
            this.WindowState = WindowState.Minimized;
        }

        public string MaximizeWindow()
        {
            return this.ChangeWindowState();
        }

        public void ExitWindow()
        {
            this.Close();
        }
        
        private void InitSpecificData() {
            this._dashboardView = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.Views.IDashboardView)) as JaltaDor.Interfaces.Views.IDashboardView;
            this._levelUpView = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.Views.ILevelUpView)) as JaltaDor.Interfaces.Views.ILevelUpView;
            this._resourcesView = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.Views.IResourcesView)) as JaltaDor.Interfaces.Views.IResourcesView;
            this._moreFreeToolsView = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.Views.IMoreFreeToolsView)) as JaltaDor.Interfaces.Views.IMoreFreeToolsView;
            this._mainWindowViewModel = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.ViewModels.IMainWindowViewModel)) as JaltaDor.Interfaces.ViewModels.IMainWindowViewModel;
            this._log = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) as TracerX.Logger;

            if (this._mainWindowViewModel != null)
            {
                this.DataContext = this._mainWindowViewModel;
            }
            
            this.ShowTab(JaltaDor.Models.MainTabs.Dashboard);

            this.Closed += (object sender, EventArgs e) => {
                this.Close();                
            };
        }

        private Style SetDefaultState()
        {
            var styleWithImage = this.FindResource("WindowButtonStyleWithImage") as System.Windows.Style;
            var styleWithOutImage = this.FindResource("WindowButtonStyle") as System.Windows.Style;

            this.btnDashboard.Style = styleWithOutImage;
            this.btnLevelUp.Style = styleWithOutImage;
            this.btnResources.Style = styleWithOutImage;
            this.btnMoreFreeTools.Style = styleWithOutImage;

            this._dashboardView.MakeVisible = false;
            this._levelUpView.MakeVisible = false;
            this._resourcesView.MakeVisible = false;
            this._moreFreeToolsView.MakeVisible = false;
            return styleWithImage;
        }

        private void NotifyToOffNotificationSymbol(JaltaDor.Models.MainTabs maintab)
        {
            switch (maintab)
            {
                case JaltaDor.Models.MainTabs.LevelUp:
                    if (this._mainWindowViewModel.LevelUpNotification)
                    {
                        this._mainWindowViewModel.LevelUpNotification = false;
                    }
                    break;
                case JaltaDor.Models.MainTabs.Resources:
                    if (this._mainWindowViewModel.ResourcesNotification)
                    {
                        this._mainWindowViewModel.ResourcesNotification = false;
                    }
                    break;
                case JaltaDor.Models.MainTabs.MoreFreeTools:
                    if (this._mainWindowViewModel.MoreFreeToolsNotification)
                    {
                        this._mainWindowViewModel.MoreFreeToolsNotification = false;
                    }
                    break;
                default:
                    break;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {

            var currentSize = e.NewSize;
			
            if (currentSize.Height >= System.Windows.SystemParameters.MaximizedPrimaryScreenHeight) {

                if (e.NewSize.Width >= System.Windows.SystemParameters.FullPrimaryScreenWidth) {
                    this.WindowState = WindowState.Maximized;
                    this._mainWindowViewModel.MaxButtonImagePath = "../Assets/Restore-Icon-Orange.png";
                    this.maxRestBtn.ToolTip = "Restore";
                    return;
                }
            }
            this.WindowState = WindowState.Normal;
            this.maxRestBtn.ToolTip = "Maximize";
            this._mainWindowViewModel.MaxButtonImagePath = "../Assets/Maximize-Melretro.png";
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if ((e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Border" && ((Border)e.MouseDevice.Target).Name == "appBorder") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Grid" && ((Grid)e.MouseDevice.Target).Name == "melretroTitle") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "Image" && ((Image)e.MouseDevice.Target).Name == "melretroImage") ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "TextBlock" && (((TextBlock)e.MouseDevice.Target).Name == "melretroText1" || ((TextBlock)e.MouseDevice.Target).Name == "melretroText2")) ||
                (e.MouseDevice.Target != null && e.MouseDevice.Target.GetType().Name == "TextBlock" && ((TextBlock)e.MouseDevice.Target).Name == "melretroVersion"))
            {
                this.ChangeWindowState();
            }
        }

        private string ChangeWindowState()
        {
            string imagePath = string.Empty;
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
                imagePath = "../Assets/Maximize-Melretro.png";
                this.maxRestBtn.ToolTip = "Maximize";
            }
            else
            {
                this.WindowState = WindowState.Maximized;
                imagePath = "../Assets/Restore-Icon-Orange.png";
                this.maxRestBtn.ToolTip = "Restore";
            }
            return imagePath;
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == SingleInstance.WM_SHOWFIRSTINSTANCE)
            {
                WinApi.ShowToFront(hwnd);
            }

            return IntPtr.Zero;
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
            System.Uri resourceLocater = new System.Uri("/JaltaDor;component/views/mainwindow.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\views\MainWindow.xaml"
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

            #line 45 "..\..\..\views\MainWindow.xaml"
            ((JaltaDor.MainWindow)(target)).SizeChanged += new System.Windows.SizeChangedEventHandler(this.Window_SizeChanged);

            #line default
            #line hidden
            
            #line 46 "..\..\..\views\MainWindow.xaml"
            ((JaltaDor.MainWindow)(target)).MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.Window_MouseDoubleClick);

            #line default
            #line hidden
            return;
            case 2:
            this.appBorder = ((System.Windows.Controls.Border)(target));
            return;
            case 3:
            this.melretroTitle = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.melretroImage = ((System.Windows.Controls.Image)(target));
            return;
            case 5:
            this.melretroText1 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.melretroText2 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.melretroVersion = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.maxRestBtn = ((System.Windows.Controls.Button)(target));
            return;
            case 9:
            this.btnDashboard = ((System.Windows.Controls.Button)(target));
            return;
            case 10:
            this.btnLevelUp = ((System.Windows.Controls.Button)(target));
            return;
            case 11:
            this.btnResources = ((System.Windows.Controls.Button)(target));
            return;
            case 12:
            this.btnMoreFreeTools = ((System.Windows.Controls.Button)(target));
            return;
            case 13:
            this.UserControlGrid = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
