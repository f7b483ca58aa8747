/*
 * Keeps the connect window's fields, the list of host names and the Cancel and Connect commands.
 * Connect copies the fields into the shared HostInformation and hands the connection to the
 * connect model on a worker. Once the connection succeeds, it adds the host to the connected
 * servers. Picking the browse entry in the host list opens a browse window, and the server chosen
 * there goes into the list and the text field.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using JaltaDor.Views;

namespace JaltaDor.ViewModels
{
    /// <summary>
    /// View model of the connect window. One instance serves every showing of the window, so what
    /// the user typed stays.
    /// </summary>
    public class ConnectToServerViewModel : ViewModelBase, IConnectToServerViewModel
    {
        /// <summary>
        /// Kept as the last entry of the list: browsed servers are inserted just before it.
        /// </summary>
        private const string _browseForMore = "<Browse for more...>";
        private readonly ObservableCollection<string> _hostNames = new ObservableCollection<string> { _browseForMore };
        /// <summary>
        /// The list's pick. EnteredHostName holds the text that Connect actually uses.
        /// </summary>
        private string _hostNameSelected;
        private string _enteredHostName;
        private bool _isRemember;
        private string _userName;
        private string _password;
        private string _initialText;
        private bool _isLocalhost;
        private uint _port;
        private bool _isAutoConnect;
        private ICommand _cancelCommand;
        private ICommand _connectCommand;

        public ObservableCollection<string> HostNames
        {
            get { return _hostNames; }
        }

        /// <summary>
        /// Picking "&lt;Browse for more...&gt;" opens the browse window; any other pick becomes the
        /// entered host name.
        /// </summary>
        public string HostNameSelected
        {
            get { return _hostNameSelected; }
            set
            {
                // The browse entry is never stored as the pick, so the field keeps the previous
                // pick or the browsed server.
                if (value == _browseForMore)
                {
                    BrowseForMore();
                }
                else
                {
                    _hostNameSelected = value;
                    // A null pick, as when the selection is cleared, leaves the typed host name as
                    // it is.
                    if (value != null)
                    {
                        EnteredHostName = value;
                    }
                }
                // Raised for the browse entry too, so the combo box reads the field again and
                // moves off the browse entry.
                NotifyPropertyChanged("HostNameSelected");
            }
        }

        public string EnteredHostName
        {
            get { return _enteredHostName; }
            set { _enteredHostName = value; NotifyPropertyChanged("EnteredHostName"); }
        }

        public bool IsRemember
        {
            get { return _isRemember; }
            set { _isRemember = value; NotifyPropertyChanged("IsRemember"); }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; NotifyPropertyChanged("UserName"); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; NotifyPropertyChanged("Password"); }
        }

        public string InitialText
        {
            get { return _initialText; }
            set { _initialText = value; NotifyPropertyChanged("InitialText"); }
        }

        public bool IsLocalhost
        {
            get { return _isLocalhost; }
            set { _isLocalhost = value; NotifyPropertyChanged("IsLocalhost"); }
        }

        public uint Port
        {
            get { return _port; }
            set { _port = value; NotifyPropertyChanged("Port"); }
        }

        public bool IsAutoConnect
        {
            get { return _isAutoConnect; }
            set { _isAutoConnect = value; NotifyPropertyChanged("IsAutoConnect"); }
        }

        public ICommand CancelCommand
        {
            get
            {
                // Created on first use; later reads return the same command.
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(x => HideWindow()));
            }
        }

        public ICommand ConnectCommand
        {
            get
            {
                // Disabled while the host text is empty or is still the browse entry.
                return _connectCommand ?? (_connectCommand = new RelayCommand(Connect,
                    x => !string.IsNullOrEmpty(EnteredHostName) && EnteredHostName != _browseForMore));
            }
        }

        /// <summary>
        /// Hides the window, keeps the connection's parameters and connects off the UI thread, so
        /// the dashboard shows its progress meanwhile.
        /// </summary>
        private void Connect(object obj)
        {
            // Hidden first, so the window is gone while the connection runs.
            HideWindow();
            var hostInfo = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            hostInfo.ConnectionParameters.Port = Port;
            hostInfo.ConnectionParameters.RememberMe = IsRemember;
            hostInfo.ConnectionParameters.UserName = UserName;
            hostInfo.ConnectionParameters.ServerName = EnteredHostName;
            // A null password is stored as an empty SecureString.
            hostInfo.ConnectionParameters.Password = (Password ?? string.Empty).ConvertToSecureString();
            hostInfo.IsAutoConnected = IsAutoConnect;
            var connectToServerModel = MelretroAppContainer.ResolveInstance(typeof(IConnectToServerModel)) as IConnectToServerModel;
            // Copied into locals, so edits made to the view model while the connection runs do not
            // change what the worker uses.
            string userName = UserName, password = Password, hostName = EnteredHostName;
            uint port = Port;
            // The server is recorded in the completion callback, so a failed connect adds nothing
            // and shows the error instead. Both callbacks run on the thread that called Execute
            // where it has a synchronization context.
            new AsyncRelayCommand(x => connectToServerModel.Connect(userName, password, port, hostName), null, x =>
            {
                // The host is compared without case, so "DB1" after "db1" is not added twice.
                if (!hostInfo.ConnectedServers.Any(server => string.Equals(server, hostName, StringComparison.OrdinalIgnoreCase)))
                {
                    hostInfo.ConnectedServers.Add(hostName);
                }
            }, ShowError).Execute(null);
        }

        private void HideWindow()
        {
            var connectToServerView = MelretroAppContainer.ResolveInstance(typeof(IConnectToServer)) as IConnectToServer;
            if (connectToServerView != null)
            {
                connectToServerView.HideWindow();
            }
        }

        private void ShowError(Exception exception)
        {
            var messageBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            if (messageBox != null)
            {
                messageBox.ShowWindow(exception.Message, MelretroMessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A window can be shown only once, so each browse gets a new one, which the browse view
        /// model finds in the container to hide it and to report completion.
        /// </summary>
        private void BrowseForMore()
        {
            // A new window for each browse, registered in place of any earlier one.
            var browseServers = new BrowseServersWindow();
            MelretroAppContainer.Context[typeof(IBrowseServers)] = browseServers;
            string serverName = browseServers.ShowBrowseServers();
            if (!string.IsNullOrEmpty(serverName))
            {
                // This check is case-sensitive, unlike the one for connected servers.
                if (!HostNames.Contains(serverName))
                {
                    HostNames.Insert(HostNames.IndexOf(_browseForMore), serverName);
                }
                // Set on the field because this runs inside the HostNameSelected setter, whose
                // change notice follows. The combo box then shows the browsed server.
                _hostNameSelected = serverName;
                EnteredHostName = serverName;
            }
        }
    }
}
