namespace FirstFloor.XamlSpy.Resources {
    using System.Globalization;
    using System.Resources;

    /// <summary>The strings of ResourceStrings.resx.</summary>
    internal static class ResourceStrings {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FirstFloor.XamlSpy.Resources.ResourceStrings", typeof(ResourceStrings).Assembly)); }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Authentication_Title {
            get { return ResourceManager.GetString("Authentication_Title", resourceCulture); }
        }

        internal static string BrowserWindow_StatusText_Done {
            get { return ResourceManager.GetString("BrowserWindow_StatusText_Done", resourceCulture); }
        }

        internal static string Global_Warning_Title {
            get { return ResourceManager.GetString("Global_Warning_Title", resourceCulture); }
        }
    }
}
