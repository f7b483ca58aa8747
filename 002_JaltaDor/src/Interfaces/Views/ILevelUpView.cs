/*
 * LevelUp page view, reloadable through INotifyReloadPage, with a visibility flag.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface ILevelUpView : INotifyReloadPage
    {
        bool MakeVisible { get; set; }
    }
}
