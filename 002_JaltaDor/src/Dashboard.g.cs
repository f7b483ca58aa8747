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
    /// Dashboard
    /// </summary>
    public class Dashboard : System.Windows.Controls.UserControl, JaltaDor.Interfaces.Views.IDashboardView, System.Windows.Markup.IComponentConnector {
        
        private TracerX.Logger _log;
        
        #line 50 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.Grid MainGrid;
        
        #line default
        #line hidden
        
        #line 67 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.ComboBox frequencyCombo;
        
        #line default
        #line hidden
        
        #line 81 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.Primitives.ToggleButton toggleBtn;
        
        #line default
        #line hidden
        
        #line 106 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.TextBlock Servertb;
        
        #line default
        #line hidden
        
        #line 107 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.TextBlock InstanceDetailtb;
        
        #line default
        #line hidden
        
        #line 110 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.ComboBox DatabaseCombobox;
        
        #line default
        #line hidden
        
        #line 127 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.TextBlock txtServerName;
        
        #line default
        #line hidden
        
        #line 137 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.Grid QueryMonitorGrid;
        
        #line default
        #line hidden
        
        #line 140 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.DataGrid querydatagrid;
        
        #line default
        #line hidden
        
        #line 242 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.Grid QueryExecutionDetailGrid;
        
        #line default
        #line hidden
        
        #line 248 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.TabControl Tab;
        
        #line default
        #line hidden
        
        #line 252 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.TextBox txtQuerystatement;
        
        #line default
        #line hidden
        
        #line 270 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.DataGrid explainplandatagrid;
        
        #line default
        #line hidden
        
        #line 298 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.Grid ExecutionStatisticssummarygrid;
        
        #line default
        #line hidden
        
        #line 304 "..\..\..\views\Dashboard.xaml"
        internal System.Windows.Controls.DataGrid statisticquerydatagrid;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// Dashboard Constructor
        /// </summary>
        public Dashboard() {
            this.InitializeComponent();
            this.DataContext = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(JaltaDor.Interfaces.ViewModels.IDashboardViewModel)) as JaltaDor.Interfaces.ViewModels.IDashboardViewModel;
            ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).ViewContext = this.Dispatcher.Invoke<System.Threading.SynchronizationContext>(new System.Func<System.Threading.SynchronizationContext>(() => { return System.Threading.SynchronizationContext.Current; }));
            ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).OnBeginProcess += new JaltaDor.Interfaces.ViewModels.ProcessInformer(() =>{
this.Dispatcher.BeginInvoke(new Action(() => {
System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
}));
});
            ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).OnEndProcess += new JaltaDor.Interfaces.ViewModels.ProcessInformer(() =>{
this.Dispatcher.BeginInvoke(new Action(() => {
System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
}));
});
            this._log = JaltaDor.Helper.MelretroAppContainer.ResolveInstance(typeof(TracerX.Logger)) as TracerX.Logger;
            this.SizeChanged += this.Dashboard_SizeChanged;
        }
        
        public void ResetAll() {
            try {
                this.Dispatcher.Invoke(new Action(() =>
                {
                
                }));
            }
            catch (Exception ex)
            {
                this._log.Error(ex.Message, ex.StackTrace);
            }
        }

        private bool _makeVisible;
        
        public bool MakeVisible {
            get {
                return this._makeVisible;
            }
            set {
                this._makeVisible = value;
                this.Visibility = this._makeVisible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        private int height;

        private void Dashboard_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            this.height = (int)e.NewSize.Height;
            if (((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).WindowHeight == 0)
            {
                ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).WindowHeight = (int)e.NewSize.Height;
                ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightFrom = 35;
                ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightTo = 35;

            }
            else
            {
                ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).WindowHeight = (int)e.NewSize.Height;
                if (this.QueryExecutionDetailGrid.Height > 35)
                {
                    System.Windows.Media.Animation.Storyboard storyboard = (System.Windows.Media.Animation.Storyboard)this.TryFindResource("QueryExecutionDetailGridStoryboard");
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightFrom = this.height - 200;
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightTo = this.height - 200;
                    storyboard.Begin();
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightFrom = this.height - 200;
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightTo = 35;
                }
                else
                {
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightFrom = 35;
                    ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).StoryboardHeightTo = this.height - 200;
                }
            }
            this.querydatagrid.MaxHeight = Math.Max(0, this.height - 205);
            
            this.txtQuerystatement.Height = Math.Max(0, this.height - 344);
            this.explainplandatagrid.Height = Math.Max(0, this.height - 294);
            this.statisticquerydatagrid.Height = Math.Max(0, this.height - 364);
        }

        private void Grid_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            ((JaltaDor.Interfaces.ViewModels.IDashboardViewModel)(this.DataContext)).IsSleepmode = false;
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
            System.Uri resourceLocater = new System.Uri("/JaltaDor;component/views/dashboard.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\views\Dashboard.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.MainGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.frequencyCombo = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 3:
            this.toggleBtn = ((System.Windows.Controls.Primitives.ToggleButton)(target));
            return;
            case 4:
            this.Servertb = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.InstanceDetailtb = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.DatabaseCombobox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 7:
            this.txtServerName = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.QueryMonitorGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 9:
            this.querydatagrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 10:
            this.QueryExecutionDetailGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 11:
            this.Tab = ((System.Windows.Controls.TabControl)(target));
            return;
            case 12:
            
            #line 249 "..\..\..\views\Dashboard.xaml"
            ((System.Windows.Controls.Grid)(target)).GotFocus += new System.Windows.RoutedEventHandler(this.Grid_GotFocus);
            
            #line default
            #line hidden
            return;
            case 13:
            this.txtQuerystatement = ((System.Windows.Controls.TextBox)(target));
            return;
            case 14:
            this.explainplandatagrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            case 15:
            this.ExecutionStatisticssummarygrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 16:
            this.statisticquerydatagrid = ((System.Windows.Controls.DataGrid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
