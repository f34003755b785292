using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal sealed class LocalizedStrings {
    private static ResourceManager resourceManager;
    private static CultureInfo culture;

    internal LocalizedStrings() {
    }

    internal static ResourceManager GetResourceManager() {
        if (ReferenceEquals(resourceManager, null)) {
            ResourceManager manager = new ResourceManager(ResourceStringReader.DecodeString(1753706615), typeof(LocalizedStrings).Assembly);
            resourceManager = manager;
        }
        return resourceManager;
    }

    internal static CultureInfo GetCulture() {
        return culture;
    }

    internal static void SetCulture(CultureInfo value) {
        culture = value;
    }
}
