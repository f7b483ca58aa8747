/*
 * Message box contract; ShowWindow takes the text and a MelretroMessageBoxIcon.
 */
using JaltaDor.Models;

namespace JaltaDor.Interfaces.Views
{
    public interface IMelretroMessageBox
    {
        void ShowWindow(string message, MelretroMessageBoxIcon icon);
        void HideWindow();
        void CloseWindow();
    }
}
