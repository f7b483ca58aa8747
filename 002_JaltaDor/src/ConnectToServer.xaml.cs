/*
 * Runs the connect-to-server window. The constructor binds it to a view model resolved from
 * MelretroAppContainer and closes it when the container raises OnDispose. ShowWindow copies the
 * saved HostInformation into the view model and the controls, and then opens the window modally.
 * The saved data covers the server name, the user name, auto-connect, the remembered servers, the
 * remember flag, the password and the port. The event handlers copy the password and the typed
 * port back into the view model, clear the password for a blank or placeholder user name, and run
 * the connect command on Enter. Show, hide and close go through Dispatcher.BeginInvoke, so they
 * return before the window changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JaltaDor.Interfaces.Views;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Helper;
using JaltaDor.Models;
using JaltaDor.Exceptions;

namespace JaltaDor
{
    /// <summary>
    /// Interaction logic for ConnectToServer.xaml
    /// </summary>
    public partial class ConnectToServer : Window, IConnectToServer
    {
        #region PrivateMembers

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ConnectToServer class.
        /// </summary>
        public ConnectToServer()
        {
            // InitializeComponent must run first so the named controls (pass, PortNumber,
            // HostList, txtServerName) exist before any later code touches them.
            InitializeComponent();

            //This should be resolved as singleton instance, since it has to persist the value which are initialized by the user
            var connectToServerViewModel =
                MelretroAppContainer.ResolveInstance(typeof (IConnectToServerViewModel)) as IConnectToServerViewModel;
            // The window keeps no field for the view model; ShowWindow and every handler read it
            // back by casting DataContext.
            this.DataContext = connectToServerViewModel;

            var appcontainerInstance =
                MelretroAppContainer.ResolveInstance(typeof (MelretroAppContainer)) as MelretroAppContainer;
            // ExecuteDispose is attached only when the container resolves, so the window's closing
            // is tied to the container's OnDispose event.
            if (appcontainerInstance != null)
                appcontainerInstance.OnDispose += ExecuteDispose;

            // Hide is queued on the dispatcher, so it takes effect after the constructor has
            // returned.
            HideWindow();

        }

        #endregion

        #endregion

        #region IConnectToServer Members

        /// <summary>
        /// Shows the window.
        /// </summary>
        public void ShowWindow()
        {
            
            // All reads and writes run inside one queued dispatcher action, so ShowWindow can be
            // called from any thread and returns before the window appears.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // HostInformation holds the saved connection settings that seed the form.
                var hostInfo = MelretroAppContainer.ResolveInstance(typeof (HostInformation)) as HostInformation;

                ((IConnectToServerViewModel)this.DataContext).EnteredHostName = hostInfo.ConnectionParameters.ServerName;
                ((IConnectToServerViewModel)this.DataContext).UserName = hostInfo.ConnectionParameters.UserName;
                ((IConnectToServerViewModel)this.DataContext).IsAutoConnect = hostInfo.IsAutoConnected;
                // The host list is rebuilt only when saved servers exist; otherwise HostNames
                // keeps whatever it already held.
                if (hostInfo.ConnectedServers.Count > 0)
                {
                    ((IConnectToServerViewModel)this.DataContext).HostNames.Clear();
                    // Clear and re-add reuse the same collection instance, and the browse entry is
                    // appended last. For saved servers A and B the list becomes A, B, <Browse for
                    // more...>.
                    foreach (var s in hostInfo.ConnectedServers)
                    {
                        ((IConnectToServerViewModel)this.DataContext).HostNames.Add(s);
                    }
                    ((IConnectToServerViewModel)this.DataContext).HostNames.Insert(((IConnectToServerViewModel)this.DataContext).HostNames.Count,
                                                                         "<Browse for more...>");
                    // Selection matches the saved server name case-insensitively by lowercasing
                    // both sides, and FirstOrDefault yields null when nothing matches.
                    // EnteredHostName is then set to the current HostNameSelected whether or not
                    // this branch changed it.
                    if (!string.IsNullOrEmpty(hostInfo.ConnectionParameters.ServerName))
                        ((IConnectToServerViewModel)this.DataContext).HostNameSelected =
                            hostInfo.ConnectedServers.FirstOrDefault(
                               x =>
                               x.ToLower() ==
                               hostInfo.ConnectionParameters.ServerName.ToLower());
                    ((IConnectToServerViewModel)this.DataContext).EnteredHostName =
                        ((IConnectToServerViewModel)this.DataContext).HostNameSelected;
                }
                ((IConnectToServerViewModel)this.DataContext).IsRemember = hostInfo.ConnectionParameters.RememberMe;
                // A remembered password is decrypted from EncryptedString into a SecureString on
                // the connection parameters before the step below copies it into the PasswordBox.
                if (((IConnectToServerViewModel)this.DataContext).IsRemember && hostInfo.ConnectionParameters.EncryptedString != null)
                {
                    hostInfo.ConnectionParameters.Password =
                        CryptoHelper.Decrypt(
                            hostInfo.ConnectionParameters.
                                EncryptedString).ConvertToSecureString();
                }
                
                if (hostInfo != null && hostInfo.ConnectionParameters.RememberMe)
                {
                    // The PasswordBox gets the plain text of the stored password, or an empty
                    // string when no password is present.
                    this.pass.Password = (hostInfo.ConnectionParameters != null && hostInfo.ConnectionParameters.Password != null) ? hostInfo.ConnectionParameters.Password.ConvertToUnsecureString() : string.Empty;
                }
                else
                {
                    // With remembering off, both the PasswordBox and the view model's Password are
                    // blanked so no earlier password carries over.
                    this.pass.Password = string.Empty;
                    ((IConnectToServerViewModel)this.DataContext).Password = string.Empty;
                }

                
                ((IConnectToServerViewModel)this.DataContext).Port = hostInfo.ConnectionParameters.Port;
                // A stored port of 0 is treated as unset, and the box shows 3306 instead; the view
                // model's Port has already received the stored value on the line above.
                if (hostInfo.ConnectionParameters.Port != 0)
                    PortNumber.Text = hostInfo.ConnectionParameters.Port.ToString();
                else
                    PortNumber.Text = "3306";
                // HostList gets focus first and txtServerName last, so the server name box holds
                // focus when the dialog opens.
                HostList.Focus();
                this.txtServerName.Focus();
                // ShowDialog blocks inside the dispatcher action until the window is hidden or
                // closed.
                ShowDialog();
            }));
        }

        /// <summary>
        /// Hides the window.
        /// </summary>
        public void HideWindow()
        {
            // Hiding is queued rather than run directly, so callers on other threads do not touch
            // the window.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Hide();
            }));
        }

        /// <summary>
        /// Close the window.
        /// </summary>
        public void CloseWindow()
        {
            // Close is queued the same way; ExecuteDispose reaches it when the container raises
            // OnDispose.
            this.Dispatcher.BeginInvoke(new Action(() => Close()));
        }

        #endregion

        #region PrivateMember Methods

        private void ExecuteDispose()
        {
            CloseWindow();
        }

        #region Control Event handlers

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be data-bound, so each
        /// change is copied into the view model's Password string here.
        /// </summary>
        private void pass_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((IConnectToServerViewModel)this.DataContext).Password = ((PasswordBox)sender).Password;
        }
        /// <summary>
        /// Key down event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectToServer_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs ConnectCommand only when CanExecute(null) allows it; other keys are
            // ignored.
            if (e.Key == Key.Return)
            {
                if ((this.DataContext as IConnectToServerViewModel).ConnectCommand.CanExecute(null))
                {
                    (this.DataContext as IConnectToServerViewModel).ConnectCommand.Execute(null);
                }
            }
        }
        private void userName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var str = "Not required, select Connect";
            // When the user name is empty or equals this placeholder text, the password box is
            // cleared.
            if (((IConnectToServerViewModel)this.DataContext).UserName == str || string.IsNullOrEmpty(((IConnectToServerViewModel)this.DataContext).UserName))
            {
                pass.Password = string.Empty;   
            }
        }
        private void PortNumber_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
           
            // Empty text leaves Port unchanged, so clearing the box keeps the last number.
            // Convert.ToUInt32 throws on non-digits, on negative values or on values above
            // uint.MaxValue, and any such error is rethrown as ConnectToServerException. For
            // example, "8080" sets Port to 8080, while "abc" throws.
            try
            {
                if (!string.IsNullOrEmpty(PortNumber.Text))
                    ((IConnectToServerViewModel)this.DataContext).Port = Convert.ToUInt32(PortNumber.Text);
            }
            catch
            {
                throw new ConnectToServerException("Port number should be numeric.");
            }
        }
        #endregion
        #endregion
    }
}
