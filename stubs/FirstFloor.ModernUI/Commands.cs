/*
 * Stand-in for the maker's ModernUI library (see Presentation.cs). This file: the view-model bases
 * and commands, which need no WPF beyond the command manager, so the desktop library's plain view
 * models also build for the tests on Linux.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace FirstFloor.ModernUI.Presentation
{
    /// <summary>Base of objects that notify property changes.</summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>An object with a display name.</summary>
    public class Displayable : NotifyPropertyChanged
    {
        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }
    }

    /// <summary>Base of commands: Execute runs OnExecute when CanExecute allows it.</summary>
    public abstract class CommandBase : ICommand
    {
#if NETFRAMEWORK
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
#else
        public event EventHandler CanExecuteChanged;
#endif

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                OnExecute(parameter);
            }
        }

        /// <summary>Asks every command source to query CanExecute again.</summary>
        public void OnCanExecuteChanged()
        {
#if NETFRAMEWORK
            CommandManager.InvalidateRequerySuggested();
#else
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
#endif
        }

        protected abstract void OnExecute(object parameter);
    }

    /// <summary>A command that relays to delegates.</summary>
    public class RelayCommand : CommandBase
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute ?? (o => true);
        }

        public override bool CanExecute(object parameter)
        {
            return canExecute(parameter);
        }

        protected override void OnExecute(object parameter)
        {
            execute(parameter);
        }
    }
}
