/*
 * Exported through MEF as IStartHostSettings, with fixed answers: no update checks, and always
 * connect to the service.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy;

[Export(typeof(IStartHostSettings))]
public sealed class StartHostSettings : IStartHostSettings {
    public StartHostSettings() {
    }

    public bool CheckForUpdates {
        get { return false; }
    }

    public bool ConnectToService {
        get { return true; }
    }

    public bool GetCheckForUpdates() {
        return false;
    }
}
