namespace FirstFloor.XamlSpy.VisualStudio
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Design;
    using System.Runtime.InteropServices;
    using FirstFloor.ModernUI.Presentation;
    using FirstFloor.XamlSpy.Presentation;
    using FirstFloor.XamlSpy.VisualStudio.Shell;
    using FirstFloor.XamlSpy.VisualStudio.Shell.Search;
    using FirstFloor.XamlSpy.VisualStudio.Windows;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.Internal.VisualStudio.PlatformUI;

    /// <summary>
    /// Implements the properties tool window.
    /// </summary>
    [Guid("BCFD16AF-9C31-4BBC-8AF7-CED39A1A4985")]
    public class PropertiesToolWindow
        : ToolWindowBase
    {
        /// <summary>
        /// The visual explorer explorer.
        /// </summary>
        private ExplorerViewModel explorer;

        /// <summary>
        /// The properties control.
        /// </summary>
        private XamlSpyProperties control;

        /// <summary>
        /// The search options.
        /// </summary>
        private IVsEnumWindowSearchOptions searchOptions;

        /// <summary>
        /// The search option attached properties.
        /// </summary>
        private WindowSearchBooleanOption searchOptionAttachedProperties;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesToolWindow" /> class.
        /// </summary>
        public PropertiesToolWindow()
        {
            this.Caption = ToolWindowStrings.GetPropertiesCaption();
            this.BitmapResourceID = 301;
            this.BitmapIndex = 17;
            this.ToolBar = new CommandID(CommandIdentifiers.CommandSet, 1536);
            this.ToolBarLocation = (int)VSTWT_LOCATION.VSTWT_TOP;

            // The WPF container becomes the window content. The inner properties control is kept
            // so it can receive context-menu requests and MEF composition.
            var container = new XamlSpyPropertiesContainer();
            this.Content = container;
            this.control = container.Properties;
        }

        /// <summary>
        /// Pre-processes a reflected Windows message.
        /// </summary>
        /// <param name="m">The message.</param>
        /// <returns>
        ///   <c>true</c> if handled; otherwise, <c>false</c>.
        /// </returns>
        protected override bool PreProcessMessage(ref System.Windows.Forms.Message m)
        {
            // 0x0205 is WM_RBUTTONUP. Handling it here shows the control's own context menu and
            // stops further processing of the message.
            if (m.Msg == 0x0205)
            {
                // LParam packs the client coordinates: x in the low 16 bits and y in the high 16
                // bits. For example, 0x00640032 gives x=50, y=100.
                var e = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Right, 1, m.LParam.ToInt32() & 0xffff, m.LParam.ToInt32() >> 16, 0);
                this.control.ShowContextMenu(e);
                return true;
            }

            return base.PreProcessMessage(ref m);
        }

        /// <summary>
        /// Called when the tool-window has been created.
        /// </summary>
        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();

            // The control's imports are composed only once the window exists and Package is set.
            // That is why this work is not done in the constructor.
            var container = ((XamlSpyPowerToolsPackage)this.Package).GetCompositionContainer();
            container.ComposeParts(this.control);
            this.explorer = container.GetExportedValue<ExplorerViewModel>();
            // Subscribing here lets the search box reset when the filter is cleared from
            // elsewhere.
            this.explorer.PropertyChanged += this.HandleExplorerPropertyChanged;
        }

        /// <summary>
        /// Handles the explorer property changed event.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void HandleExplorerPropertyChanged(object o, PropertyChangedEventArgs e)
        {
            // restore search results to normal after filter was cleared
            if (e.PropertyName == Naming.TypeName(HierarchicalViewModel.PropertyFilterProperty) && string.IsNullOrEmpty(this.explorer.PropertyFilter))
            {
                // Searching with a null query returns the search host to its normal state once the
                // filter is empty.
                this.SearchHost.SearchAsync(null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether search is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public override bool SearchEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates the search task.
        /// </summary>
        /// <param name="dwCookie">The cookie.</param>
        /// <param name="pSearchQuery">The search-query.</param>
        /// <param name="pSearchCallback">The search-callback.</param>
        /// <returns>
        /// The search task.
        /// </returns>
        public override IVsSearchTask CreateSearch(uint dwCookie, IVsSearchQuery pSearchQuery, IVsSearchCallback pSearchCallback)
        {
            // No search task is created unless both a query and a callback are supplied.
            if (pSearchQuery == null || pSearchCallback == null)
            {
                return null;
            }

            return new PropertyFilterTask(dwCookie, pSearchQuery, pSearchCallback, this.explorer);
        }

        /// <summary>
        /// Clears the search.
        /// </summary>
        public override void ClearSearch()
        {
            base.ClearSearch();
            // Clearing the filter raises PropertyChanged on the explorer. That in turn triggers
            // the null search in the handler above.
            this.explorer.PropertyFilter = null;
        }

        /// <summary>
        /// Provides the search settings.
        /// </summary>
        /// <param name="pSearchSettings">The search settings.</param>
        public override void ProvideSearchSettings(IVsUIDataSource pSearchSettings)
        {
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.ControlMinWidthProperty.Name, 125U);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.RestartSearchIfUnchangedProperty.Name, true);
            // Instant search starts a new filter task on every keystroke, and no progress
            // indicator is shown.
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchStartTypeProperty.Name, (uint)VSSEARCHSTARTTYPE.SST_INSTANT);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchWatermarkProperty.Name, "Search properties");
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchProgressTypeProperty.Name, (uint)VSSEARCHPROGRESSTYPE.SPT_NONE);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchTooltipProperty.Name, "Search for properties");
        }

        /// <summary>
        /// Gets the search search options enumerator.
        /// </summary>
        /// <value>
        /// The iterator.
        /// </value>
        public override IVsEnumWindowSearchOptions SearchOptionsEnum
        {
            get
            {
                // The enumerator is built lazily, once, and then reused. It holds the single
                // attached-properties option.
                if (this.searchOptions == null)
                {
                    var options = new System.Collections.Generic.List<IVsWindowSearchOption>();
                    options.Add(this.SearchOptionAttachedProperties);
                    this.searchOptions = new WindowSearchOptionEnumerator(options);
                }

                return this.searchOptions;
            }
        }

        /// <summary>
        /// Gets the search includes attached properties.
        /// </summary>
        /// <value>
        /// The search includes attached properties.
        /// </value>
        public WindowSearchBooleanOption SearchOptionAttachedProperties
        {
            get
            {
                // The option is created lazily and wraps IncludeAttachedProperties through get and
                // set delegates, so it always reflects the explorer's current setting.
                if (this.searchOptionAttachedProperties == null)
                {
                    this.searchOptionAttachedProperties = new WindowSearchBooleanOption(
                        "Include attached properties",
                        "Include attached properties in the search results",
                        () => this.IncludeAttachedProperties,
                        v => this.IncludeAttachedProperties = v);
                }

                return this.searchOptionAttachedProperties;
            }
        }

        /// <summary>
        /// Gets add sets the flag indicating whether search should include attached properties in the results.
        /// </summary>
        /// <value>
        ///   <c>true</c> if search should include attached properties in the results; otherwise, <c>false</c>.
        /// </value>
        private bool IncludeAttachedProperties
        {
            get
            {
                // Before the explorer is composed, the option reports true, and a value set during
                // that time is dropped.
                return this.explorer == null || this.explorer.UserInterface.IncludeAttachedProperties;
            }

            set
            {
                if (this.explorer != null)
                {
                    this.explorer.UserInterface.IncludeAttachedProperties = value;
                }
            }
        }
    }
}
