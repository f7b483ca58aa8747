/*
 * Reloads the MoreFreeTools page when the shared notification routine reports new server data for
 * it. On every sampling-frequency change from the dashboard, a handler is attached to
 * OnUpdateReceived and a status check for MoreFreeToolsPage is started.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;

namespace JaltaDor.ViewModels
{
    public class MoreFreeToolsViewModel
    {
        private IDashboardViewModel _dashboardViewModel;
        private INotificationRoutine _notificationRoutine;
        private IMoreFreeToolsView _moreFreeToolsView;
        public MoreFreeToolsViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            if (_dashboardViewModel != null)
            {
                _dashboardViewModel.OnSamplingFrequencyChanged += BeginNotificationUpdateProcess;
            }
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _moreFreeToolsView = MelretroAppContainer.ResolveInstance(typeof(IMoreFreeToolsView)) as IMoreFreeToolsView;
        }

        private void BeginNotificationUpdateProcess()
        {
            if (_notificationRoutine != null)
            {
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
                _notificationRoutine.CheckServerDataStatus(DynamicServerPageKeysEnum.MoreFreeToolsPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, MainTabs notifyTo)
        {
            // The handler removes itself before anything else, so it reacts to only one update per
            // check; an update for another tab consumes it without a reload.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            // First-run updates are left to MainWindowViewModel, which sets its badges; here they
            // are ignored.
            if (!isFirstRun)
            {
                if (showNotification && notifyTo == MainTabs.MoreFreeTools)
                {
                    _moreFreeToolsView.ReloadPage();
                }
            }
        }
    }
}
