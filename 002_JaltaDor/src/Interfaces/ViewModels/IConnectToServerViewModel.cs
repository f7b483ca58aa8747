/*
 * Describes the connect-to-server view model: a host list or typed host name, user name, password,
 * unsigned port, remember, localhost and auto-connect flags, plus Connect and Cancel commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace JaltaDor.Interfaces.ViewModels
{
    public interface IConnectToServerViewModel
    {
        /// <summary>
        /// HostNames has no setter, so the collection instance stays fixed while its items can
        /// change.
        /// </summary>
        ObservableCollection<string> HostNames { get; }
        string HostNameSelected { get; set; }
        string EnteredHostName { get; set; }
        bool IsRemember { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string InitialText { get; set; }
        ICommand CancelCommand { get; }
        ICommand ConnectCommand { get; }
        bool IsLocalhost { get; set; }
        uint Port { get; set; }
        bool IsAutoConnect { get; set; }
    }
}
