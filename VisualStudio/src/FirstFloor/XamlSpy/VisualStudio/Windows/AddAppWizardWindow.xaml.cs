/*
 * Modal dialog hosting an add-app wizard view model, which is also its data context. The view
 * model closes the dialog by raising RequestClose, and the event's result becomes the
 * DialogResult. Clicking a list item runs the current page's apply command when it can run. A
 * button opens the popup named "popup" found from that button.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Windows
{
    using FirstFloor.ModernUI.Presentation;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.Presentation.Apps;
    using Microsoft.VisualStudio.PlatformUI;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public partial class AddAppWizardWindow : DialogWindow
    {
        private AddAppWizardViewModelBase vm;

        public AddAppWizardWindow(AddAppWizardViewModelBase vm)
        {
            this.InitializeComponent();
            this.vm = vm;
            base.DataContext = vm;
            vm.RequestClose += new EventHandler<RequestCloseEventArgs>(this.OnRequestClose);
        }

        /// <summary>
        /// Unsubscribing keeps the view model from holding the closed window alive through its
        /// RequestClose handler.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.vm.RequestClose -= new EventHandler<RequestCloseEventArgs>(this.OnRequestClose);
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            ((Popup) ((Button) sender).FindName("popup")).IsOpen = true;
        }

        private void OnListItemClick(object sender, MouseButtonEventArgs e)
        {
            if (this.vm.Page != null)
            {
                DisplayableCommand applyCommand = this.vm.Page.ApplyCommand;
                if (applyCommand.Command.CanExecute(null))
                {
                    applyCommand.Command.Execute(null);
                }
            }
        }

        private void OnRequestClose(object sender, RequestCloseEventArgs e)
        {
            base.DialogResult = e.DialogResult;
            base.Close();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Closing here leaves DialogResult unset, so ShowDialog returns false, the same as a
            // cancel.
            if (e.Key == Key.Escape)
            {
                base.Close();
            }
        }
    }
}
