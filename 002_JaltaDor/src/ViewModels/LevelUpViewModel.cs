/*
 * Reloads the LevelUp page when the shared notification routine reports new server data for it.
 * Each time the dashboard raises OnSamplingFrequencyChanged, a handler is attached to
 * OnUpdateReceived and a status check for LevelUpPage is started.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;

namespace JaltaDor.ViewModels
{
    public class LevelUpViewModel
    {
        private IDashboardViewModel _dashboardViewModel;
        private INotificationRoutine _notificationRoutine;
        private ILevelUpView _levelUpView;
        public LevelUpViewModel()
        {
            _dashboardViewModel = MelretroAppContainer.ResolveInstance(typeof(IDashboardViewModel)) as IDashboardViewModel;
            if(_dashboardViewModel != null)
            {
                _dashboardViewModel.OnSamplingFrequencyChanged += BeginNotificationUpdateProcess;
            }
            _notificationRoutine = MelretroAppContainer.ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            _levelUpView = MelretroAppContainer.ResolveInstance(typeof(ILevelUpView)) as ILevelUpView;
        }

        private void BeginNotificationUpdateProcess()
        {
            if(_notificationRoutine != null)
            {
                _notificationRoutine.OnUpdateReceived += _notificationRoutine_OnUpdateReceived;
                _notificationRoutine.CheckServerDataStatus(DynamicServerPageKeysEnum.LevelUpPage);
            }
        }

        private void _notificationRoutine_OnUpdateReceived(bool showNotification, bool isFirstRun, MainTabs notifyTo)
        {
            // Detaching first makes the handler one-shot, so each sampling change yields at most
            // one reaction; an update aimed at another tab still ends the subscription.
            _notificationRoutine.OnUpdateReceived -= _notificationRoutine_OnUpdateReceived;
            // First-run updates never reload; MainWindowViewModel handles them by setting its
            // badges.
            if(!isFirstRun)
            {
                if(showNotification && notifyTo == MainTabs.LevelUp)
                {
                    _levelUpView.ReloadPage();
                }
            }
        }
    }
}
