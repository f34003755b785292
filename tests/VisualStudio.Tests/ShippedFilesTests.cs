/*
 * Checks the extension's build output for the files it ships and the icons it embeds. A helper
 * finds the output folder from this test's own source path and the test build's configuration. One
 * test asserts that the listed assemblies and the runtime configuration file are there. The other
 * loads the extension assembly and looks up PNG entries in its resource set.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using Xunit;

public class ShippedFilesTests
{
    /// <summary>
    /// CallerFilePath supplies this source file's path at compile time. The configuration is the
    /// name of the folder above the test's base directory, which is why the trailing separator is
    /// trimmed first. For example, an output of .../bin/Debug/net48/ gives "Debug".
    /// </summary>
    private static string ExtensionOutput([CallerFilePath] string path = null)
    {
        // The extension built in this test's configuration: bin/<configuration>/net48.
        var configuration = Directory.GetParent(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Name;
        return Path.Combine(Path.GetDirectoryName(path), "../../VisualStudio/bin", configuration, "net48");
    }

    [Fact]
    public void TheDeviceToolAndBothClientsLieInTheExtensionsOutput()
    {
        foreach (var name in new[] { "DeviceTool.dll", "DeviceTool.runtimeconfig.json", "Microsoft.SmartDevice.Connectivity.dll", "XamlSpy.WinRT.dll", "XamlSpy.Phone.dll" })
        {
            Assert.True(File.Exists(Path.Combine(ExtensionOutput(), name)), name + " is not in " + ExtensionOutput());
        }
    }

    [Fact]
    public void TheIconSetThatIconProviderOpensHoldsTheIconsTheNodesLookUp()
    {
        var assembly = Assembly.LoadFile(Path.GetFullPath(Path.Combine(ExtensionOutput(), "FirstFloor.XamlSpy.VisualStudio.dll")));
        // The set is read with createIfNotExists and tryParents both true, so lookups fall back to
        // the neutral resources. The set's name is the assembly name followed by a string from
        // StringDecoder.
        var icons = new ResourceManager(assembly.GetName().Name + StringDecoder.GetString(1355813372), assembly).GetResourceSet(CultureInfo.CurrentCulture, true, true);
        foreach (var name in new[] { "App", "Element", "File", "FileSystem", "Folder", "Solution/SolutionFolderSmall", "Solution/SolutionFolderOpenSmall" })
        {
            Assert.IsAssignableFrom<Stream>(icons.GetObject("/Images/" + name + ".png"));
        }
        Assert.IsAssignableFrom<Stream>(icons.GetObject("/Presentation/Solution/Images/Solution.png"));
    }
}
