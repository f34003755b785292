/*
 * Looks up RpcService instances either by name or by type.
 */
namespace FirstFloor.XamlSpy.Services {
    public interface IRpcServiceProvider {
        RpcService GetService(string serviceName);

        T GetService<T>() where T : RpcService;
    }
}
