/*
 * Describes the message box view model: message text, icon path and a close command.
 */
using System.Windows.Input;

namespace JaltaDor.Interfaces.ViewModels
{
    public interface IMelretroMessageBoxViewModel
    {
        string Message { get; set; }
        string IconPath { get; set; }
        ICommand CloseCommand { get; }
    }
}
