/*
 * Stand-in for Microsoft.SmartDevice.Connectivity, the Windows Phone SDK's device layer, which no
 * package registry serves. It holds only the members that DeviceTool calls.
 *
 * Platforms and their devices are read from a datastore file whose path the environment variable
 * SMARTDEVICE_DATASTORE gives (no file: no platforms); stubs/Microsoft.SmartDevice.Connectivity/
 * datastore.xml is an example. Each device keeps its installed applications in a folder,
 * SMARTDEVICE_DEVICES/<device id>/<product id>/ (default: the temp folder's SmartDeviceDevices),
 * holding the package, the icon and application.xml with the genre and the state
 * (Installed, Running or Stopped).
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SmartDevice.Connectivity
{
    /// <summary>
    /// Imitates the device layer with files. Platforms and devices are views over XML elements, and
    /// each installed application is a folder whose application.xml holds its genre and state,
    /// which RemoteApplication reads and rewrites. Every folder path goes through AppFolder, which
    /// throws SmartDeviceException unless Connect was called, so even IsApplicationInstalled needs
    /// a connected device.
    /// </summary>
    public class SmartDeviceException : Exception
    {
        public SmartDeviceException(string message) : base(message) { }
    }

    public sealed class ObjectId
    {
        private readonly string id;

        public ObjectId(string id)
        {
            this.id = id ?? throw new ArgumentNullException(nameof(id));
        }

        public override bool Equals(object obj) => obj is ObjectId other && string.Equals(id, other.id, StringComparison.OrdinalIgnoreCase);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(id);

        public override string ToString() => id;
    }

    public class DatastoreManager
    {
        /// <summary>
        /// The locale id is ignored here, whereas the real manager uses it to pick the datastore's
        /// language.
        /// </summary>
        public DatastoreManager(int lcid) { }

        public Collection<Platform> GetPlatforms()
        {
            var path = Environment.GetEnvironmentVariable("SMARTDEVICE_DATASTORE");
            var platforms = new Collection<Platform>();
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) {
                return platforms;
            }
            foreach (var element in XDocument.Load(path).Root.Elements("platform")) {
                platforms.Add(new Platform(element));
            }
            return platforms;
        }
    }

    public class Platform
    {
        private readonly XElement element;

        internal Platform(XElement element)
        {
            this.element = element;
        }

        public ObjectId Id => new ObjectId((string)element.Attribute("id"));

        public string Name => (string)element.Attribute("name");

        public Collection<Device> GetDevices() => new Collection<Device>(element.Elements("device").Select(e => new Device(e)).ToList());

        public Device GetDevice(ObjectId id) => GetDevices().FirstOrDefault(d => d.Id.Equals(id));
    }

    public class Device
    {
        private readonly XElement element;
        private bool connected;

        internal Device(XElement element)
        {
            this.element = element;
        }

        public ObjectId Id => new ObjectId((string)element.Attribute("id"));

        public string Name => (string)element.Attribute("name");

        public bool IsEmulator() => (bool?)element.Attribute("emulator") ?? false;

        /// <summary>
        /// Connect only sets a flag here, unlike the real Device.Connect, which opens a connection
        /// to the phone or emulator and can fail.
        /// </summary>
        public void Connect() => connected = true;

        public void Disconnect() => connected = false;

        public bool IsApplicationInstalled(Guid productId) => File.Exists(AppFolder(productId, "application.xml"));

        public RemoteApplication GetApplication(Guid productId)
        {
            if (!IsApplicationInstalled(productId)) {
                throw new SmartDeviceException("The application " + productId + " is not installed on " + Name + ".");
            }
            return new RemoteApplication(this, productId);
        }

        public RemoteApplication InstallApplication(Guid productId, Guid instanceId, string applicationGenre, string iconPath, string xapPackage)
        {
            if (IsApplicationInstalled(productId)) {
                throw new SmartDeviceException("The application " + productId + " is already installed on " + Name + ".");
            }
            Directory.CreateDirectory(AppFolder(productId));
            File.Copy(xapPackage, AppFolder(productId, "package.xap"), true);
            if (iconPath != null) {
                File.Copy(iconPath, AppFolder(productId, "icon" + Path.GetExtension(iconPath)), true);
            }
            new XElement("application",
                new XAttribute("productId", productId),
                new XAttribute("instanceId", instanceId),
                new XAttribute("genre", applicationGenre),
                new XAttribute("state", "Installed")).Save(AppFolder(productId, "application.xml"));
            return new RemoteApplication(this, productId);
        }

        internal void EnsureConnected()
        {
            if (!connected) {
                throw new SmartDeviceException(Name + " is not connected.");
            }
        }

        internal string AppFolder(Guid productId, string file = "")
        {
            var root = Environment.GetEnvironmentVariable("SMARTDEVICE_DEVICES");
            if (string.IsNullOrEmpty(root)) {
                root = Path.Combine(Path.GetTempPath(), "SmartDeviceDevices");
            }
            EnsureConnected();
            return Path.Combine(root, Id.ToString(), productId.ToString(), file);
        }
    }

    public class RemoteApplication
    {
        private readonly Device device;
        private readonly Guid productId;

        internal RemoteApplication(Device device, Guid productId)
        {
            this.device = device;
            this.productId = productId;
        }

        public void TerminateRunningInstances()
        {
            var info = Load();
            if ((string)info.Attribute("state") == "Running") {
                Save(info, "Stopped");
            }
        }

        public void UpdateApplication(string applicationGenre, string iconPath, string xapPackage)
        {
            var info = Load();
            // An install whose package is gone can't be updated, only reinstalled.
            if (!File.Exists(device.AppFolder(productId, "package.xap"))) {
                throw new SmartDeviceException("The installed package of " + productId + " is missing.");
            }
            File.Copy(xapPackage, device.AppFolder(productId, "package.xap"), true);
            if (iconPath != null) {
                File.Copy(iconPath, device.AppFolder(productId, "icon" + Path.GetExtension(iconPath)), true);
            }
            info.SetAttributeValue("genre", applicationGenre);
            Save(info, "Installed");
        }

        public void Uninstall()
        {
            Load();
            Directory.Delete(device.AppFolder(productId), true);
        }

        /// <summary>
        /// Launch here only records the Running state and starts nothing, unlike the real call,
        /// which starts the app on the device.
        /// </summary>
        public void Launch() => Save(Load(), "Running");

        private XElement Load()
        {
            if (!device.IsApplicationInstalled(productId)) {
                throw new SmartDeviceException("The application " + productId + " is not installed on " + device.Name + ".");
            }
            return XElement.Load(device.AppFolder(productId, "application.xml"));
        }

        private void Save(XElement info, string state)
        {
            info.SetAttributeValue("state", state);
            info.Save(device.AppFolder(productId, "application.xml"));
        }
    }
}
