/*
 * The app's registration with the desktop tool, created on first use from the UI thread. Register
 * remembers the last host, port and password so that the Reconnect command can repeat it; a lost
 * or failed link shows a warning with that command in the message bar.
 */
using System;
using System.Threading.Tasks;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.SL.RpcServices;
using FirstFloor.XamlSpy.Services;

internal sealed class ServiceContainer
{
    private static ServiceContainer instance;
    private readonly ClientContext context;
    private string lastHost;
    private int lastPort;
    private string lastPassword;
    private bool registrationSucceeded;

    private ServiceContainer()
    {
        context = new ClientContext();
        context.ConnectionLost += OnConnectionLost;
    }

    public static ServiceContainer GetInstance()
    {
        if (instance == null) {
            instance = new ServiceContainer();
        }
        return instance;
    }

    public ClientContext GetClientContext()
    {
        return context;
    }

    public bool IsRegistered()
    {
        return context.IsRunning;
    }

    public async void Register(string host, int port, string password)
    {
        lastHost = host;
        lastPort = port;
        lastPassword = password;
        registrationSucceeded = false;
        var details = context.Details;
        ClientRegistrationInfo info;
        try {
            var manifest = await AppxManifest.Load();
            details.Name = manifest.DisplayName;
            details.PlatformVersion = manifest.MinOSVersion;
            info = await context.RegisterAsync(host, port, password);
        }
        catch (Exception ex) {
            ShowWarning("Could not register with " + context.CurrentAppHost + ": " + ex.Message);
            return;
        }
        registrationSucceeded = true;
        XamlSpyNetworkPlugin.SetLocalPath(P2PConnection.IsLoopback(context.RemoteEndPoint) ? Windows.ApplicationModel.Package.Current.InstalledLocation.Path : null);
        var settings = info == null ? null : info.SelectionSettings;
        DispatcherHelper.Run(() => context.GetServices().GetService<UIService>().SetSelectionSettings(settings));
    }

    public void ReRegisterPending()
    {
        if (lastHost != null && !IsRegistered()) {
            Register(lastHost, lastPort, lastPassword);
        }
    }

    public void Deactivate()
    {
        lastHost = null;
        XamlSpyNetworkPlugin.SetLocalPath(null);
        context.Unregister();
    }

    private void OnConnectionLost(object sender, EventArgs e)
    {
        // A registration that fails reports itself; only a link lost after it succeeded is told here.
        if (lastHost != null && registrationSucceeded) {
            registrationSucceeded = false;
            ShowWarning("The connection to " + context.CurrentAppHost + " was lost.");
        }
    }

    private void ShowWarning(string message)
    {
        DispatcherHelper.Run(() => PopupScope.GetScope().GetMessageHost().Show(message, true, new[] { PopupScope.GetScope().GetCommands().GetReconnectCommand() }));
    }
}
