/*
 * View contract for the browse-servers dialog; ShowBrowseServers returns a string.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IBrowseServers
    {
        string ShowBrowseServers();
        void HideDialog();
        void ProcessCompleted();
    }
}
