/*
 * WPF application that builds the MEF container at startup, optionally navigates to a url given as
 * the first argument, and shows the browser window.
 */
using System.ComponentModel.Composition.Hosting;
using System.Windows;

namespace App.Pages
{
    /// <summary>Represents the WPF main program.</summary>
    public partial class AppAssemblyMarker : Application
    {
        /// <summary>Initializes a new instance of the application.</summary>
        public AppAssemblyMarker()
        {
            // The process keeps running after its windows close until Shutdown is called
            // explicitly.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        /// <summary>Called when the application startup.</summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            CompositionContainer container = AppBootstrapper.BuildCompositionContainer(this);
            if (e.Args.Length > 0)
            {
                // Called before the window is shown, so the native browser window usually does not
                // exist yet and the url is queued for the polling timer.
                container.GetExport<BrowserViewModel>().Value.Navigate(e.Args[0]);
            }
            MainWindow window = container.GetExport<MainWindow>().Value;
            // Closing the browser window is the explicit shutdown.
            window.Closed += (sender, args) => this.Shutdown();
            window.Show();
        }
    }
}
