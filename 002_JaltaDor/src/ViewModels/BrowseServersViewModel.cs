/*
 * Backs a dialog that lists server machines found by BrowseServersModel, which is given two
 * callbacks at construction. The in-progress callback receives batches of HostMachineInfo that are
 * posted onto the captured SynchronizationContext and appended to MachineNames. The completion
 * callback clears the "Loading..." text and tells the resolved IBrowseServers view the search is
 * done. PopulateHostNames starts a search; OK and Cancel both hide the dialog, and Cancel also
 * clears the selection.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    public sealed class BrowseServersViewModel : ViewModelBase, IBrowseServersViewModel
    {
        /// <summary>
        /// Bound list of discovered machines; the search callbacks change it only through posts to
        /// ViewContext, never directly.
        /// </summary>
        private ObservableCollection<HostMachineInfo> _machineNames;
        private HostMachineInfo _selectedMachineName;
        /// <summary>
        /// Captured from the thread that runs the constructor, so it is null if the view model is
        /// built on a thread without a synchronization context.
        /// </summary>
        public SynchronizationContext ViewContext { get; set; }
        private string _initialText;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private readonly IBrowseServersModel _serverModel;
        public BrowseServersViewModel()
        {
            MachineNames = new ObservableCollection<HostMachineInfo>();
            ViewContext = SynchronizationContext.Current;
            // Shown until HostNamePopulateComplete replaces it with an empty string.
            InitialText = "Loading...";
            IsEnterKeyPressed = false;

            //As We are subscribing here, we do not need to unsubscribe again.
            _serverModel = new BrowseServersModel(HostNamePopulateInProgress, HostNamePopulateComplete);
        }


        public ObservableCollection<HostMachineInfo> MachineNames
        {
            get
            {
                return _machineNames;
            }
            set
            {
                _machineNames = value;
                NotifyPropertyChanged("MachineNames");
            }
        }

        public HostMachineInfo SelectedMachineName
        {
            get
            {
                return _selectedMachineName;
            }
            set
            {
                // While IsEnterKeyPressed is true every assignment is ignored, null included, so
                // the selection stays fixed; the reset to null in CancelCommand is skipped in that
                // state too.
                if (!IsEnterKeyPressed)
                {
                    _selectedMachineName = value;
                    NotifyPropertyChanged("SelectedMachineName");
                }
            }
        }
        public bool IsEnterKeyPressed { get; set; }

        public string InitialText
        {
            get
            {
                return _initialText;
            }
            set
            {
                _initialText = value;
                NotifyPropertyChanged("InitialText");
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // Created once on first read; enabled only while a machine is selected, and
                // executing it hides the dialog through the IBrowseServers view from the
                // container, leaving SelectedMachineName set.
                return _okCommand ?? (_okCommand = new RelayCommand(x =>
                                                                    {
                                                                        IBrowseServers browseServersView =
                                                                            MelretroAppContainer.ResolveInstance(
                                                                                typeof (IBrowseServers)) as
                                                                            IBrowseServers;
                                                                        browseServersView.HideDialog();
                                                                    },
                                                                   x => SelectedMachineName != null));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(x =>
                                                                            {
                                                                                // A cancelled dialog therefore ends with
                                                                                // SelectedMachineName null, unless IsEnterKeyPressed
                                                                                // blocks the setter.
                                                                                SelectedMachineName = null;
                                                                                IBrowseServers dialogCancelServer =
                                                                                    MelretroAppContainer.ResolveInstance(
                                                                                        typeof (IBrowseServers)) as
                                                                                    IBrowseServers;
                                                                                dialogCancelServer.HideDialog();
                                                                            }));
            }
        }

        public void PopulateHostNames()
        {
            // The clear is posted, not run inline, so it is queued on the context ahead of the
            // adds the search posts afterward; an empty list or a missing context skips it.
            if (MachineNames != null && MachineNames.Count > 0 && ViewContext != null)
            {
                ViewContext.Post(delegate { MachineNames.Clear(); }, null);
            }
            _serverModel.GetServerMachinesInfo();

        }

        private void HostNamePopulateInProgress(List<HostMachineInfo> listHostNames)
        {
            foreach (HostMachineInfo servers in listHostNames)
            {
                // Each iteration's delegate captures its own item, so every machine in the batch
                // is appended once, in list order; the state argument is not read by the delegate.
                ViewContext.Post(delegate { MachineNames.Add(servers); }, servers);
            }
        }

        private void HostNamePopulateComplete()
        {
            InitialText = string.Empty;
            IBrowseServers dialogOkServer = MelretroAppContainer.ResolveInstance(typeof(IBrowseServers)) as IBrowseServers;
            dialogOkServer.ProcessCompleted();

        }
    }
}
