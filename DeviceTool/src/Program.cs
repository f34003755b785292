/*
 * Turns a command line into one of two actions: printing every platform and its devices as XML on
 * standard output, or deploying a package to one device and launching it. Deployment reads the
 * package manifest for the product id, genre and icon, finds the device, and then installs or
 * updates it while connected. Any exception becomes a message on standard error and exit code -1.
 */
using System;
using System.Globalization;
using Microsoft.SmartDevice.Connectivity;
using System.Xml;
using System.IO;
using FirstFloor.XamlSpy.Platforms.Packaging;

internal sealed class DeviceTool
{
    static void Main(string[] args)
    {
        try {
            // One argument equal to the first keyword lists devices, and three arguments that
            // start with the second keyword deploy, taking the device id and then the package
            // path; any other command line does nothing and exits with 0.
            if (args.Length == 1 && args[0] == StringResolver.GetString(1388791282)) {
                ListDevices();
            }
            else if (args.Length == 3 && args[0] == StringResolver.GetString(1388791264)) {
                Deploy(args[1], args[2]);
            }
        }
        catch (Exception ex) {
            // Only the message is written, with no newline or stack trace.
            Console.Error.Write(ex.Message);
            Environment.ExitCode = -1;
        }
    }

    static void Deploy(string deviceId, string packagePath)
    {
        var package = Package.Create(packagePath);
        var manifest = WMAppManifest.ReadFrom(package, true);
        string icon = null;
        // The icon is optional; without one, null is passed as the icon path when installing.
        if (manifest.IconPath != null) {
            icon = package.ExtractEntryToTempStorage(manifest.IconPath);
        }

        // FindDevice runs before the try block, so an unknown id throws without reaching
        // Disconnect.
        var device = FindDevice(deviceId);
        try {
            device.Connect();
            if (device.IsApplicationInstalled(manifest.ProductId)) {
                var app = device.GetApplication(manifest.ProductId);
                try {
                    app.TerminateRunningInstances();
                    app.UpdateApplication(manifest.Genre, null, packagePath);
                }
                catch (SmartDeviceException) {
                    app.Uninstall();
                    device.InstallApplication(manifest.ProductId, manifest.ProductId, manifest.Genre, icon, packagePath);
                    app = device.GetApplication(manifest.ProductId);
                }
                app.Launch();
            }
            else {
                var app = device.InstallApplication(manifest.ProductId, manifest.ProductId, manifest.Genre, icon, packagePath);
                app.Launch();
            }
        }
        finally {
            // Runs whether install, update or launch succeeded or threw.
            device.Disconnect();
        }
    }

    static Device FindDevice(string deviceId)
    {
        // Platforms are searched in order, and the first one that returns a device for the id
        // wins.
        var datastore = new DatastoreManager(1033);
        foreach (var platform in datastore.GetPlatforms()) {
            var device = platform.GetDevice(new ObjectId(deviceId));
            if (device != null) {
                return device;
            }
        }
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringResolver.GetString(1388791248), deviceId));
    }

    static void ListDevices()
    {
        var datastore = new DatastoreManager(1033);
        // Disposing the writer flushes the XML to standard output; each platform element holds a
        // nested list element of devices.
        using (var writer = XmlWriter.Create(Console.Out)) {
            writer.WriteStartElement(StringResolver.GetString(1388791220));
            foreach (var platform in datastore.GetPlatforms()) {
                writer.WriteStartElement(StringResolver.GetString(1388791204));
                writer.WriteAttributeString(StringResolver.GetString(1388791191), platform.Id.ToString());
                writer.WriteAttributeString(StringResolver.GetString(1388791196), platform.Name);
                writer.WriteStartElement(StringResolver.GetString(1388791171));
                foreach (var device in platform.GetDevices()) {
                    writer.WriteStartElement(StringResolver.GetString(1388791157));
                    writer.WriteAttributeString(StringResolver.GetString(1388791191), device.Id.ToString());
                    writer.WriteAttributeString(StringResolver.GetString(1388791196), device.Name);
                    writer.WriteAttributeString(StringResolver.GetString(1388791142), device.IsEmulator().ToString());
                    writer.WriteEndElement();
                }
                // The first call closes the device list, the second the platform element.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
