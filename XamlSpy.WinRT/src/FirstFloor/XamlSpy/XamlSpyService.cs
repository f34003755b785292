/*
 * Starts the spy connection once the app has a window and restarts or stops it across resume and
 * suspend. StartService polls every 250 ms with a one-shot timer until Window.Current and its
 * dispatcher exist, then CreateService resets the popup message host and virtual file system and
 * registers with ServiceContainer using the configured or command-line host, port and password.
 */
namespace FirstFloor.XamlSpy
{
    using System;
    using System.Globalization;
    using Windows.ApplicationModel;
    using Windows.UI.Xaml;

    public class XamlSpyService
    {
        private DispatcherTimer timer;
        private string remoteAddress;
        private int remotePort;
        private string password;

        /// <summary>
        /// Port 4530 and a built-in address apply until the public setters replace them; the timer
        /// is only started when no window is ready.
        /// </summary>
        private XamlSpyService()
        {
            this.RemoteAddress = StringDecoder.Decode(-1650828183);
            this.RemotePort = 4530;
            this.timer = new DispatcherTimer();
            this.timer.Interval = TimeSpan.FromMilliseconds(250);
            this.timer.Tick += this.OnTimerTicked;
        }

        public XamlSpyService(Application application) : this()
        {
            if (application == null)
            {
                throw new ArgumentNullException(StringDecoder.Decode(-1650826390));
            }

            // Every resume calls StartService again and every suspend deactivates the container,
            // so the connection follows the app's lifecycle.
            application.Resuming += OnApplicationResuming;
            application.Suspending += OnApplicationSuspending;
        }

        public string RemoteAddress
        {
            get { return this.remoteAddress; }
            set { this.remoteAddress = value; }
        }

        public int RemotePort
        {
            get { return this.remotePort; }
            set { this.remotePort = value; }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        private void OnApplicationResuming(object source, object e)
        {
            this.StartService();
        }

        private void OnApplicationSuspending(object source, SuspendingEventArgs e)
        {
            this.StopService();
        }

        public void StartService()
        {
            this.StartWhenWindowReady();
        }

        private void StartWhenWindowReady()
        {
            // Both must exist before CreateService runs; otherwise the check repeats one timer
            // tick later.
            if ((Window.Current == null) || (Window.Current.Dispatcher == null))
            {
                this.timer.Start();
            }
            else
            {
                this.CreateService();
            }
        }

        private void OnTimerTicked(object sender, object e)
        {
            // Stopping first makes each tick a single retry; StartWhenWindowReady restarts the
            // timer if the window is still missing.
            this.timer.Stop();
            this.StartWhenWindowReady();
        }

        public void StopService()
        {
            ServiceContainer.GetInstance().Deactivate();
        }

        private void CreateService()
        {
            if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
            {
                return;
            }

            // These two steps run on every call, even when the container is already registered and
            // the method returns next.
            PopupScope.GetScope().GetMessageHost().Hide();
            PopupScope.GetScope().GetVirtualFileSystem().InitializeVirtualFileSystem();

            // Returns when already registered, so the connection attempt below is skipped.
            if (ServiceContainer.GetInstance().IsRegistered())
            {
                return;
            }

            try
            {
                // The fields are read only now, so values set after StartService but before the
                // window appears still take effect.
                string host = this.remoteAddress;
                int port = this.remotePort;
                string pass = this.password;

                // Values from the command line, when present, replace all three configured values,
                // including a null host.
                var info = AppHost.TryGetFromCommandLine();
                if (info != null)
                {
                    host = info.GetAddress();
                    port = info.GetPort();
                    pass = info.GetPassword();
                }

                // Without a host, a message is shown instead of registering; any exception from
                // the command-line lookup or registration is also reported through the message
                // host with its text.
                if (host != null)
                {
                    ServiceContainer.GetInstance().Register(host, port, pass);
                }
                else
                {
                    PopupScope.GetScope().GetMessageHost().Show(StringDecoder.Decode(-1650826401), true, new RelayCommand[0]);
                }
            }
            catch (Exception ex)
            {
                PopupScope.GetScope().GetMessageHost().Show(String.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650826330), ex.Message), true, new RelayCommand[0]);
            }
        }
    }
}
