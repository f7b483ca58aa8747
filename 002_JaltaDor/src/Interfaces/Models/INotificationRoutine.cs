using JaltaDor.Models;

namespace JaltaDor.Interfaces.Models
{
    /// <summary>
    /// Checks the dynamic server pages and reports changes through OnUpdateReceived.
    /// </summary>
    public interface INotificationRoutine
    {
        // Event to notify Level Up and Resources Notification
        event NotifyUpdate OnUpdateReceived;
        /// <summary>
        /// The key picks which dynamic page is checked: level up, resources or more free tools.
        /// </summary>
        void CheckServerDataStatus(DynamicServerPageKeysEnum key);
    }
}
