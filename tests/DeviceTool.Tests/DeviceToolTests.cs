/*
 * Runs the assembly holding Package as a separate dotnet process and checks its command-line
 * behaviour through standard output, standard error and the exit code. Two environment variables
 * point the process at a data store file beside the tests and at a per-test temp folder for
 * devices, which Dispose deletes. Manifest and Xap build minimal packages with a WMAppManifest.xml
 * for a fixed product id. Installed reads the application.xml that a deploy writes under the
 * device and product folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FirstFloor.XamlSpy.Platforms.Packaging;
using Xunit;

public class DeviceToolTests : IDisposable
{
    /// <summary>
    /// Command verbs passed as the first argument, used as they stand.
    /// </summary>
    const string List = "_1388791282", Deploy = "_1388791264";
    /// <summary>
    /// A device id from the data store; the list test finds it as the second device of the second
    /// platform.
    /// </summary>
    const string Device = "30319000-0000-4000-8000-000000000002";
    static readonly Guid Product = new Guid("0b1f2e3d-4c5b-6a79-8877-665544332211");
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own device folder and installs
    /// never carry over.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("devicetool").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// ProductID is written in braces, and IconPath is left out when icon is null. App sets an
    /// empty xmlns so it sits outside the Deployment namespace.
    /// </summary>
    internal static string Manifest(string ns, string genre, string icon) =>
        "<Deployment xmlns=\"" + ns + "\"><App xmlns=\"\" ProductID=\"{" + Product + "}\" Genre=\"" + genre + "\">" +
        (icon == null ? "" : "<IconPath IsRelative=\"true\">" + icon + "</IconPath>") + "</App></Deployment>";

    internal static string Xap(string folder, string name, string manifest, params (string Name, string Text)[] entries)
    {
        var path = Path.Combine(folder, name);
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create)) {
            // The manifest goes first, and any entry whose text is null is skipped, so a null
            // manifest builds a package without WMAppManifest.xml.
            foreach (var (entryName, text) in entries.Prepend(("WMAppManifest.xml", manifest)).Where(e => e.Item2 != null)) {
                using (var writer = new StreamWriter(zip.CreateEntry(entryName).Open())) {
                    writer.Write(text);
                }
            }
        }
        return path;
    }

    (string Out, string Error, int Code) Run(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(typeof(Package).Assembly.Location);
        foreach (var arg in args) {
            start.ArgumentList.Add(arg);
        }
        start.Environment["SMARTDEVICE_DATASTORE"] = Path.Combine(AppContext.BaseDirectory, "datastore.xml");
        start.Environment["SMARTDEVICE_DEVICES"] = dir;
        using (var process = Process.Start(start)) {
            // Standard output is read asynchronously while standard error is read to the end, so
            // neither pipe fills up and blocks the child while the other is drained.
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            return (output.Result, error, process.ExitCode);
        }
    }

    XElement Installed => XElement.Load(Path.Combine(dir, Device, Product.ToString(), "application.xml"));

    [Fact]
    public void ListPrintsEveryPlatformWithItsDevices()
    {
        var (output, _, code) = Run(List);
        Assert.Equal(0, code);
        var platforms = XDocument.Parse(output).Root.Elements("_1388791204").ToList();
        Assert.Equal(new[] { "Windows Phone 7.1", "Windows Phone 8.0" }, platforms.Select(p => (string)p.Attribute("_1388791196")));
        var devices = platforms[1].Element("_1388791171").Elements("_1388791157").ToList();
        Assert.Equal(3, devices.Count);
        Assert.Equal(Device, (string)devices[1].Attribute("_1388791191"));
        Assert.Equal(new[] { "False", "True", "True" }, devices.Select(d => (string)d.Attribute("_1388791142")));
    }

    [Fact]
    public void OtherCommandLinesDoNothing()
    {
        // An extra argument after the list verb, or a deploy without a package path, prints
        // nothing and exits with 0.
        Assert.Equal(("", "", 0), Run(List, "extra"));
        Assert.Equal(("", "", 0), Run(Deploy, Device));
    }

    [Fact]
    public void DeployInstallsLaunchesThenUpdates()
    {
        var first = Xap(dir, "first.xap", Manifest("http://schemas.microsoft.com/windowsphone/2012/deployment", "apps.normal", @"Assets\Icon.png"), ("Assets/Icon.png", "icon"));
        // A first deploy installs the app and leaves it Running. The backslash icon path resolves
        // to the Assets/Icon.png entry, which is copied out as icon.png.
        Assert.Equal(("", "", 0), Run(Deploy, Device, first));
        Assert.Equal("Running", (string)Installed.Attribute("state"));
        Assert.Equal("icon", File.ReadAllText(Path.Combine(dir, Device, Product.ToString(), "icon.png")));

        // Same product id with a new genre and no icon, so this deploy updates the existing
        // install.
        var second = Xap(dir, "second.xap", Manifest("http://schemas.microsoft.com/windowsphone/2012/deployment", "apps.games", null));
        Assert.Equal(("", "", 0), Run(Deploy, Device, second));
        Assert.Equal("apps.games", (string)Installed.Attribute("genre"));
        Assert.Equal("Running", (string)Installed.Attribute("state"));
        Assert.Equal(File.ReadAllBytes(second), File.ReadAllBytes(Path.Combine(dir, Device, Product.ToString(), "package.xap")));
    }

    [Fact]
    public void DeployReinstallsWhenTheUpdateFails()
    {
        var xap = Xap(dir, "app.xap", Manifest("http://schemas.microsoft.com/windowsphone/2012/deployment", "apps.normal", null));
        Assert.Equal(0, Run(Deploy, Device, xap).Code);
        // With the stored package gone, the next deploy's update cannot succeed, so it has to
        // install again.
        File.Delete(Path.Combine(dir, Device, Product.ToString(), "package.xap"));

        Assert.Equal(("", "", 0), Run(Deploy, Device, xap));
        Assert.True(File.Exists(Path.Combine(dir, Device, Product.ToString(), "package.xap")));
        Assert.Equal("Running", (string)Installed.Attribute("state"));
    }

    [Fact]
    public void DeployFailuresEndWithTheMessageAndMinusOne()
    {
        var xap = Xap(dir, "app.xap", Manifest("http://schemas.microsoft.com/windowsphone/2012/deployment", "apps.normal", null));
        // An unknown device gives the message on standard error and exit code 255, the low byte of
        // -1.
        Assert.Equal(("", "_1388791248", 255), Run(Deploy, "unknown-device", xap));

        var notAPackage = Path.Combine(dir, "readme.xap");
        File.WriteAllText(notAPackage, "not a zip");
        var (output, error, code) = Run(Deploy, Device, notAPackage);
        Assert.Equal(("", 255), (output, code));
        Assert.NotEmpty(error);
        // A package that is not a zip fails before anything is written, so the device folder is
        // never created.
        Assert.False(Directory.Exists(Path.Combine(dir, Device)));
    }
}
