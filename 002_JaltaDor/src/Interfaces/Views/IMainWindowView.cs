/*
 * Main window view contract: switch to a MainTabs tab, show, minimize, maximize or exit;
 * MaximizeWindow returns a string.
 */
using JaltaDor.Models;

namespace JaltaDor.Interfaces.Views
{
    public interface IMainWindowView
    {
        void ShowTab(MainTabs maintab);
        void ShowWindow();
        void MinimizeWindow();
        string MaximizeWindow();
        void ExitWindow();
    }
}
