/*
 * Resources page view, reloadable through INotifyReloadPage, with a visibility flag.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IResourcesView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
