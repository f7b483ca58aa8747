namespace JaltaDor {
    using System;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// App
    /// </summary>
    public class App : System.Windows.Application {
        private MainWindow _mainWindow;
        private TracerX.Logger _log;
        private JaltaDor.Helper.MelretroAppContainer _melretroAppContainer;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// App Constructor
        /// </summary>
        public App() {
            this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
            this._melretroAppContainer = new JaltaDor.Helper.MelretroAppContainer();
            this._log = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) as TracerX.Logger;
        }
        
        protected override void OnStartup(System.Windows.StartupEventArgs e) {
            if (!SingleInstance.Start()) {
                SingleInstance.ShowFirstInstance();
                this.MainWindow_Closed(null, e);
                return;
            }
            try {
                this.StartApp(e);
            }
            finally {
                SingleInstance.Stop();
            }
            
        }
        
        private void StartApp(System.Windows.StartupEventArgs e) {
            this._log.Debug("Application Start-up Begins");
            this._mainWindow = new MainWindow();
            JaltaDor.Helper.MelretroAppContainer.Context.Add(typeof(JaltaDor.Interfaces.Views.IMainWindowView), this._mainWindow);
            this._melretroAppContainer.BeginNotification();
            this.MainWindow = this._mainWindow;
            this.MainWindow.Closed += this.MainWindow_Closed;
            base.OnStartup(e);
            this._log.Debug("Application Start-up Ends");
            this.MainWindow.ShowDialog();
        }
        
        private void MainWindow_Closed(object sender, System.EventArgs e) {
            if ((this._melretroAppContainer != null)) {
                this._melretroAppContainer.OnDisposeApp();
            }
        }
        
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e) {
            if ((this._log != null)) {
                this._log.Error(e.Exception.Message, e.Exception.StackTrace);
            }
            MessageBox.Show(e.Exception.Message, "Melretro MySQL Query Explorer", MessageBoxButton.OK, MessageBoxImage.Hand);
            e.Handled = true;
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
            System.Uri resourceLocater = new System.Uri("/JaltaDor;component/app.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main() {
            System.Windows.SplashScreen splashScreen = new System.Windows.SplashScreen("assets/windows%20free%20tool%20splash%20screen.png");
            splashScreen.Show(true);
            JaltaDor.App app = new JaltaDor.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
