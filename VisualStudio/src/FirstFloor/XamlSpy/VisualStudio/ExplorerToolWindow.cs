/*
 * Defines the tool window that hosts the visual-tree explorer and plugs it into Visual Studio's
 * toolbar, selection tracking and window search. The constructor creates the explorer content.
 * When the shell creates the window, the selection-tracking service is handed to that content. A
 * search query becomes a SpySearchTask that holds this window, and clearing a search is forwarded
 * to the content. The search options are boolean options, each created lazily, and they are
 * gathered into one enumerator on first access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using EnvDTE;
using FirstFloor.XamlSpy.VisualStudio.Shell.Search;
using FirstFloor.XamlSpy.VisualStudio.Windows;
using FirstFloor.XamlSpy.Xaml;
using Microsoft.Internal.VisualStudio.PlatformUI;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace FirstFloor.XamlSpy.VisualStudio
{
    /// <summary>
    /// The GUID is the identity the shell uses for this tool window type, so changing it makes
    /// Visual Studio treat the window as a new, different window.
    /// </summary>
    [Guid("d5044735-7f05-419a-a50e-483a969f59b8")]
    public class ExplorerToolWindow : ToolWindowBase
    {
        /// <summary>
        /// Built once by SearchOptionsEnum and then reused, so the option list reflects the licence
        /// and resource-service state at first access only.
        /// </summary>
        private IVsEnumWindowSearchOptions searchOptionsEnum;
        private WindowSearchBooleanOption searchOptionsPackage;
        private WindowSearchBooleanOption searchOptionsStorage;
        private WindowSearchBooleanOption searchOptionsUI;
        private WindowSearchBooleanOption searchOptionsResources;

        public ExplorerToolWindow()
        {
            Caption = ToolWindowStrings.ExplorerWindowCaption();
            BitmapResourceID = 301;
            BitmapIndex = 0;
            ToolBar = new System.ComponentModel.Design.CommandID(CommandIdentifiers.XamlSpyCommandSet, 0x201);
            ToolBarLocation = (int)VSTWT_LOCATION.VSTWT_TOP;
            // Content is assigned here, before the shell creates the window, so the casts to
            // XamlSpyExplorer in OnToolWindowCreated and ClearSearch rely on it always being an
            // explorer.
            Content = new XamlSpyExplorer();
        }

        public override void OnToolWindowCreated()
        {
            // The service lookup runs after the base creation step, once the window exists in the
            // shell. The explorer then uses that service to report its selection.
            base.OnToolWindowCreated();
            ((XamlSpyExplorer)Content).TrackSelection = (ITrackSelection)GetService(typeof(STrackSelection));
        }

        public override bool SearchEnabled
        {
            get { return true; }
        }

        public override IVsSearchTask CreateSearch(uint dwCookie, IVsSearchQuery pSearchQuery, IVsSearchCallback pSearchCallback)
        {
            // Returning null gives the shell no search task, so nothing runs when either the query
            // or the callback is missing.
            if (pSearchQuery == null || pSearchCallback == null)
            {
                return null;
            }
            return new SpySearchTask(dwCookie, pSearchQuery, pSearchCallback, this);
        }

        public override void ClearSearch()
        {
            base.ClearSearch();
            ((XamlSpyExplorer)Content).ClearSearch();
        }

        public override void ProvideSearchSettings(IVsUIDataSource pSearchSettings)
        {
            // The search box has a minimum width of 125 and reruns even when the text is
            // unchanged. It starts only on demand rather than as the user types, shows no progress
            // indicator, and uses the watermark text below.
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.ControlMinWidthProperty.Name, (object)125U);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.RestartSearchIfUnchangedProperty.Name, (object)true);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchStartTypeProperty.Name, (object)(uint)VSSEARCHSTARTTYPE.SST_ONDEMAND);
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchWatermarkProperty.Name, (object)"Search XAML Visual Tree");
            Utilities.SetValue(pSearchSettings, SearchSettingsDataSource.SearchProgressTypeProperty.Name, (object)(uint)VSSEARCHPROGRESSTYPE.SPT_NONE);
        }

        public override IVsEnumWindowSearchOptions SearchOptionsEnum
        {
            get
            {
                if (searchOptionsEnum == null)
                {
                    // The order of the list is the display order: Packages, Behavior, then
                    // XAML-Resources only when the resource service is enabled and the licence is
                    // not expired, and UI last.
                    var list = new List<IVsWindowSearchOption>();
                    list.Add(SearchOptionPackage);
                    list.Add(SearchOptionStorage);
                    if (XamlResourceService.IsEnabled && !LicenseInfo.Current().IsExpiredNow())
                    {
                        list.Add(SearchOptionResources);
                    }
                    list.Add(SearchOptionUI);
                    searchOptionsEnum = new WindowSearchOptionEnumerator(list);
                }
                return searchOptionsEnum;
            }
        }

        public WindowSearchBooleanOption SearchOptionPackage
        {
            get
            {
                if (searchOptionsPackage == null)
                {
                    // Each option uses the same string for its label and tooltip and starts out
                    // checked. The SearchOptionStorage, SearchOptionUI and SearchOptionResources
                    // getters below follow the same create-once pattern.
                    searchOptionsPackage = new WindowSearchBooleanOption("Packages", "Packages", true);
                }
                return searchOptionsPackage;
            }
        }

        public WindowSearchBooleanOption SearchOptionStorage
        {
            get
            {
                if (searchOptionsStorage == null)
                {
                    // The property is named Storage, but the option is shown to the user as
                    // "Behavior".
                    searchOptionsStorage = new WindowSearchBooleanOption("Behavior", "Behavior", true);
                }
                return searchOptionsStorage;
            }
        }

        public WindowSearchBooleanOption SearchOptionUI
        {
            get
            {
                if (searchOptionsUI == null)
                {
                    searchOptionsUI = new WindowSearchBooleanOption("UI", "UI", true);
                }
                return searchOptionsUI;
            }
        }

        public WindowSearchBooleanOption SearchOptionResources
        {
            get
            {
                if (searchOptionsResources == null)
                {
                    searchOptionsResources = new WindowSearchBooleanOption("XAML-Resources", "XAML-Resources", true);
                }
                return searchOptionsResources;
            }
        }
    }
}
