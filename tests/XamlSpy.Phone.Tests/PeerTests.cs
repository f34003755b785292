using System;
using System.Linq;
using System.Numerics;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;
using Microsoft.Devices.Sensors;
using Xunit;

public class PeerTests {
    [Fact]
    public void ExplorerPairedOverP2PGetsThrottledSensorReadingsAndStorageEvents() {
        using (var desktop = new FakeDesktop("pw")) {
            var settings = RegistrationService.GetInstance().GetRegistrar();
            var host = settings.GetServiceHost();
            var p2p = (P2PClientService)host.GetService(StringTable.Get(342502705));
            Assert.Throws<InvalidOperationException>(() => p2p.Connect(desktop.Explorer.ClientId));

            settings.RegisterAsync("127.0.0.1", desktop.Listener.Port, "pw").Wait();
            p2p.Connect(desktop.Explorer.ClientId);
            Assert.True(FakeDesktop.WaitFor(() => settings.GetClients().Any(c => c.ClientId == desktop.Explorer.ClientId)));

            var sensors = host.GetService<SensorService>();
            sensors.RegisterListener(desktop.Explorer.ClientId);
            var start = DateTimeOffset.Now;
            Accelerometer.ReportReading(new AccelerometerReading { Acceleration = new Vector3(1, 0, 0), Timestamp = start });
            Accelerometer.ReportReading(new AccelerometerReading { Acceleration = new Vector3(2, 0, 0), Timestamp = start.AddSeconds(0.5) });
            Accelerometer.ReportReading(new AccelerometerReading { Acceleration = new Vector3(1, 0, 0), Timestamp = start.AddSeconds(2) });
            Accelerometer.ReportReading(new AccelerometerReading { Acceleration = new Vector3(3, 0, 0), Timestamp = start.AddSeconds(2) });
            Assert.True(FakeDesktop.WaitFor(() => desktop.Events.Count(e => (string)e[0] == "SensorReadingUpdated") == 2));
            var sent = desktop.Events.Where(e => (string)e[0] == "SensorReadingUpdated").Select(e => (AccelerometerReadingInfo)e[2]).ToArray();
            Assert.Equal(new[] { 1.0, 3.0 }, sent.Select(r => r.AccelerationX).OrderBy(x => x));
            Assert.Equal(settings.GetClientId(), desktop.Events.First()[1]);
            Assert.Single(sensors.GetCurrentReadings());
            sensors.UnregisterListener(desktop.Explorer.ClientId);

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
