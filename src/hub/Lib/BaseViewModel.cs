using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace selbevia.hub.Lib
{
    /// <summary>
    /// Base of every view model. Values and commands are kept by the name of the property that
    /// reads or writes them.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly Dictionary<string, ICommand> commands = new Dictionary<string, ICommand>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gives defaultValue until the property has been set.
        /// </summary>
        protected T Getter<T>(T defaultValue = default, [CallerMemberName] string name = null)
        {
            return values.TryGetValue(name, out var value) ? (T)value : defaultValue;
        }

        /// <summary>
        /// Stores the value, raises PropertyChanged, then calls onChanged.
        /// </summary>
        protected void Setter<T>(T value, Action<T> onChanged = null, [CallerMemberName] string name = null)
        {
            values[name] = value;
            OnPropertyChanged(name);
            onChanged?.Invoke(value);
        }

        public void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        protected bool TryGetCommand(out ICommand command, [CallerMemberName] string name = null)
        {
            return commands.TryGetValue(name, out command);
        }

        protected ICommand InitialCommand(ICommand command, [CallerMemberName] string name = null)
        {
            commands[name] = command;
            return command;
        }
    }
}
