/*
 * Wraps delegates as a WPF ICommand. Execute runs the action only after CanExecute passes. A
 * command built without a predicate is always enabled.
 */
using System;
using System.Windows.Input;

namespace selbevia.hub.Commands
{
    public class Command : ICommand
    {
        private readonly Action<object>? execute;
        private readonly Func<object, bool>? canExecute;

        public event EventHandler? CanExecuteChanged;

        public Command(Action<object> execute, Func<object, bool>? canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// This overload is for actions that ignore the command parameter: both delegates are
        /// wrapped in lambdas that discard it.
        /// </summary>
        public Command(Action execute, Func<bool>? canExecute = null)
        {
            this.execute = _ => execute();

            // A null predicate leaves canExecute null, so CanExecute falls through to true.
            if (canExecute != null)
            {
                this.canExecute = _ => canExecute();
            }

        }

        public bool CanExecute(object? parameter)
        {
            if (canExecute == null)
            {
                return true;
            }

            return canExecute(parameter);
        }

        public void Execute(object? parameter)
        {
            // Execute re-checks the predicate itself, so a direct call on a disabled command does
            // nothing.
            if (CanExecute(parameter))
            {
                execute.Invoke(parameter);
            }
        }
    }
}
