/*
 * Describes the main window view model: notification flags for the LevelUp, Resources and
 * MoreFreeTools tabs, one command per tab, minimize, maximize and exit commands, and the maximize
 * button image path.
 */
using JaltaDor.Models;
using System.Windows.Input;

namespace JaltaDor.Interfaces.ViewModels
{
    public interface IMainWindowViewModel
    {
        bool LevelUpNotification { get; set; }
        bool ResourcesNotification { get; set; }
        bool MoreFreeToolsNotification { get; set; }
        string MaxButtonImagePath { get; set; }
        ICommand DashBoardCommand { get; }
        ICommand LevelUpCommand { get; }
        ICommand ResourcesCommand { get; }
        ICommand MoreFreeToolsCommand { get; }
        ICommand MinimizeCommand { get; }
        ICommand MaximizeCommand { get; }
        ICommand ExitCommand { get; }
    }
}
