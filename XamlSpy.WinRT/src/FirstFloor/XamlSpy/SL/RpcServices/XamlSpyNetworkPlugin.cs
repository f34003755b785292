/*
 * Present while the app is registered with a desktop tool on this same machine: the tool can then
 * read the package's files straight from their local folder.
 */
namespace FirstFloor.XamlSpy.SL.RpcServices
{
    internal sealed class XamlSpyNetworkPlugin
    {
        private readonly string localPath;

        private XamlSpyNetworkPlugin(string localPath)
        {
            this.localPath = localPath;
        }

        public static XamlSpyNetworkPlugin Instance { get; private set; }

        public string GetLocalUri()
        {
            return localPath;
        }

        internal static void SetLocalPath(string localPath)
        {
            Instance = localPath == null ? null : new XamlSpyNetworkPlugin(localPath);
        }
    }
}
