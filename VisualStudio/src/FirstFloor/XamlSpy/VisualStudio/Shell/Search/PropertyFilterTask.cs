/*
 * Search task that copies the query text into the explorer view model's PropertyFilter. The copy
 * is queued to the UI thread because search tasks start off that thread, and the base call then
 * carries on without waiting for the assignment.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell.Search
{
    using FirstFloor.XamlSpy.Presentation;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    public class PropertyFilterTask : VsSearchTask
    {
        private ExplorerViewModel explorerVM;

        public PropertyFilterTask(uint dwCookie, IVsSearchQuery pSearchQuery, IVsSearchCallback pSearchCallback, ExplorerViewModel explorerVM) : base(dwCookie, pSearchQuery, pSearchCallback)
        {
            this.explorerVM = explorerVM;
        }

        protected override void OnStartSearch()
        {
            ThreadHelper.Generic.BeginInvoke(delegate {
                this.explorerVM.PropertyFilter = base.SearchQuery.SearchString;
            });
            base.OnStartSearch();
        }
    }
}
