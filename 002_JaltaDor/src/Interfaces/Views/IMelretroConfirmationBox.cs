/*
 * Confirmation dialog contract with show, hide and close operations.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IMelretroConfirmationBox
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
