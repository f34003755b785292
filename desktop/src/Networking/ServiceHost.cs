/*
 * Holds the RpcServices of one end of the inspection protocol and invokes their methods by name
 * for incoming requests. A service method may take an RpcContext as its last parameter, which is
 * filled with the caller's details; a Task result is awaited and its value returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FirstFloor.XamlSpy.Networking;
using FirstFloor.XamlSpy.Services;

internal sealed class ServiceHost : IRpcServiceProvider
{
    private readonly Dictionary<string, RpcService> services = new Dictionary<string, RpcService>(StringComparer.Ordinal);

    /// <summary>
    /// Adds a service; a service of the same name that is already there is kept.
    /// </summary>
    public void Register(RpcService service)
    {
        lock (services) {
            if (!services.ContainsKey(service.ServiceName)) {
                services.Add(service.ServiceName, service);
            }
        }
    }

    /// <summary>
    /// Creates and adds every concrete RpcService of the assembly that has a public parameterless
    /// constructor and whose type is not there yet. A service that can't be created on this
    /// platform is left out; the others are still served.
    /// </summary>
    public void Register(Assembly assembly)
    {
        foreach (var type in assembly.GetTypes()) {
            if (type.IsAbstract || !typeof(RpcService).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null) {
                continue;
            }
            lock (services) {
                if (services.Values.Any(s => s.GetType() == type)) {
                    continue;
                }
            }
            RpcService service;
            try {
                service = (RpcService)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException) {
                continue;
            }
            Register(service);
        }
    }

    public RpcService GetService(string serviceName)
    {
        lock (services) {
            RpcService service;
            return serviceName != null && services.TryGetValue(serviceName, out service) ? service : null;
        }
    }

    public T GetService<T>() where T : RpcService
    {
        lock (services) {
            return services.Values.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// Finds the request's service and method (by name and argument count), converts the
    /// arguments to the parameter types and invokes it.
    /// </summary>
    public static async Task<object> InvokeAsync(IRpcServiceProvider provider, RpcRequest request, RpcContext context)
    {
        var service = provider.GetService(request.ServiceName);
        if (service == null) {
            throw new RpcException(string.Format(CultureInfo.InvariantCulture, "Service '{0}' not found.", request.ServiceName));
        }
        var args = request.Args ?? new object[0];
        foreach (var method in service.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)) {
            var parameters = method.GetParameters();
            bool takesContext = parameters.Length > 0 && parameters[parameters.Length - 1].ParameterType == typeof(RpcContext);
            if (method.Name != request.MethodName || parameters.Length - (takesContext ? 1 : 0) != args.Length) {
                continue;
            }
            var values = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++) {
                values[i] = ConvertArgument(args[i], parameters[i].ParameterType);
            }
            if (takesContext) {
                values[args.Length] = context;
            }
            object result;
            try {
                result = method.Invoke(service, values);
            }
            catch (TargetInvocationException ex) {
                throw ex.InnerException;
            }
            var task = result as Task;
            if (task == null) {
                return result;
            }
            await task.ConfigureAwait(false);
            var property = task.GetType().GetProperty("Result");
            return property == null || method.ReturnType == typeof(Task) ? null : property.GetValue(task);
        }
        throw new RpcException(string.Format(CultureInfo.InvariantCulture, "Method '{0}' with {1} arguments not found on service '{2}'.", request.MethodName, args.Length, request.ServiceName));
    }

    private static object ConvertArgument(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) {
            return value;
        }
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (target.IsEnum) {
            return Enum.ToObject(target, value);
        }
        return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
    }
}
