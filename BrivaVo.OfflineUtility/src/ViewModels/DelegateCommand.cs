/*
 * Wraps a parameterless action and a predicate as a WPF ICommand; Execute and CanExecute both
 * ignore the command parameter.
 */
using System;

using System.Windows.Input;

namespace BrivaVo.OfflineUtility.ViewModels
{
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// With no predicate given, the command can always execute.
        /// </summary>
        public DelegateCommand(Action execute) : this(execute, () => true)
        {
        }
        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public void Execute(object paramaeter)
        {
            _execute();
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute();
        }

        /// <summary>
        /// CanExecuteChanged fires only from here, so call this after the state the predicate reads
        /// has changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
