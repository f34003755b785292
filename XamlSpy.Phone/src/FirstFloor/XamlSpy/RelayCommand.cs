namespace FirstFloor.XamlSpy
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// Exposes a command for relaying commands to internal implementations.
    /// </summary>
    public class RelayCommand : INotifyPropertyChanged, ICommand
    {
        #region Private Fields
        private EventHandler canExecuteChanged;
        private PropertyChangedEventHandler propertyChanged;
        private string displayName;
        private string iconPathData;
        private Action<object> executeImpl;
        private Func<object, bool> canExecuteImpl;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RelayCommand" /> class.
        /// </summary>
        /// <param name="execute">Execute method.</param>
        /// <param name="canExecute">Can execute implementation.</param>
        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if( execute == null )
            {
                throw new ArgumentNullException( "execute" );
            }

            if( canExecute == null )
            {
                canExecute = o => true;
            }

            this.executeImpl = execute;
            this.canExecuteImpl = canExecute;
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { this.canExecuteChanged += value; } remove { this.canExecuteChanged -= value; } }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { this.propertyChanged += value; } remove { this.propertyChanged -= value; } }
        #endregion

        #region Private Methods
        private void OnPropertyChanged(string propertyName)
        {
            if (this.propertyChanged != null)
            {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion // Private Methods

        #region Public Properties
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                if (this.displayName != value)
                {
                    this.displayName = value;
                    this.OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon path data.
        /// </summary>
        /// <value>
        /// The icon path data.
        /// </value>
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
                    this.OnPropertyChanged("IconPathData");
                }
            }
        }
        #endregion // Public Properties

        #region Public Methods
        /// <summary>
        /// Raises can execute changed event.
        /// </summary>
        public void OnCanExecuteChanged()
        {
            if (this.canExecuteChanged != null)
            {
                this.canExecuteChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region ICommand Members

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Parameter to use.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            return this.canExecuteImpl(parameter);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Parameter to use.</param>
        public void Execute(object parameter)
        {
            this.executeImpl(parameter);
        }
        #endregion
    }
}
