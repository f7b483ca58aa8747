/*
 * Shows a modal list of network servers and returns the chosen machine name. The constructor binds
 * a view model from MelretroAppContainer and sets the wait cursor. It also creates, but does not
 * start, a thread that calls PopulateHostNames. ShowBrowseServers starts that thread and blocks in
 * ShowDialog, while Loaded hands the view model the UI SynchronizationContext as its ViewContext.
 * ProcessCompleted restores the cursor, reports an empty result and sorts the grid. HideDialog
 * closes the window and aborts the thread if it is still running.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Helper;

namespace JaltaDor.Views
{
    /// <summary>
    /// Interaction logic for BrowseServersWindow.xaml
    /// </summary>
    public partial class BrowseServersWindow : Window, IBrowseServers
    {
        #region PrivateMembers

        #region Constructor

        public BrowseServersWindow()
        {
            InitializeComponent();
            this._iBrowseServersViewModel = MelretroAppContainer.ResolveInstance(typeof (IBrowseServersViewModel)) as IBrowseServersViewModel;
            this.DataContext = _iBrowseServersViewModel;
            Hide();
            // Wait cursor stays on until ProcessCompleted or HideDialog sets it back to the arrow
            // on the dispatcher.
            Mouse.OverrideCursor = Cursors.Wait;
            // The thread is created once and held readonly; Thread.Start throws if called a second
            // time, so ShowBrowseServers can run only once per window instance.
            _task = new Thread(() =>
            {
                _iBrowseServersViewModel.PopulateHostNames();
            });
        }

        #endregion

        private IBrowseServersViewModel _iBrowseServersViewModel;
        private readonly Thread _task;
        #endregion

        #region Control Event handlers

        /// <summary>
        /// Sets the view context of the ViewModel to the synchronization context of the control dispatcher.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            if (_iBrowseServersViewModel != null)
            {
                // Dispatcher.Invoke runs the lambda on the UI thread, so
                // SynchronizationContext.Current there is the dispatcher's context, which the view
                // model receives.
                _iBrowseServersViewModel.ViewContext = Dispatcher.Invoke(
                       () => SynchronizationContext.Current);
            }
        }

        #endregion
        #region IBrowseServers Members

        public string ShowBrowseServers()
        {
            // InitialText is set before the thread starts, so the placeholder is in place while
            // the hosts load.
            _iBrowseServersViewModel.InitialText = "Loading...";
            _task.Start();
            ShowDialog();
            // Null is returned when no machine was selected, such as when the window closes
            // without a choice.
            if (_iBrowseServersViewModel.SelectedMachineName == null)
            {
                return null;
            }
            return _iBrowseServersViewModel.SelectedMachineName.MachineName;
        }
        /// <summary>
        /// Hides the window.
        /// </summary>
        public void HideDialog()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //turn off waiting cursor
                Mouse.OverrideCursor = Cursors.Arrow;
                this.Hide();
                Close();
                try
                {
                    // A still-running thread is aborted, and any exception from IsAlive or Abort
                    // is swallowed so the close always completes.
                    if (_task.IsAlive)
                        _task.Abort();
                }
                catch
                {
                    // ignored
                }
            }));
        }
       
        public void ProcessCompleted()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Mouse.OverrideCursor = Cursors.Arrow;

                // The message appears only when MachineNames exists and is empty; a null list
                // shows nothing.
                if (_iBrowseServersViewModel.MachineNames != null && _iBrowseServersViewModel.MachineNames.Count == 0)
                {
                    MessageBox.Show("No neighbouring network servers found", "Melretro MySQL Query Explorer", MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                }

                // An ascending sort on MachineName is added only when the grid holds at least two
                // rows.
                if (serverListDataGrid.Items != null && serverListDataGrid.Items.Count > 1)
                {
                    serverListDataGrid.Items.SortDescriptions.Add(
                           new System.ComponentModel.SortDescription("MachineName",
                                                                     System.ComponentModel.ListSortDirection.Ascending));
                }
            }));
        }
        #endregion

        private void SelectServerInstance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter sets IsEnterKeyPressed and hides the dialog only when OKCommand can execute;
            // any other key clears the flag.
            if (e.Key == Key.Return)
            {
                ((IBrowseServersViewModel)this.DataContext).IsEnterKeyPressed = true;
                if (((IBrowseServersViewModel)this.DataContext).OKCommand.CanExecute(null))
                {
                    this.HideDialog();
                }
            }
            else
            {
                ((IBrowseServersViewModel)this.DataContext).IsEnterKeyPressed = false;
            }
        }
    }
}
