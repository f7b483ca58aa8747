/*
 * MoreFreeTools page view, reloadable through INotifyReloadPage, with a visibility flag.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IMoreFreeToolsView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
