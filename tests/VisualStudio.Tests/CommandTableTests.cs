/*
 * Cross-checks the Visual Studio part's sources against its command table, found relative to this
 * test file's own path. It maps the command set's symbol names to numeric ids and records the kind
 * of each Button and Menu in that set. These are compared with every id the C# sources pass after
 * a CommandIdentifiers member. It then checks that the table's package guid appears in the package
 * class and the pkgdef file, and that the bitmap strip the table references exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using FirstFloor.XamlSpy.VisualStudio;
using Xunit;

public class CommandTableTests
{
    private static readonly XNamespace Vsct = "http://schemas.microsoft.com/VisualStudio/2005-10-18/CommandTable";

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so the folder resolves from
    /// where the test source sits, not from the output directory.
    /// </summary>
    private static string PartFolder([CallerFilePath] string path = null)
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "../../VisualStudio"));
    }

    private static int ParseId(string text)
    {
        // Hex is read with a 0x or 0X prefix, anything else as decimal: "0x201" gives 513 and "42"
        // gives 42.
        return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt32(text.Substring(2), 16) : int.Parse(text);
    }

    [Fact]
    public void EveryCommandIdInTheCodeIsAButtonOrToolbarOfTheCommandSetInTheTable()
    {
        var table = XDocument.Load(Path.Combine(PartFolder(), "Menus.vsct"));
        var commandSet = table.Descendants(Vsct + "GuidSymbol").Single(g => new Guid((string)g.Attribute("value")) == CommandIdentifiers.guidXamlSpyPowerToolsCmdSet);
        var setName = (string)commandSet.Attribute("name");
        var symbols = commandSet.Elements(Vsct + "IDSymbol").ToDictionary(s => (string)s.Attribute("name"), s => ParseId((string)s.Attribute("value")));
        // Symbol values must be distinct, or two names would share one command id.
        Assert.Equal(symbols.Count, symbols.Values.Distinct().Count());

        // What the table defines in the command set: id -> element kind (Button, Menu type).
        var defined = table.Descendants().Where(e => (e.Name == Vsct + "Button" || e.Name == Vsct + "Menu") && (string)e.Attribute("guid") == setName)
            .ToDictionary(e => symbols[(string)e.Attribute("id")], e => e.Name.LocalName + ":" + (string)e.Attribute("type"));

        // Every id the code asks for under the command set: commands, shell commands, toolbars.
        var uses = new Regex(@"CommandIdentifiers\.(\w+),\s*(0x[0-9A-Fa-f]+|\d+)");
        // The pattern only catches a CommandIdentifiers member followed by a comma and a literal
        // number, so ids written any other way are not collected.
        var used = Directory.GetFiles(Path.Combine(PartFolder(), "src"), "*.cs", SearchOption.AllDirectories)
            .SelectMany(f => uses.Matches(File.ReadAllText(f)).Cast<Match>())
            .Select(m => ParseId(m.Groups[2].Value)).Distinct().ToList();
        foreach (var id in used)
        {
            Assert.True(defined.ContainsKey(id), "id 0x" + id.ToString("X") + " is not in Menus.vsct");
        }
        Assert.Equal("Menu:ToolWindowToolbar", defined[0x201]);
        Assert.Equal("Menu:ToolWindowToolbar", defined[0x600]);
        Assert.Equal("Menu:Context", defined[0x601]);
        // Equal counts, together with the loop above, mean the table defines no button or menu
        // that the code never uses.
        Assert.Equal(defined.Count, used.Count);

        // The table, the package class and the pkgdef name the same package.
        var package = table.Descendants(Vsct + "GuidSymbol").Single(g => (string)g.Attribute("name") == (string)table.Root.Element(Vsct + "Commands").Attribute("package"));
        var packageGuid = new Guid((string)package.Attribute("value"));
        var packageSource = File.ReadAllText(Path.Combine(PartFolder(), "src/FirstFloor/XamlSpy/VisualStudio/XamlSpyPowerToolsPackage.cs"));
        // The same guid appears in D form in the class attribute and in B form, with braces, as
        // the registry key in the pkgdef.
        Assert.Contains("[Guid(\"" + packageGuid.ToString("D") + "\")]", packageSource);
        Assert.Contains("[$RootKey$\\Packages\\" + packageGuid.ToString("B") + "]", File.ReadAllText(Path.Combine(PartFolder(), "FirstFloor.XamlSpy.VisualStudio.pkgdef")));

        // The bitmap strip the buttons draw from ships beside the table.
        var bitmap = (string)table.Descendants(Vsct + "Bitmap").Single().Attribute("href");
        // The href uses backslashes; they become forward slashes so the path also resolves off
        // Windows.
        Assert.True(File.Exists(Path.Combine(PartFolder(), bitmap.Replace('\\', '/'))));
    }
}
