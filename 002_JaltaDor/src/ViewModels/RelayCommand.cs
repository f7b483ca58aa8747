/*
 * Adapts delegates to WPF's ICommand. Execute calls the action, CanExecute asks the optional
 * predicate, and CanExecuteChanged forwards subscribers to CommandManager.RequerySuggested.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null) new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }
        [DebuggerStepThrough]
        public bool CanExecute(object parameters)
        {
            // With no predicate the command is always enabled; otherwise the predicate's answer is
            // returned as is.
            return ((_canExecute == null) || _canExecute(parameters));
        }
        public event EventHandler CanExecuteChanged 
        { 
            add 
            { 
                CommandManager.RequerySuggested += value; 
            } 
            remove 
            { 
                CommandManager.RequerySuggested -= value;
            }        
        }
        public void Execute(object parameters)
        {
            _execute(parameters);
        }
    }
}
