/*
 * View contract to show, hide or close the connect-to-server window.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IConnectToServer
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
