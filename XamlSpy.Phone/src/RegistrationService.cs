/*
 * Holds the process-wide client session. Register remembers the address, port and password and
 * starts an asynchronous registration, and its continuation posts the outcome to the UI
 * dispatcher. A lost connection, reported through the handler hooked up in the constructor, shows
 * a notification with the reconnect command, and so does a failed registration. ReRegisterPending
 * repeats the last registration when there was one and no session is open. Register and Deactivate
 * must be called on the UI thread.
 */
using System;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;

internal sealed partial class RegistrationService {
    private ClientSettings settings;
    private string lastAddress;
    private int lastPort;
    private string lastPassword;
    /// <summary>
    /// Cleared at the start of each Register and set only by a successful continuation; it decides
    /// which message a lost connection shows.
    /// </summary>
    private bool registrationSucceeded;

    private RegistrationService() {
        settings = new ClientSettings();
        settings.AddDisconnected(new EventHandler(OnConnectionLost));
    }

    /// <summary>
    /// Created on first use of the class; the private constructor makes it the only instance, and
    /// GetInstance returns it.
    /// </summary>
    private static RegistrationService instance = new RegistrationService();

    internal ClientSettings GetRegistrar() {
        return settings;
    }

    public bool CheckRegistered() {
        return settings.IsSessionOpen();
    }

    internal void ReRegisterPending() {
        // Does nothing before the first Register call or while a session is still open.
        if (lastAddress != null && !CheckRegistered()) {
            Register(lastAddress, lastPort, lastPassword);
        }
    }

    public void Register(string address, int port, string password) {
        RegisterRequest request = new RegisterRequest();
        request.Owner = this;
        request.Address = address;
        request.Port = port;
        // Must run on the UI thread; the last address, port and password are stored so a reconnect
        // can repeat the same call.
        UiThread.VerifyAccess();
        lastAddress = request.Address;
        lastPort = request.Port;
        lastPassword = password;
        registrationSucceeded = false;
        // The request object carries the address and port into the continuation; the password goes
        // only to the registration call itself.
        settings.RegisterAsync(request.Address, request.Port, password).ContinueWith(new Action<Task<ClientRegistrationInfo>>(request.OnRegistered));
    }

    public void Deactivate() {
        UiThread.VerifyAccess();
        settings.DisconnectAll();
    }

    private void OnConnectionLost(object sender, EventArgs e) {
        string message = StringTable.Get(342494585);
        // A disconnect before any successful registration is reported as a failed registration,
        // not as a dropped connection.
        if (!registrationSucceeded) {
            message = StringTable.Get(342494877);
        }
        ContentPage.GetCurrent().GetNotificationBar().ShowMessage(message, true, new RelayCommand[] { ContentPage.GetCurrent().GetCommands().GetReconnectCommand() });
    }

    public static RegistrationService GetInstance() {
        return instance;
    }

    private sealed partial class RegisterRequest {
        public string Address;
        public int Port;
        public RegistrationService Owner;
        public RegisterRequest() {
        }

        /// <summary>
        /// On the UI thread: a registration applies the tool's selection settings and clears the
        /// status and the notice of a lost connection; a failure shows the failed-registration
        /// message with the reconnect command.
        /// </summary>
        public void OnRegistered(Task<ClientRegistrationInfo> task) {
            // The continuation is not guaranteed to run on the UI thread, so all UI work is posted
            // to the dispatcher.
            UiDispatcher.Post(delegate {
                if (task.IsFaulted || task.IsCanceled) {
                    // A faulted or cancelled registration takes the lost-connection path.
                    // registrationSucceeded is still false at that point, so the
                    // failed-registration message is shown.
                    Owner.OnConnectionLost(Owner, EventArgs.Empty);
                    return;
                }
                Owner.registrationSucceeded = true;
                FirstFloor.XamlSpy.Services.UIService ui = Owner.settings.GetServiceHost().GetService<FirstFloor.XamlSpy.Services.UIService>();
                if (ui != null) {
                    // A null registration result passes null selection settings on.
                    ui.SetSelectionSettings(task.Result == null ? null : task.Result.SelectionSettings);
                }
                ContentPage.GetCurrent().GetStatus().SetStatus();
                ContentPage.GetCurrent().GetNotificationBar().Hide();
            });
        }
    }

    private sealed class RegistrationContinuation {
        public Task<ClientRegistrationInfo> RegistrationTask;
        public RegisterRequest Request;
    }
}
