/*
 * Wraps a command's work in a new BackgroundWorker on each Execute. The worker's completion
 * callback then picks the completed or error callback. Nothing stops two runs from overlapping,
 * because Execute does not check CanExecute itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace JaltaDor.ViewModels
{
    /// <summary>
    /// ICommand that runs its work on a worker thread, then reports completion or the error on the
    /// thread that called Execute, where that thread has a synchronization context.
    /// </summary>
    public class AsyncRelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _completed;
        private readonly Action<Exception> _error;

        public AsyncRelayCommand(Action<object> execute, Predicate<object> canExecute, Action<object> completed, Action<Exception> error)
        {
            _execute = execute;
            _canExecute = canExecute;
            _completed = completed;
            _error = error;
        }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF asks CanExecute again on its own
        /// triggers and no call here raises the event.
        /// </summary>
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

        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            var worker = new BackgroundWorker();
            // An exception thrown by the work is caught by the worker and comes back as e.Error,
            // not on the calling thread.
            worker.DoWork += (sender, e) => _execute(parameter);
            worker.RunWorkerCompleted += (sender, e) =>
            {
                // With an error and no error callback, nothing is reported and the completed
                // callback is not called either.
                if (e.Error != null)
                {
                    if (_error != null)
                    {
                        _error(e.Error);
                    }
                }
                else if (_completed != null)
                {
                    // Receives the same parameter that was passed to Execute.
                    _completed(parameter);
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
