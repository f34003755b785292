namespace FirstFloor.XamlSpy.Properties {
    using System.Globalization;
    using System.Resources;

    /// <summary>The strings of Resources.resx.</summary>
    internal static class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get { return resourceMan ?? (resourceMan = new ResourceManager("FirstFloor.XamlSpy.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ProductionMessage {
            get { return ResourceManager.GetString("ProductionMessage", resourceCulture); }
        }
    }
}
