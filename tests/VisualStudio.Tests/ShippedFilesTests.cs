using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

public class ShippedFilesTests
{
    private static string ExtensionOutput([CallerFilePath] string path = null)
    {
        // The extension built in this test's configuration: bin/<configuration>/net48.
        var configuration = Directory.GetParent(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Name;
        return Path.Combine(Path.GetDirectoryName(path), "../../006_VisualStudio/bin", configuration, "net48");
    }

    [Fact]
    public void TheDeviceToolAndBothClientsLieInTheExtensionsOutput()
    {
        foreach (var name in new[] { "DeviceTool.dll", "DeviceTool.runtimeconfig.json", "Microsoft.SmartDevice.Connectivity.dll", "XamlSpy.WinRT.dll", "XamlSpy.Phone.dll" })
        {
            Assert.True(File.Exists(Path.Combine(ExtensionOutput(), name)), name + " is not in " + ExtensionOutput());
        }
    }
}
