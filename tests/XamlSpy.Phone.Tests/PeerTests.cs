using System;
using System.Linq;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;
using Xunit;

public class PeerTests {
    [Fact]
    public void ExplorerPairedOverP2PGetsStorageEvents() {
        using (var desktop = new FakeDesktop("pw")) {
            var settings = RegistrationService.GetInstance().GetRegistrar();
            var host = settings.GetServiceHost();
            var p2p = (P2PClientService)host.GetService(StringTable.Get(342502705));
            Assert.Throws<InvalidOperationException>(() => p2p.Connect(desktop.Explorer.ClientId));

            settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "pw").Wait();
            p2p.Connect(desktop.Explorer.ClientId);
            Assert.True(FakeDesktop.WaitFor(() => settings.GetClients().Any(c => c.ClientId == desktop.Explorer.ClientId)));

            string path = "event-" + Guid.NewGuid().ToString("N");
            host.GetService<StorageService>().CreateFolder(StorageService.ApplicationStore, path, PathCollisionOption.FailIfExists);
            host.GetService<StorageService>().WriteFilePage(StorageService.ApplicationStore, path + "/f.txt", new byte[] { 1 }, PathCollisionOption.FailIfExists);
            host.GetService<StorageService>().DeleteFoldersAndFiles(StorageService.ApplicationStore, new[] { path + "/f.txt", path });
            Assert.True(FakeDesktop.WaitFor(() => desktop.Events.Any(e => (string)e[0] == "StorageDeleted")));
            Assert.Contains(desktop.Events, e => (string)e[0] == "StorageCreated" && ((string)e[3]).EndsWith("f.txt"));

            settings.DisconnectAll();
            Assert.True(FakeDesktop.WaitFor(() => !settings.GetClients().Any()));
        }
    }
}
