/*
 * Builds the MEF container from three assemblies and registers the loaded Config and the container
 * itself as exported values. It then puts the content loader and link navigator into application
 * resources and applies the accent colour, font size and theme from the config.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;
using App.Pages;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;

internal static class AppBootstrapper
{
    public static CompositionContainer BuildCompositionContainer(Application application)
    {
        AssemblyCatalog appCatalog = new AssemblyCatalog(typeof(AppAssemblyMarker).Assembly);
        AssemblyCatalog xmlnsCatalog = new AssemblyCatalog(typeof(Xmlns).Assembly);
        AssemblyCatalog nodeCatalog = new AssemblyCatalog(typeof(Node).Assembly);
        // Each marker type serves only to locate its assembly, and the aggregate catalog lets
        // parts in any of the three import from one another.
        CompositionContainer container = new CompositionContainer(new AggregateCatalog(new ComposablePartCatalog[]
        {
            appCatalog,
            xmlnsCatalog,
            nodeCatalog
        }));
        Config config = Config.Load();
        CompositionBatch compositionBatch = new CompositionBatch();
        compositionBatch.AddExportedValue<Config>(config);
        // Exporting the container itself lets parts that import CompositionContainer resolve
        // further exports later.
        compositionBatch.AddExportedValue<CompositionContainer>(container);
        container.Compose(compositionBatch);
        // Compose must run before this, so that a loader or navigator importing Config or the
        // container can be satisfied.
        ComposableContentLoader contentLoader = container.GetExport<ComposableContentLoader>().Value;
        // ResourceDictionary.Add throws if the key already exists, so calling this twice on one
        // application fails here.
        application.Resources.Add("ContentLoader", contentLoader);
        ComposableLinkNavigator linkNavigator = container.GetExport<ComposableLinkNavigator>().Value;
        application.Resources.Add("LinkNavigator", linkNavigator);
        AppearanceManager.Current.AccentColor = config.Mui.AccentColor;
        // For example, UseSmallFont set to false gives FontSize.Large.
        AppearanceManager.Current.FontSize = (config.Mui.UseSmallFont ? FontSize.Small : FontSize.Large);
        // The settings page stores "dark" or "light"; anything but "light" gives the dark theme.
        AppearanceManager.Current.ThemeSource = (string.Equals(config.Mui.Theme, "light", System.StringComparison.OrdinalIgnoreCase) ? AppearanceManager.LightThemeSource : AppearanceManager.DarkThemeSource);
        return container;
    }
}
