/*
 * Routes user interaction through the host shell. Message boxes go through the IVsUIShell service,
 * the options page through the package, and the add-app wizard through an imported view model
 * shown in a modal window. WPF message-box enums are translated to OLE constants on the way in,
 * and the integer result is translated back. Collaborators arrive through MEF imports, so every
 * member assumes composition has filled them before use.
 */
using FirstFloor.XamlSpy.ApplicationServices;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Apps;
using FirstFloor.XamlSpy.Text;
using FirstFloor.XamlSpy.VisualStudio.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell;
using FirstFloor.XamlSpy.VisualStudio.Shell.Options;
using FirstFloor.XamlSpy.VisualStudio.Windows;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Composition;
using System.Windows;

namespace FirstFloor.XamlSpy.VisualStudio.ApplicationServices
{
    /// <summary>
    /// Exported as the IDialogService implementation; MEF sets the imported properties after
    /// construction.
    /// </summary>
    [Export(typeof(IDialogService))]
    public class DialogService : IDialogService
    {
        private SpyServiceProvider _serviceProvider;

        private AddAppWizardViewModelBase _addAppWizardViewModel;

        private ProgressViewModel _progress;

        public DialogService()
        {
        }

        [Import]
        private SpyServiceProvider ServiceProvider
        {
            get { return this._serviceProvider; }
            set { this._serviceProvider = value; }
        }

        [Import]
        private AddAppWizardViewModelBase AddAppWizardViewModel
        {
            get { return this._addAppWizardViewModel; }
            set { this._addAppWizardViewModel = value; }
        }

        [Import]
        public ProgressViewModel Progress
        {
            get { return this._progress; }
            private set { this._progress = value; }
        }

        public MessageBoxResult ShowMessage(string message, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
        {
            // Looks up the shell service on every call and passes it to the static overload.
            return DialogService.ShowMessage((IVsUIShell)this._serviceProvider.GetService<SVsUIShell>(), message, buttons, icon);
        }

        public void ShowOptions()
        {
            this._serviceProvider.Package.ShowOptionPage(typeof(GeneralOptionsPage));
        }

        public void ShowAddAppWizard()
        {
            // The imported view model is one instance reused on every call, so Reset clears state
            // from the previous run before the window shows it. ShowModal blocks until the window
            // closes.
            this._addAppWizardViewModel.Reset();
            new AddAppWizardWindow(this._addAppWizardViewModel).ShowModal();
        }

        /// <summary>
        /// Needs no instance, only an IVsUIShell. Title, help file and help context are empty, and
        /// the first button is the default. A failing HRESULT becomes an exception instead of a
        /// None result.
        /// </summary>
        public static MessageBoxResult ShowMessage(IVsUIShell uiShell, string message, MessageBoxButton buttons = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
        {
            var empty = Guid.Empty;
            int result;
            ErrorHandler.ThrowOnFailure(uiShell.ShowMessageBox(0u, ref empty, string.Empty, message, string.Empty, 0u, GetOLEMSGBUTTON(buttons), OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST, GetOLEMSGICON(icon), 0, out result));
            return GetMessageBoxResult(result);
        }

        /// <summary>
        /// A value outside the four WPF button choices falls back to a single OK button.
        /// </summary>
        private static OLEMSGBUTTON GetOLEMSGBUTTON(MessageBoxButton button)
        {
            switch (button)
            {
                case MessageBoxButton.OK:
                    return OLEMSGBUTTON.OLEMSGBUTTON_OK;
                case MessageBoxButton.OKCancel:
                    return OLEMSGBUTTON.OLEMSGBUTTON_OKCANCEL;
                case MessageBoxButton.YesNo:
                    return OLEMSGBUTTON.OLEMSGBUTTON_YESNO;
                case MessageBoxButton.YesNoCancel:
                    return OLEMSGBUTTON.OLEMSGBUTTON_YESNOCANCEL;
                default:
                    return OLEMSGBUTTON.OLEMSGBUTTON_OK;
            }
        }

        /// <summary>
        /// In WPF, Error and Stop share Hand's value, Warning shares Exclamation's and Information
        /// shares Asterisk's, so those names map here too. None and unknown values show no icon.
        /// </summary>
        private static OLEMSGICON GetOLEMSGICON(MessageBoxImage icon)
        {
            switch (icon)
            {
                case MessageBoxImage.Hand:
                    return OLEMSGICON.OLEMSGICON_CRITICAL;
                case MessageBoxImage.Question:
                    return OLEMSGICON.OLEMSGICON_QUERY;
                case MessageBoxImage.Exclamation:
                    return OLEMSGICON.OLEMSGICON_WARNING;
                case MessageBoxImage.Asterisk:
                    return OLEMSGICON.OLEMSGICON_INFO;
                default:
                    return OLEMSGICON.OLEMSGICON_NOICON;
            }
        }

        /// <summary>
        /// The shell reports Win32 dialog result codes: IDOK 1, IDCANCEL 2, IDYES 6 and IDNO 7. Any
        /// other code becomes None.
        /// </summary>
        private static MessageBoxResult GetMessageBoxResult(int result)
        {
            switch (result)
            {
                case 1:
                    return MessageBoxResult.OK;
                case 2:
                    return MessageBoxResult.Cancel;
                case 6:
                    return MessageBoxResult.Yes;
                case 7:
                    return MessageBoxResult.No;
                default:
                    return MessageBoxResult.None;
            }
        }

        public ITaskMonitor CreateTaskMonitor(string displayName)
        {
            // Monitors come from the imported progress view model, so their progress is reported
            // through it.
            return this.Progress.CreateProgressMonitor(displayName);
        }
    }
}
