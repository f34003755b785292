using System;
using System.IO;
using FirstFloor.XamlSpy.Platforms.Packaging;
using Xunit;

public class WMAppManifestTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("manifest").FullName;

    public void Dispose() => Directory.Delete(dir, true);

    [Theory]
    [InlineData("http://schemas.microsoft.com/windowsphone/2009/deployment")]
    [InlineData("http://schemas.microsoft.com/windowsphone/2012/deployment")]
    public void AppIsReadWhateverTheNamespace(string ns)
    {
        var package = Package.Create(DeviceToolTests.Xap(dir, "app.xap", DeviceToolTests.Manifest(ns, "apps.games", " ApplicationIcon.png ")));
        var manifest = WMAppManifest.ReadFrom(package, true);
        Assert.Equal(new Guid("0b1f2e3d-4c5b-6a79-8877-665544332211"), manifest.ProductId);
        Assert.Equal("apps.games", manifest.Genre);
        Assert.Equal("ApplicationIcon.png", manifest.IconPath);
    }

    [Fact]
    public void AMissingOrEmptyIconIsNull()
    {
        var ns = "http://schemas.microsoft.com/windowsphone/2012/deployment";
        Assert.Null(WMAppManifest.ReadFrom(Package.Create(DeviceToolTests.Xap(dir, "none.xap", DeviceToolTests.Manifest(ns, "apps.normal", null))), true).IconPath);
        Assert.Null(WMAppManifest.ReadFrom(Package.Create(DeviceToolTests.Xap(dir, "empty.xap", DeviceToolTests.Manifest(ns, "apps.normal", ""))), true).IconPath);
    }

    [Fact]
    public void AMissingManifestThrowsOnlyWhenAsked()
    {
        var package = Package.Create(DeviceToolTests.Xap(dir, "bare.xap", null, ("AppManifest.xaml", "<Deployment />")));
        Assert.Null(WMAppManifest.ReadFrom(package, false));
        Assert.Throws<InvalidDataException>(() => WMAppManifest.ReadFrom(package, true));
    }

    [Fact]
    public void EntriesAreExtractedByPathWhateverTheSeparatorAndCase()
    {
        var package = Package.Create(DeviceToolTests.Xap(dir, "app.xap", null, ("Assets/Tiles/Icon.PNG", "pixels")));
        var file = package.ExtractEntryToTempStorage(@"assets\tiles\icon.png");
        Assert.Equal(".png", Path.GetExtension(file));
        Assert.Equal("pixels", File.ReadAllText(file));
        File.Delete(file);
        Assert.Throws<FileNotFoundException>(() => package.ExtractEntryToTempStorage("Missing.png"));
    }
}
