/*
 * Declares the NotifyUpdate delegate and a model contract for gathering server machine
 * information.
 */
using JaltaDor.Models;

namespace JaltaDor.Interfaces.Models
{
    // Delegates
    public delegate void NotifyUpdate(bool showNotification, bool isFirstRun, MainTabs notifyTo);
    public interface IBrowseServersModel
    {
        void GetServerMachinesInfo();
    }
}
