/*
 * What the client knows about the device it runs on.
 */
namespace FirstFloor.XamlSpy {
    internal static class DeviceConfiguration {
        /// <summary>
        /// True on a phone, false on the emulator.
        /// </summary>
        public static bool IsDevice {
            get { return Microsoft.Devices.Environment.DeviceType == Microsoft.Devices.DeviceType.Device; }
        }
    }
}
