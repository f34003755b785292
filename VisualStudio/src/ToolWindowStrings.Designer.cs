using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class ToolWindowStrings
{
    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;

    internal ToolWindowStrings()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (object.ReferenceEquals(ToolWindowStrings.resourceManager, null))
        {
            ToolWindowStrings.resourceManager = new ResourceManager(StringDecoder.GetString(1355812057), typeof(ToolWindowStrings).Assembly);
        }
        return ToolWindowStrings.resourceManager;
    }

    internal static CultureInfo GetResourceCulture() => ToolWindowStrings.resourceCulture;

    internal static void SetResourceCulture(CultureInfo value)
    {
        ToolWindowStrings.resourceCulture = value;
    }

    internal static string CanNotCreateWindow() => ToolWindowStrings.GetResourceManager().GetString(StringDecoder.GetString(1355812044), ToolWindowStrings.resourceCulture);

    internal static string GetSaveFailedMessage() => ToolWindowStrings.GetResourceManager().GetString(StringDecoder.GetString(1355812005), ToolWindowStrings.resourceCulture);

    internal static string ExplorerWindowCaption() => ToolWindowStrings.GetResourceManager().GetString(StringDecoder.GetString(1355811996), ToolWindowStrings.resourceCulture);

    internal static string GetPropertiesCaption() => ToolWindowStrings.GetResourceManager().GetString(StringDecoder.GetString(1355811964), ToolWindowStrings.resourceCulture);
}
