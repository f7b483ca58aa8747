/*
 * Drives the main window's tab commands, minimize/maximize/exit, and three badge flags marking
 * unseen updates on the LevelUp, Resources and MoreFreeTools tabs. The window view is resolved
 * from the container on the first command that needs it and is cached afterward. A subscription to
 * the notification routine, made in the constructor, sets the badges. A first run turns all three
 * on and resets the clicked flags on the shared HostInformation. Later updates raise only the
 * targeted tab's badge, and an update without a notification recomputes all three from the clicked
 * flags.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    public class MainWindowViewModel : ViewModelBase, IMainWindowViewModel
    {
        private INotificationRoutine _notificationRoutine;
        /// <summary>
        /// Filled lazily by whichever of the window commands or NotifyUI runs first, then reused by
        /// all of them.
        /// </summary>
        private IMainWindowView _mainWindowViewHandler;
        private string _maxButtonImagePath;
        private bool _levelUpNotification;
        private bool _resourcesNotification;
        private bool _moreFreeToolsNotification;

        #region Commands
        private ICommand _dashBoardCommand;
        private ICommand _levelUpCommand;
        private ICommand _resourcesCommand;
        private ICommand _moreFreeToolsCommand;
        private ICommand _minimizeCommand;
        private ICommand _maximizeCommand;
        private ICommand _exitCommand;
        #endregion

        public MainWindowViewModel()
        {
            _notificationRoutine =
                MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
			
            // If no routine is registered, the badges keep their default false values.
            if (_notificationRoutine != null)
            {
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
            }
            // Initial image for the maximize button; MaximizeWindow replaces it with the path the
            // view returns.
            MaxButtonImagePath = "../Assets/Maximize-Melretro.png";
        }

        public string MaxButtonImagePath
        {
            get
            {
                return _maxButtonImagePath;
            }
            set
            {
                _maxButtonImagePath = value;
                NotifyPropertyChanged("MaxButtonImagePath");
            }
        }

        public bool LevelUpNotification
        {
            get
            {
                return _levelUpNotification;
            }
            set
            {
                _levelUpNotification = value;
                NotifyPropertyChanged("LevelUpNotification");
            }
        }
        public bool ResourcesNotification
        {
            get
            {
                return _resourcesNotification;
            }
            set
            {
                _resourcesNotification = value;
                NotifyPropertyChanged("ResourcesNotification");
            }
        }
        public bool MoreFreeToolsNotification
        {
            get
            {
                return _moreFreeToolsNotification;
            }
            set
            {
                _moreFreeToolsNotification = value;
                NotifyPropertyChanged("MoreFreeToolsNotification");
            }
        }

        #region CommandProperties
        public ICommand DashBoardCommand
        {
            get
            {
                // Each tab command has no CanExecute predicate, so it is always enabled, and it
                // only forwards its MainTabs value to NotifyUI.
                return _dashBoardCommand ?? (_dashBoardCommand = new RelayCommand(x =>
                                                                                  {
                                                                                      NotifyUI(MainTabs.Dashboard);
                                                                                  }));
            }
        }
        public ICommand LevelUpCommand
        {
            get
            {
                return _levelUpCommand ?? (_levelUpCommand = new RelayCommand(x =>
                                                                              {
                                                                                  NotifyUI(MainTabs.LevelUp);
                                                                              }));
            }
        }

        public ICommand ResourcesCommand
        {
            get
            {
                return _resourcesCommand ?? (_resourcesCommand = new RelayCommand(x =>
                                                                                  {
                                                                                      NotifyUI(MainTabs.Resources);
                                                                                  }));
            }
        }

        public ICommand MoreFreeToolsCommand
        {
            get
            {
                return _moreFreeToolsCommand ?? (_moreFreeToolsCommand = new RelayCommand(x =>
                                                                                          {
                                                                                              NotifyUI(MainTabs.MoreFreeTools);
                                                                                          }));
            }
        }

        public ICommand MinimizeCommand
        {
            get
            {
                return _minimizeCommand ?? (_minimizeCommand = new RelayCommand(MinimizeWindow));
            }
        }

        public ICommand MaximizeCommand
        {
            get
            {
                return _maximizeCommand ?? (_maximizeCommand = new RelayCommand(MaximizeWindow));
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                return _exitCommand ?? (_exitCommand = new RelayCommand(ExitWindow));
            }
        }
        #endregion

        private void MinimizeWindow(object obj)
        {
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            _mainWindowViewHandler.MinimizeWindow();
        }

        private void MaximizeWindow(object obj)
        {
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            // The view decides the new window state and returns the matching button image;
            // assigning it raises a change notification so a bound image updates.
            MaxButtonImagePath = _mainWindowViewHandler.MaximizeWindow();
        }

        private void ExitWindow(object obj)
        {
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            _mainWindowViewHandler.ExitWindow();
        }

        private void NotifyUI(MainTabs mainTab)
        {
            if (_mainWindowViewHandler == null)
            {
                _mainWindowViewHandler = MelretroAppContainer.ResolveInstance(typeof(IMainWindowView)) as IMainWindowView;
            }
            // When the container returns no view, the tab request is dropped.
            if (_mainWindowViewHandler != null)
            {
                _mainWindowViewHandler.ShowTab(mainTab);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, MainTabs notifyTo)
        {
            // Resolved on every update so the clicked flags read are the current ones.
            var hostInfo = MelretroAppContainer.ResolveInstance(typeof(HostInformation)) as HostInformation;
            if (isFirstRun)
            {
                // A first run shows every badge and marks every tab as not yet clicked.
                LevelUpNotification = true;
                ResourcesNotification = true;
                MoreFreeToolsNotification = true;
                hostInfo.IsLevelUpClicked = false;
                hostInfo.IsMoreFreeToolsClicked = false;
                hostInfo.IsResourceesClicked = false;
                return;
            }

            // An update targeting a tab other than these three, such as Dashboard, leaves all
            // badges unchanged.
            if (showNotification)
            {
                if (notifyTo == MainTabs.LevelUp)
                {
                    // The repeated tab test is always true here, so the badge equals
                    // !IsLevelUpClicked: a tab already clicked stays unbadged.
                    LevelUpNotification = (notifyTo == MainTabs.LevelUp && !hostInfo.IsLevelUpClicked);
                }
                else if (notifyTo == MainTabs.Resources)
                {
                    ResourcesNotification = (notifyTo == MainTabs.Resources && hostInfo != null && !hostInfo.IsResourceesClicked);
                }
                else if (notifyTo == MainTabs.MoreFreeTools)
                {
                    MoreFreeToolsNotification = (notifyTo == MainTabs.MoreFreeTools && hostInfo != null && !hostInfo.IsMoreFreeToolsClicked);
                }
            }
            else
            {
                // With IsLevelUpClicked true and the other two false, the LevelUp badge turns off
                // and the other two turn on.
                if (hostInfo != null)
                {
                    LevelUpNotification = !hostInfo.IsLevelUpClicked;
                    ResourcesNotification = !hostInfo.IsResourceesClicked;
                    MoreFreeToolsNotification = !hostInfo.IsMoreFreeToolsClicked;
                }
            }
        }
    }
}
