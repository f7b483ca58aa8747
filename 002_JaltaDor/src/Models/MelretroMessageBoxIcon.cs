/*
 * Icon kinds a message box can show, passed to IMelretroMessageBox.ShowWindow.
 */
namespace JaltaDor.Models
{
    public enum MelretroMessageBoxIcon
    {
        Info,
        Warning,
        Error
    }
}
