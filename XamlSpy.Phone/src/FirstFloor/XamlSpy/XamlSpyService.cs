/*
 * Starts and stops the app's connection to the desktop inspection tool and ties it to the phone
 * app lifecycle. StartService hooks the phone's Activated and Deactivated events and then opens
 * the service. Each activation opens it again, and each deactivation deactivates the shared
 * RegistrationService instance. Opening prepares the status and the virtual file system, then
 * registers with a host taken from the command line if one is present, otherwise from
 * RemoteAddress, RemotePort and Password. Errors raised while reading settings or registering
 * become status messages instead of exceptions.
 */
namespace FirstFloor.XamlSpy {
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Microsoft.Phone.Shell;

    /// <summary>
    /// Provides access to the Live XAML Spy service from within the workflow of the running application.
    /// </summary>
    public class XamlSpyService : IApplicationService {
        private string remoteAddress;
        private int remotePort;
        private string password;

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlSpyService"/> class.
        /// </summary>
        public XamlSpyService() {
            // The port used unless a caller or command-line settings supply another.
            this.RemotePort = 4530;
        }

        /// <summary>
        /// Gets or sets the remote address (host name or IP) of the computer running Live XAML Spy.
        /// </summary>
        public string RemoteAddress {
            get {
                return this.remoteAddress;
            }

            set {
                this.remoteAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the remote port number of the computer running Live XAML Spy.
        /// </summary>
        public int RemotePort {
            get {
                return this.remotePort;
            }

            set {
                this.remotePort = value;
            }
        }

        /// <summary>
        /// Gets or sets an optional authentication password.
        /// </summary>
        public string Password {
            get {
                return this.password;
            }

            set {
                this.password = value;
            }
        }

        /// <summary>
        /// Gets invoked before the application's Application.Startup is raised.
        /// </summary>
        /// <param name="context">Additional context provided by Silverlight.</param>
        public void StartService(ApplicationServiceContext context) {
            // Current can be null when there is no phone application service. In that case the
            // service still opens once but does not react to suspend and resume.
            PhoneApplicationService service = PhoneApplicationService.Current;
            if(service != null) {
                service.Activated += this.Service_Activated;
                service.Deactivated += this.Service_Deactivated;
            }
            this.OpenService();
        }
        
        private void OpenService() {
            if(XamlReaderHelper.IsDesignMode()) {
                return;
            }
            // Status and the virtual file system are prepared on every open, including a reopen
            // after activation, and before the registration check below.
            ContentPage.GetCurrent().GetStatus().SetStatus();
            ContentPage.GetCurrent().GetVirtualFileSystem().InitializeVirtualFileSystem();
            // If already registered there is nothing more to do, which keeps a repeated open, such
            // as on activation, from registering a second time.
            if(RegistrationService.GetInstance().CheckRegistered()) {
                return;
            }
            try {
                string host = this.RemoteAddress;
                int port = this.RemotePort;
                string password = this.Password;
                // When command-line settings are found, they replace all three values together,
                // including any password set through the properties.
                AppHost settings = AppHost.TryGetFromCommandLine();
                if(settings != null) {
                    host = settings.GetAddress();
                    port = settings.GetPort();
                    password = settings.GetPassword();
                }
                // A null host means neither the properties nor the command line named a machine,
                // so the user sees a status message instead of a connection attempt. Port and
                // password are not checked.
                if(host != null) {
                    RegistrationService.GetInstance().Register(host, port, password);
                } else {
                    ContentPage.GetCurrent().GetStatus().SetStatus(Strings.Service_NoRemoteHost, true, new RelayCommand[0]);
                }
            } catch(Exception ex) {
                // Any exception from reading settings or registering is reduced to its message in
                // a status line, so an error inside this try block never escapes to the app.
                ContentPage.GetCurrent().GetStatus().SetStatus(String.Format(CultureInfo.InvariantCulture, Strings.Service_FailedToStart, ex.Message),
                    true, new RelayCommand[0]);
            }
        }

        private void Service_Activated(object sender, Microsoft.Phone.Shell.ActivatedEventArgs e) {
            OpenService();
        }

        private void Service_Deactivated(object sender, Microsoft.Phone.Shell.DeactivatedEventArgs e) {
            StopService();
        }

        /// <summary>
        /// Gets invoked when the application has closed its Frame, but before the ApplicationLifetimeObjects are disposed.
        /// </summary>
        public void StopService() {
            // Only deactivates the registration. The lifecycle handlers stay attached, so the next
            // Activated opens the service again.
            RegistrationService.GetInstance().Deactivate();
        }
    }
}
