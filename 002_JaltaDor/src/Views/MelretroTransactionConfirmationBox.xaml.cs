/*
 * Provides a draggable modal window for confirming a transaction, with the dashboard view model
 * from MelretroAppContainer as its DataContext. It hides itself during construction and closes
 * when the container raises OnDispose. ShowWindow, HideWindow and CloseWindow each wrap one window
 * call in Dispatcher.Invoke, so the caller waits for the UI thread.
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
    /// MelretroTransactionConfirmationBox.xaml
    /// </summary>
    public partial class MelretroTransactionConfirmationBox : Window, IMelretroTransactionConfirmationBox
    {
        #region PrivateMembers
        private IDashboardViewModel _dashboardViewModel;
        #endregion

        #region Constructor
        public MelretroTransactionConfirmationBox()
        {
            InitializeComponent();
            var appcontainerInstance = MelretroAppContainer.ResolveInstance(
           typeof(MelretroAppContainer)) as MelretroAppContainer;
            if (appcontainerInstance != null)
                appcontainerInstance.OnDispose += ExecuteDispose;
            // Invoke hides the window at once, before the dashboard view model is looked up.
            HideWindow();
            _dashboardViewModel =
               MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
          
            // A failed resolution leaves DataContext unset.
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

        #region IMelretroTransactionConfirmationBox Members
        /// <summary>
        /// Show Window
        /// </summary>
        public void ShowWindow()
        {
            // Invoke keeps the caller blocked until ShowDialog returns when the dialog is closed
            // or hidden.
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
            // Also reached through ExecuteDispose when the container's OnDispose fires.
            this.Dispatcher.Invoke(new Action(Close));
        }

       
        #endregion

        #region Control Event Handlers
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts DragMove; other buttons do nothing here.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }
        #endregion
    }
}
