/*
 * Implements ICommand by passing Execute and CanExecute on to supplied delegates. It also adds
 * bindable DisplayName and IconPathData properties that raise PropertyChanged when their values
 * change. CanExecuteChanged fires only when a caller invokes OnCanExecuteChanged; nothing inside
 * the class raises it.
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Windows.Input;

    public class RelayCommand : ICommand, INotifyPropertyChanged
    {
        private string displayName;
        private string iconPathData;

        private Action<object> execute;
        private Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            // A missing predicate is replaced by one that always returns true, so CanExecute never
            // has to check for null.
            if (canExecute == null)
            {
                canExecute = _ => true;
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string DisplayName
        {
            get
            {
                return this.displayName;
            }
            set
            {
                // Strings are compared ordinally, so assigning the same text again, or null again,
                // raises no event.
                if (this.displayName != value)
                {
                    this.displayName = value;
                    this.NotifyPropertyChanged("DisplayName");
                }
            }
        }

        public string IconPathData
        {
            get
            {
                return this.iconPathData;
            }
            set
            {
                if (this.iconPathData != value)
                {
                    this.iconPathData = value;
                    this.NotifyPropertyChanged("IconPathData");
                }
            }
        }

        /// <summary>
        /// This is public so that owners can prompt bound controls to query CanExecute again after
        /// the state read by the predicate has changed.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            if(this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // Exceptions thrown by the delegate reach the caller unchanged.
            this.execute(parameter);
        }
    }
}
