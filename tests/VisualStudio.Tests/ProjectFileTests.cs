/*
 * Checks the Visual Studio option and project-file helpers on XML parsed in memory.
 * ValidateBuildConfiguration normalises the semicolon-separated configuration list. Toggle adds or
 * removes one conditional client reference per configuration and returns whether the project is
 * now connected. GetClientAssemblyName picks the client assembly from the project's properties and
 * returns null for an SDK library project.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using FirstFloor.XamlSpy.VisualStudio.Presentation;
using FirstFloor.XamlSpy.VisualStudio.Shell.Options;
using Xunit;

public class ProjectFileTests
{
    private const string StoreProject = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Project ToolsVersion=""12.0"" xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup>
    <OutputType>AppContainerExe</OutputType>
    <TargetPlatformIdentifier>Windows</TargetPlatformIdentifier>
  </PropertyGroup>
  <ItemGroup>
    <Compile Include=""App.xaml.cs"" />
  </ItemGroup>
</Project>";

    private const string PhoneProject = @"<Project xmlns=""http://schemas.microsoft.com/developer/msbuild/2003"">
  <PropertyGroup><TargetFrameworkIdentifier>WindowsPhone</TargetFrameworkIdentifier></PropertyGroup>
</Project>";

    [Fact]
    public void TheBuildConfigurationListIsTrimmedAndFallsBackToDebug()
    {
        // Blanks around names and empty items are dropped, so " Debug ;;Release" becomes
        // "Debug;Release", and a list with no names falls back to Debug.
        Assert.Equal("Debug;Release", GeneralOptionsPage.ValidateBuildConfiguration(" Debug ;;Release"));
        Assert.Equal("Debug", GeneralOptionsPage.ValidateBuildConfiguration("  "));
        // A name with angle brackets is rejected with an ArgumentException whose message quotes
        // it.
        var error = Assert.Throws<ArgumentException>(() => GeneralOptionsPage.ValidateBuildConfiguration("Debug;Test<1>"));
        Assert.Contains("Test<1>", error.Message);
    }

    [Fact]
    public void EnablingAddsTheClientPerBuildConfigurationAndDisablingRemovesIt()
    {
        var project = XDocument.Parse(StoreProject);
        Assert.False(XamlSpyProjectFile.IsConnected(project));

        // With the folder /ext, each configuration gets its own ItemGroup conditioned on
        // $(Configuration). It holds a XamlSpy.WinRT reference whose HintPath joins the folder and
        // the dll name.
        Assert.True(XamlSpyProjectFile.Toggle(project, "Debug;Release", "/ext"));
        XNamespace ns = "http://schemas.microsoft.com/developer/msbuild/2003";
        var groups = project.Root.Elements(ns + "ItemGroup").Where(g => g.Attribute("Condition") != null).ToList();
        Assert.Equal(new[] { " '$(Configuration)' == 'Debug' ", " '$(Configuration)' == 'Release' " }, groups.Select(g => (string)g.Attribute("Condition")));
        Assert.All(groups, g => Assert.Equal("XamlSpy.WinRT", (string)g.Element(ns + "Reference").Attribute("Include")));
        Assert.Equal(System.IO.Path.Combine("/ext", "XamlSpy.WinRT.dll"), groups[0].Element(ns + "Reference").Element(ns + "HintPath").Value);
        // IsConnected is checked on a reparsed copy, so the result also holds for the project's
        // serialised text.
        Assert.True(XamlSpyProjectFile.IsConnected(XDocument.Parse(project.ToString())));

        Assert.False(XamlSpyProjectFile.Toggle(project, "Debug;Release", "/ext"));
        Assert.False(XamlSpyProjectFile.IsConnected(project));
        // Disabling restores the document's text exactly as it was first parsed.
        Assert.Equal(XDocument.Parse(StoreProject).ToString(), project.ToString());
    }

    [Fact]
    public void OnlyStoreAndPhoneProjectsCanBeEnabled()
    {
        // The phone project carries only TargetFrameworkIdentifier WindowsPhone and maps to the
        // XamlSpy.Phone client.
        Assert.Equal("XamlSpy.Phone", XamlSpyProjectFile.GetClientAssemblyName(XDocument.Parse(PhoneProject)));
        var library = XDocument.Parse(@"<Project Sdk=""Microsoft.NET.Sdk""><PropertyGroup><TargetFramework>net48</TargetFramework></PropertyGroup></Project>");
        Assert.Null(XamlSpyProjectFile.GetClientAssemblyName(library));
        // Enable throws NotSupportedException for a project with no client. It throws
        // ArgumentException when the configuration list holds no names, even for a supported
        // project.
        Assert.Throws<NotSupportedException>(() => XamlSpyProjectFile.Enable(library, "Debug", "/ext"));
        Assert.Throws<ArgumentException>(() => XamlSpyProjectFile.Enable(XDocument.Parse(PhoneProject), " ; ", "/ext"));
    }
}
