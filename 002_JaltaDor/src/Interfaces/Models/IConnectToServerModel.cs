/*
 * Defines the connection model contract: one Connect overload takes a user name, password, port
 * and host, and the other takes only a host name. Both return a bool. OnConnecting and
 * OnConnectionComplete events are exposed for listeners.
 */
using JaltaDor.Models;

namespace JaltaDor.Interfaces.Models
{
    // Delegates
    public delegate void ConnectEventHandler();
    /// <summary>
    /// Handlers receive the HostInformation of the finished connection.
    /// </summary>
    public delegate void ConnectionCompleteEventHandler(HostInformation hostInformation);
    public interface IConnectToServerModel
    {
        bool Connect(string userName, string password, uint port, string hostName);
        bool Connect(string hostName);
        event ConnectEventHandler OnConnecting;
        event ConnectionCompleteEventHandler OnConnectionComplete;
    }
}
