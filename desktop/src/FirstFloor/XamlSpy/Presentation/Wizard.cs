using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>A command with the name and description that a list of choices shows.</summary>
    public class DisplayableCommand : Displayable
    {
        public string Description { get; set; }

        public ICommand Command { get; set; }
    }

    public class RequestCloseEventArgs : EventArgs
    {
        public RequestCloseEventArgs(bool? dialogResult)
        {
            DialogResult = dialogResult;
        }

        public bool? DialogResult { get; private set; }
    }

    /// <summary>A page of a wizard; its apply command carries the wizard on.</summary>
    public class WizardPageViewModel : Displayable
    {
        private DisplayableCommand applyCommand;

        public DisplayableCommand ApplyCommand
        {
            get { return applyCommand; }
            set
            {
                if (applyCommand != value) {
                    applyCommand = value;
                    OnPropertyChanged("ApplyCommand");
                }
            }
        }
    }

    /// <summary>A page that lists commands to choose from; applying it runs the one selected.</summary>
    public class WizardCommandsPageViewModel : WizardPageViewModel
    {
        private readonly ObservableCollection<DisplayableCommand> commands = new ObservableCollection<DisplayableCommand>();
        private DisplayableCommand selectedCommand;

        public WizardCommandsPageViewModel()
        {
            ApplyCommand = new DisplayableCommand {
                DisplayName = "Next",
                Command = new RelayCommand(o => selectedCommand.Command.Execute(o), o => selectedCommand != null && selectedCommand.Command.CanExecute(o))
            };
        }

        public ObservableCollection<DisplayableCommand> Commands
        {
            get { return commands; }
        }

        public DisplayableCommand SelectedCommand
        {
            get { return selectedCommand; }
            set
            {
                if (selectedCommand != value) {
                    selectedCommand = value;
                    OnPropertyChanged("SelectedCommand");
                }
            }
        }
    }

    /// <summary>A wizard: the page shown, the pages gone through, and the request to close it.</summary>
    public class WizardViewModel : NotifyPropertyChanged
    {
        private readonly Stack<WizardPageViewModel> history = new Stack<WizardPageViewModel>();
        private WizardPageViewModel page;

        public WizardViewModel()
        {
            BackCommand = new RelayCommand(o => SetPage(history.Pop()), o => history.Count > 0);
            CancelCommand = new RelayCommand(o => OnRequestClose(false));
        }

        public event EventHandler<RequestCloseEventArgs> RequestClose;

        public ICommand BackCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public WizardPageViewModel Page
        {
            get { return page; }
        }

        /// <summary>Shows the page; back returns to the one shown before.</summary>
        public void NavigateToPage(WizardPageViewModel next)
        {
            if (page != null) {
                history.Push(page);
            }
            SetPage(next);
        }

        /// <summary>Starts over at the page, with nothing to go back to.</summary>
        protected void StartAt(WizardPageViewModel first)
        {
            history.Clear();
            SetPage(first);
        }

        private void SetPage(WizardPageViewModel next)
        {
            page = next;
            OnPropertyChanged("Page");
        }

        /// <summary>Asks the window that shows the wizard to close with the result.</summary>
        public void OnRequestClose(bool? dialogResult)
        {
            RequestClose?.Invoke(this, new RequestCloseEventArgs(dialogResult));
        }
    }
}
