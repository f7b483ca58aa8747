using System;
using System.Collections.Generic;
using System.Threading;
using JaltaDor.Interfaces.Models;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using JaltaDor.Models;
using JaltaDor.ViewModels;
using JaltaDor.Views;
using MelretroMySQLQueryExplore.Helper;
using TracerX;

namespace JaltaDor.Helper
{
    public delegate void DisposeEventHandler();

    /// <summary>
    /// Holds one instance per type for the whole program and creates the class that serves a type
    /// the first time it is asked for.
    /// </summary>
    public class MelretroAppContainer
    {
        public static Dictionary<Type, object> Context = new Dictionary<Type, object>();

        /// <summary>
        /// Models and view models, created on the thread that asks for them.
        /// </summary>
        private static readonly Dictionary<Type, Func<object>> Classes = new Dictionary<Type, Func<object>>
        {
            { typeof(IDashboardModel), () => new DashboardModel() },
            { typeof(IConnectToServerModel), () => new ConnectToServerModel() },
            { typeof(IDashboardViewModel), () => new DashBoardViewModel() },
            { typeof(IMainWindowViewModel), () => new MainWindowViewModel() },
            { typeof(IMelretroMessageBoxViewModel), () => new MelretroMessageBoxViewModel() },
            { typeof(IBrowseServersViewModel), () => new BrowseServersViewModel() },
            { typeof(IConnectToServerViewModel), () => new ConnectToServerViewModel() },
            { typeof(INotificationRoutine), () => new NotificationRoutine() },
        };

        /// <summary>
        /// Views are WPF objects: each is created in its own lambda, on the application's UI thread.
        /// </summary>
        private static readonly Dictionary<Type, Func<object>> Views = new Dictionary<Type, Func<object>>
        {
            { typeof(IDashboardView), () => new Dashboard() },
            { typeof(ILevelUpView), () => new LevelUp() },
            { typeof(IResourcesView), () => new Resources() },
            { typeof(IMoreFreeToolsView), () => new MoreFreeTools() },
            { typeof(IConnectToServer), () => new ConnectToServer() },
            { typeof(IMelretroMessageBox), () => new MelretroMessageBox() },
            { typeof(IMelretroConfirmationBox), () => new MelretroConfirmationBox() },
            { typeof(IMelretroTransactionConfirmationBox), () => new MelretroTransactionConfirmationBox() },
        };

        public event DisposeEventHandler OnDispose;

        public MelretroAppContainer()
        {
            Context[typeof(MelretroAppContainer)] = this;
            Context[typeof(Logger)] = new Logger();
            Context[typeof(HostInformation)] = Utility.LoadData<HostInformation>(IOHelper.HostInformationPath) ?? new HostInformation();
        }

        public static object ResolveInstance(Type type)
        {
            object instance;
            if (Context.TryGetValue(type, out instance))
            {
                return instance;
            }
            Func<object> create;
            if (Classes.TryGetValue(type, out create))
            {
                instance = create();
            }
            else if (Views.TryGetValue(type, out create))
            {
                instance = CreateOnUiThread(create);
            }
            else
            {
                return null;
            }
            // A constructor may have resolved the same type meanwhile: the first instance stays.
            object existing;
            if (Context.TryGetValue(type, out existing))
            {
                return existing;
            }
            Context.Add(type, instance);
            return instance;
        }

        private static object CreateOnUiThread(Func<object> create)
        {
            var application = System.Windows.Application.Current;
            if (application == null || application.Dispatcher.CheckAccess())
            {
                return create();
            }
            return application.Dispatcher.Invoke(create);
        }

        /// <summary>
        /// Called once the main window exists: the page view models follow the dashboard's sampling
        /// ticks from then on, and each page is checked once now, off the UI thread.
        /// </summary>
        public void BeginNotification()
        {
            new LevelUpViewModel();
            new ResourcesViewModel();
            new MoreFreeToolsViewModel();
            var notificationRoutine = ResolveInstance(typeof(INotificationRoutine)) as INotificationRoutine;
            new Thread(() =>
            {
                foreach (DynamicServerPageKeysEnum key in Enum.GetValues(typeof(DynamicServerPageKeysEnum)))
                {
                    notificationRoutine.CheckServerDataStatus(key);
                }
            }) { IsBackground = true }.Start();
        }

        public void OnDisposeApp()
        {
            if (OnDispose != null)
            {
                OnDispose();
            }
            Utility.SaveData(IOHelper.HostInformationPath, ResolveInstance(typeof(HostInformation)) as HostInformation);
        }
    }
}
