/*
 * Search task for the explorer's main search box. On start it queues work to the UI thread. That
 * work fetches the explorer view model from the package's MEF container and turns the tool
 * window's four option toggles into a SearchOptions flag set. It then stores that set and the
 * query text on the view model and starts the view model's search.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell.Search
{
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.Presentation.Search;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    public class SpySearchTask : VsSearchTask
    {
        private ExplorerToolWindow toolWindow;

        public SpySearchTask(uint dwCookie, IVsSearchQuery pSearchQuery, IVsSearchCallback pSearchCallback, ExplorerToolWindow toolWindow) : base(dwCookie, pSearchQuery, pSearchCallback)
        {
            this.toolWindow = toolWindow;
        }

        protected override void OnStartSearch()
        {
            ThreadHelper.Generic.BeginInvoke(delegate {
                ExplorerViewModel explorer = ((XamlSpyPowerToolsPackage) this.toolWindow.Package).GetCompositionContainer().GetExportedValue<ExplorerViewModel>();
                if (explorer != null)
                {
                    // Flags start empty and each checked toggle adds its bit. For example, Package
                    // and UI checked give Package | UI, and with nothing checked the value stays
                    // zero.
                    SearchOptions options = 0;
                    if (this.toolWindow.SearchOptionPackage.Value)
                    {
                        options |= SearchOptions.Package;
                    }
                    if (this.toolWindow.SearchOptionStorage.Value)
                    {
                        options |= SearchOptions.Storage;
                    }
                    if (this.toolWindow.SearchOptionUI.Value)
                    {
                        options |= SearchOptions.UI;
                    }
                    if (this.toolWindow.SearchOptionResources.Value)
                    {
                        options |= SearchOptions.Resources;
                    }
                    // The options and the term are both stored before StartSearch, so the search
                    // it starts already sees them.
                    explorer.SearchOptions = options;
                    explorer.SearchTerm = base.SearchQuery.SearchString;
                    explorer.StartSearch();
                }
            });
            base.OnStartSearch();
        }
    }
}
