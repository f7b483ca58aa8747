/*
 * Backs a message box window: Message and IconPath are bound properties that raise change
 * notifications, and CloseCommand hides the window.
 */
using JaltaDor.Helper;
using JaltaDor.Interfaces.ViewModels;
using JaltaDor.Interfaces.Views;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    public class MelretroMessageBoxViewModel : ViewModelBase, IMelretroMessageBoxViewModel
    {
        private string _message;
        private string _iconPath;
        private ICommand _close;
        public MelretroMessageBoxViewModel()
        {
            
        }

        public ICommand CloseCommand
        {
            get
            {
                // Built once on first read and without a predicate, so closing is always enabled.
                return _close ?? (_close = new RelayCommand(CloseWindow));
            }
        }

        public string Message 
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public string IconPath {
            get
            {
                return _iconPath;
            }
            set
            {
                _iconPath = value;
                NotifyPropertyChanged("IconPath");
            }
        }
        private void CloseWindow(object obj)
        {
            // The window is resolved on each close so the currently registered instance is hidden,
            // not disposed; nothing happens if none is registered.
            IMelretroMessageBox messageBox = MelretroAppContainer.ResolveInstance(typeof(IMelretroMessageBox)) as IMelretroMessageBox;
            if(messageBox != null)
            {
                messageBox.HideWindow();
            }
        }
    }
}
