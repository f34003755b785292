/*
 * Entry point: refuses to start, showing a warning, once the licence has expired; otherwise it
 * loads the NLog configuration and runs the WPF application.
 */
using App.Pages;
using FirstFloor.XamlSpy.Configuration;
using System;
using System.Windows;
using Properties = FirstFloor.XamlSpy.Properties;
using Resources = FirstFloor.XamlSpy.Resources;

/// <summary>Contains the program entry point.</summary>
internal static class Program
{
    /// <summary>The WPF startup method.</summary>
    /// <param name="args">The startup method arguments.</param>
    [STAThread]
    public static void Main(string[] args)
    {
        // The check runs before logging is configured or any WPF application exists, so an expired
        // licence exits right after the message box.
        if (LicenseInfo.Current().IsExpiredNow())
        {
            MessageBox.Show(Properties.Resources.ProductionMessage, Resources.ResourceStrings.Global_Warning_Title, MessageBoxButton.OK, MessageBoxImage.Stop);
            return;
        }

        // Logging is configured before the application starts, so loggers used during startup
        // follow this configuration.
        NLog.LogManager.Configuration = (NLog.Config.LoggingConfiguration)NLogConfig.LoadNlogConfiguration("FirstFloor.XamlSpy.Browser.dll");

        AppAssemblyMarker app = new AppAssemblyMarker();
        // InitializeComponent must run before Run so the application's XAML is loaded.
        app.InitializeComponent();
        app.Run();
    }
}
