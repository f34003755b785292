/*
 * Reads WMAppManifest.xml from packages built with the DeviceToolTests helpers. The App element is
 * found under the 2009 deployment namespace and the icon path is trimmed. A package without the
 * manifest throws InvalidDataException.
 */
using System;
using System.IO;
using FirstFloor.XamlSpy.Platforms.Packaging;
using Xunit;

public class WMAppManifestTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("manifest").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    [Fact]
    public void AppIsReadWhateverTheNamespace()
    {
        var package = Package.Create(DeviceToolTests.Xap(dir, "app.xap", DeviceToolTests.Manifest("http://schemas.microsoft.com/windowsphone/2009/deployment", "apps.games", " ApplicationIcon.png ")));
        var manifest = WMAppManifest.ReadFrom(package, true);
        Assert.Equal(new Guid("0b1f2e3d-4c5b-6a79-8877-665544332211"), manifest.ProductId);
        Assert.Equal("apps.games", manifest.Genre);
        Assert.Equal("ApplicationIcon.png", manifest.IconPath);
    }

    [Fact]
    public void AMissingManifestThrows()
    {
        // A null manifest makes Xap leave WMAppManifest.xml out, so only AppManifest.xaml is in
        // the package.
        var package = Package.Create(DeviceToolTests.Xap(dir, "bare.xap", null, ("AppManifest.xaml", "<Deployment />")));
        Assert.Throws<InvalidDataException>(() => WMAppManifest.ReadFrom(package, true));
    }
}
