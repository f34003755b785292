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
        var dev = FindDevice(deviceId);
        try {
            dev.Connect();
            if (dev.IsApplicationInstalled(manifest.ProductId)) {
                var app = dev.GetApplication(manifest.ProductId);
                try {
                    app.TerminateRunningInstances();
                    app.UpdateApplication(manifest.Genre, null, packagePath);
                }
                catch (SmartDeviceException) {
                    app.Uninstall();
                    dev.InstallApplication(manifest.ProductId, manifest.ProductId, manifest.Genre, icon, packagePath);
                    app = dev.GetApplication(manifest.ProductId);
                }
                app.Launch();
            }
            else {
                var app = dev.InstallApplication(manifest.ProductId, manifest.ProductId, manifest.Genre, icon, packagePath);
                app.Launch();
            }
        }
        finally {
            // Runs whether install, update or launch succeeded or threw.
            dev.Disconnect();
        }
    }

    static Device FindDevice(string deviceId)
    {
        // Platforms are searched in order, and the first one that returns a device for the id
        // wins.
        var dsm = new DatastoreManager(1033);
        foreach (var pl in dsm.GetPlatforms()) {
            var dev = pl.GetDevice(new ObjectId(deviceId));
            if (dev != null) {
                return dev;
            }
        }
        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringResolver.GetString(1388791248), deviceId));
    }

    static void ListDevices()
    {
        var dsm = new DatastoreManager(1033);
        // Disposing the writer flushes the XML to standard output; each platform element holds a
        // nested list element of devices.
        using (var wr = XmlWriter.Create(Console.Out)) {
            wr.WriteStartElement(StringResolver.GetString(1388791220));
            foreach (var pl in dsm.GetPlatforms()) {
                wr.WriteStartElement(StringResolver.GetString(1388791204));
                wr.WriteAttributeString(StringResolver.GetString(1388791191), pl.Id.ToString());
                wr.WriteAttributeString(StringResolver.GetString(1388791196), pl.Name);
                wr.WriteStartElement(StringResolver.GetString(1388791171));
                foreach (var dev in pl.GetDevices()) {
                    wr.WriteStartElement(StringResolver.GetString(1388791157));
                    wr.WriteAttributeString(StringResolver.GetString(1388791191), dev.Id.ToString());
                    wr.WriteAttributeString(StringResolver.GetString(1388791196), dev.Name);
                    wr.WriteAttributeString(StringResolver.GetString(1388791142), dev.IsEmulator().ToString());
                    wr.WriteEndElement();
                }
                // The first call closes the device list, the second the platform element.
                wr.WriteEndElement();
                wr.WriteEndElement();
            }
            wr.WriteEndElement();
        }
    }
}
