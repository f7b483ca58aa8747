/*
 * Describes the browse-servers view model: a bindable list of HostMachineInfo entries with the
 * selected one, OK and Cancel commands, a SynchronizationContext for the view, and text and
 * Enter-key state.
 */
using JaltaDor.Models;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

namespace JaltaDor.Interfaces.ViewModels
{
    public interface IBrowseServersViewModel
    {
        ObservableCollection<HostMachineInfo> MachineNames { get; set; }
        HostMachineInfo SelectedMachineName { get; set; }

        void PopulateHostNames();
        ICommand OKCommand { get; }
        ICommand CancelCommand { get; }
        SynchronizationContext ViewContext { get; set; }
        string InitialText { get; set; }
        bool IsEnterKeyPressed { get; set; }
    }
}
