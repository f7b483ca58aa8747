/*
 * Reloads the Resources page when the shared notification routine reports new server data for it.
 * Each sampling-frequency change from the dashboard attaches a handler to OnUpdateReceived and
 * starts a status check for ResourcesPage.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;

namespace JaltaDor.ViewModels
{
    public class ResourcesViewModel
    {
        private IDashboardViewModel _dashboardViewModel;
        private INotificationRoutine _notificationRoutine;
        private IResourcesView _resourcesView;
        public ResourcesViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            if (_dashboardViewModel != null)
            {
                _dashboardViewModel.OnSamplingFrequencyChanged += BeginNotificationUpdateProcess;
            }
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _resourcesView = MelretroAppContainer.ResolveInstance(typeof(IResourcesView)) as IResourcesView;
        }

        private void BeginNotificationUpdateProcess()
        {
            if (_notificationRoutine != null)
            {
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
                _notificationRoutine.CheckServerDataStatus(DynamicServerPageKeysEnum.ResourcesPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, MainTabs notifyTo)
        {
            // Unsubscribing at once keeps handlers from piling up across sampling changes; any
            // update, even one for another tab, ends this subscription.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            if (!isFirstRun)
            {
                // A reload needs three things at once: a later run, a notification flagged, and
                // Resources as the target tab.
                if (showNotification && notifyTo == MainTabs.Resources)
                {
                    _resourcesView.ReloadPage();
                }
            }
        }
    }
}
