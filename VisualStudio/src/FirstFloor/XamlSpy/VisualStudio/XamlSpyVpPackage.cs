using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Networking;

namespace FirstFloor.XamlSpy.VisualStudio
{
    /// <summary>
    /// Holds the extension's one desktop service. The package creates it over its Config and
    /// exports it, so the explorer starts it; the options page restarts it after a settings change.
    /// </summary>
    internal static class XamlSpyVpPackage
    {
        private static ServiceManager serviceManager;

        internal static ServiceManager CreateServiceManager(Config config)
        {
            return serviceManager = new ServiceManager(config);
        }

        internal static ServiceManager GetServiceManager()
        {
            return serviceManager;
        }
    }
}
