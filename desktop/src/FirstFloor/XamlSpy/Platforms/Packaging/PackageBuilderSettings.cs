using FirstFloor.XamlSpy.Configuration;

namespace FirstFloor.XamlSpy.Platforms.Packaging
{
    /// <summary>How PackageBuilder writes a package.</summary>
    public class PackageBuilderSettings
    {
        public Platform Platform { get; private set; }

        /// <summary>
        /// Rebuild the entry-point package even when no external part was merged into it; without
        /// it such a package is handed back as it came.
        /// </summary>
        public bool RewriteEntryPoint { get; private set; }

        /// <summary>The caller's hint, or the browser setting that always rewrites entry points.</summary>
        public static PackageBuilderSettings Create(Config config, Platform platform, bool mediaTypeHint)
        {
            return new PackageBuilderSettings {
                Platform = platform,
                RewriteEntryPoint = mediaTypeHint || config.Browser.RewriteEntrypoint
            };
        }
    }
}
