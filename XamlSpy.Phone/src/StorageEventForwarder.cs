/*
 * Forwards the storage service's change notifications (created, changed, deleted) to the
 * connected explorer clients, with this client's id, the store and the path.
 */
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;

internal sealed class StorageEventForwarder {
    public StorageEventForwarder(StorageService service) {
        service.AddCreatedHandler((sender, e) => Forward("StorageCreated", e));
        service.AddChangedHandler((sender, e) => Forward("StorageChanged", e));
        service.AddDeletedHandler((sender, e) => Forward("StorageDeleted", e));
    }

    private static void Forward(string eventName, IdentifiedEventArgs e) {
        ClientSettings settings = RegistrationService.GetInstance().GetRegistrar();
        settings.InvokeOnClientType(ClientType.Explorer, "StorageService", eventName, new object[] { settings.GetClientId(), e.GetId(), e.GetName() });
    }
}
