/*
 * Implements a draggable modal confirmation window whose DataContext is the dashboard view model
 * from MelretroAppContainer. It starts hidden and closes when the container raises OnDispose.
 * Show, hide and close go through Dispatcher.Invoke, so each call waits until the UI thread has
 * acted.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JaltaDor.Interfaces.Views;
using JaltaDor.Helper;
using JaltaDor.Interfaces.ViewModels;

namespace JaltaDor.Views
{
    /// <summary>
    /// MelretroConfirmationBox.xaml
    /// </summary>
    public partial class MelretroConfirmationBox : Window, IMelretroConfirmationBox
    {
        #region PrivateMembers
        private IDashboardViewModel _dashboardViewModel;
        #endregion

        #region Constructor
        public MelretroConfirmationBox()
        {
            InitializeComponent();
            var appcontainerInstance = MelretroAppContainer.ResolveInstance(
           typeof(MelretroAppContainer)) as MelretroAppContainer;
            if (appcontainerInstance != null)
                appcontainerInstance.OnDispose += ExecuteDispose;
            // Dispatcher.Invoke runs HideWindow synchronously, so the window is already hidden
            // before the view model is resolved.
            HideWindow();
            _dashboardViewModel =
               MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
          
            // DataContext stays unset if the dashboard view model does not resolve.
            if (_dashboardViewModel != null)
            {
                DataContext = _dashboardViewModel;
            }
        }
        #endregion

        #region
        private void ExecuteDispose()
        {
            this.CloseWindow();
        }
        #endregion

        #region IMelretroConfirmationBox Members
        /// <summary>
        /// Show Window
        /// </summary>
        public void ShowWindow()
        {
            // Invoke blocks the calling thread until ShowDialog returns, that is, until the dialog
            // is closed or hidden.
            this.Dispatcher.Invoke(new Action(() =>
            {
               ShowDialog();
            }));
        }
        /// <summary>
        /// Hide Window
        /// </summary>
        public void HideWindow()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Hide();
            }));
        }
        /// <summary>
        /// Close Window
        /// </summary>
        public void CloseWindow()
        {
            // Reached from ExecuteDispose when the container raises OnDispose, as well as from
            // direct callers.
            this.Dispatcher.Invoke(new Action(Close));
        }

       
        #endregion

        #region Control Event Handlers
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left-button press anywhere on the window starts DragMove, so the window can be
            // dragged by its body.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        #endregion
    }
}
