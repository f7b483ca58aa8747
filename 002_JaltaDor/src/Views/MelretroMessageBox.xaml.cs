/*
 * Provides a draggable modal message window backed by IMelretroMessageBoxViewModel from
 * MelretroAppContainer. ShowWindow writes the message text and an icon path into the view model
 * and then opens the dialog. The window starts hidden and closes when the container raises
 * OnDispose. All window operations use Dispatcher.Invoke, so callers block until the UI thread has
 * finished them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JaltaDor.Interfaces.Views;
using JaltaDor.Helper;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Models;

namespace JaltaDor.Views
{
    /// <summary>
    /// MelretroMessageBox.xaml
    /// </summary>
    public partial class MelretroMessageBox : Window, IMelretroMessageBox
    {
        #region PrivateMembers
        private IMelretroMessageBoxViewModel _melretroMessageBoxViewModel;
        #endregion
        #region Constructor
        public MelretroMessageBox()
        {
            InitializeComponent();
            var appcontainerInstance = MelretroAppContainer.ResolveInstance(
              typeof(MelretroAppContainer)) as MelretroAppContainer;
            if (appcontainerInstance != null)
                appcontainerInstance.OnDispose += ExecuteDispose;
            // HideWindow runs synchronously via Invoke, before the view model is resolved.
            HideWindow();
            _melretroMessageBoxViewModel =
               MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBoxViewModel)) as IMelretroMessageBoxViewModel;
            // DataContext is assigned only when the view model resolves.
            if (_melretroMessageBoxViewModel != null)
            {
                DataContext = _melretroMessageBoxViewModel;
            }
        }
        #endregion
        #region
        private void ExecuteDispose()
        {
            this.CloseWindow();
        }
        #endregion

        #region IMelretroMessageBox Members
        /// <summary>
        /// Show Window
        /// </summary>
        public void ShowWindow(string message, MelretroMessageBoxIcon icon)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Message and IconPath are set before ShowDialog, so the dialog opens with the new
                // content; only MelretroMessageBoxIcon.Error picks the error image, and every
                // other value gets the warning image.
                _melretroMessageBoxViewModel.Message = message;
                _melretroMessageBoxViewModel.IconPath = icon == MelretroMessageBoxIcon.Error
                                                         ? "../Assets/Error.png"
                                                         : "../Assets/Warning.png";
                // The calling thread stays blocked in Invoke until this dialog is dismissed.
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
            // ExecuteDispose calls this when the container is disposed.
            this.Dispatcher.Invoke(new Action(Close));
        }
        
        #endregion

        #region Control Event Handlers
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging with the left button moves the window from any point on it.
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        } 
        #endregion
    }
}
