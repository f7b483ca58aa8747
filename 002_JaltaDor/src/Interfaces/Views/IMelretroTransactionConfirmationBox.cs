/*
 * Transaction confirmation dialog contract with show, hide and close operations.
 */
namespace JaltaDor.Interfaces.Views
{
    public interface IMelretroTransactionConfirmationBox
    {
        void ShowWindow();
        void HideWindow();
        void CloseWindow();
    }
}
