/*
 * Drives the embedded csExWB browser for the window. MEF creates the view model, fills its Config
 * and MainWindowViewModel imports, then calls OnImportsSatisfied. That method builds the
 * BrowserHost, subscribes to browser and script-loader events and starts a polling timer. Until
 * the native browser window exists, Navigate only queues a url, and the timer delivers it, or goes
 * home, once the window appears. Browser events update PageUrl, StatusText, IsLoading,
 * IsPageSecure and PageTitle through change notifications, and resize presets and the window
 * service's size are kept in step in both directions.
 */
using App.Pages;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Presentation.Mui;
using NLog;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Resources = FirstFloor.XamlSpy.Resources;

/// <summary>Represents the ViewModel of the BrowserWindow XamlSpy plugin.</summary>
[Export]
public sealed class BrowserViewModel : NotifyPropertyChanged, IPartImportsSatisfiedNotification
{
    /// <summary>
    /// Shared by all instances and used to record authentication prompts and cancellations.
    /// </summary>
    private static readonly Logger Log = LogManager.GetLogger("FirstFloor.XamlSpy.Browser");
    /// <summary>
    /// Optical zoom percentages in ascending order; zoomIndex points into this array and Zoom
    /// clamps it to the array bounds.
    /// </summary>
    private readonly int[] zoomLevels = new int[] { 10, 12, 16, 25, 50, 75, 100, 125, 150, 200, 300, 400, 500, 600, 700, 800 };

    private BrowserHost browserHost;
    private bool isPageSecure, isLoading;
    /// <summary>
    /// navigateAfterLoad holds a url requested before the native browser window existed; only the
    /// latest request is kept, and OnTimerTick clears it after use.
    /// </summary>
    private string navigateAfterLoad, statusText;
    /// <summary>
    /// Used until the first navigation; Reload and OnBrowserAuthenticate read it, and top-level
    /// navigation events overwrite it.
    /// </summary>
    private string pageUrl = "http://www.google.com";
    /// <summary>
    /// Polls for the native browser window; a non-null value also marks that OnImportsSatisfied has
    /// already run.
    /// </summary>
    private DispatcherTimer timer;
    private SizeDisplay[] resizeOptions;
    private Config configuration;
    private MainWindowViewModel windowService;
    private RelayCommand goBackCommand;
    private ICommand goForwardCommand;
    private ICommand goHomeCommand;
    private ICommand refreshCommand;
    private ICommand optionsCommand;
    private ICommand zoomInCommand;
    private ICommand zoomOutCommand;
    /// <summary>
    /// Index 6 selects 100 in zoomLevels, so pages start at 100 percent.
    /// </summary>
    private int zoomIndex = 6;
    /// <summary>
    /// The same instance is the last entry of resizeOptions, and ComputeSize rewrites its Size in
    /// place, so that entry always reflects the measured view size.
    /// </summary>
    private SizeDisplay resizeOptionCurrentSize = new SizeDisplay(640, 480);
    private SizeDisplay selectedResizeOption = new SizeDisplay(640, 480);

    public BrowserViewModel()
    {
        // Order matters: ComputeSize takes the first entry that matches, and the last entry is the
        // live current-size option.
        this.resizeOptions = new SizeDisplay[]
        {
            new SizeDisplay(640,480),
            new SizeDisplay(800,600),
            new SizeDisplay(1024,768),
            new SizeDisplay(1280,768),
            new SizeDisplay(1280,1024),
            resizeOptionCurrentSize
        };

        // CanExecute for back and forward asks the browser directly; the back command's state is
        // refreshed explicitly in OnBrowserCommandStateChange.
        this.GoBackCommand = new RelayCommand(p => this.NavigateBack(), p => this.CanNavigateBack());
        this.GoForwardCommand = new RelayCommand(p => NavigateForward(), p => this.CanNavigateForward());
        this.GoHomeCommand = new RelayCommand(p => this.NavigateHome());
        this.RefreshCommand = new RelayCommand(p => this.Reload());
        this.OptionsCommand = new RelayCommand(p => this.ShowOptions());

        this.ZoomInCommand = new RelayCommand(p => this.Zoom(1));
        this.ZoomOutCommand = new RelayCommand(p => this.Zoom(-1));

        // Set on the field rather than the property, so no change notification is raised during
        // construction.
        this.statusText = Resources.ResourceStrings.BrowserWindow_StatusText_Done;
    }

    /// <summary>The configuration to be imported by MEF</summary>
    [Import]
    private Config Config
    {
        // Filled by MEF before OnImportsSatisfied and still null inside the constructor, so
        // nothing there may use it.
        get { return this.configuration; }
        set { this.configuration = value; }
    }

    /// <summary>The window service to be imported by MEF</summary>
    [Import]
    private MainWindowViewModel WindowService
    {
        // Also filled by MEF; SelectedResizeOption and ComputeSize read it, so neither may run
        // before the import is set.
        get { return this.windowService; }
        set { this.windowService = value; }
    }

    /// <summary>Gets the GoBack command.</summary>
    public RelayCommand GoBackCommand
    {
        // Typed as RelayCommand rather than ICommand so OnBrowserCommandStateChange can call
        // OnCanExecuteChanged on it.
        get { return this.goBackCommand; }
        private set { this.goBackCommand = value; }
    }

    /// <summary>Gets the GoForwardCommand command.</summary>
    public ICommand GoForwardCommand
    {
        get { return this.goForwardCommand; }
        private set { this.goForwardCommand = value; }
    }

    /// <summary>Gets the GoHomeCommand command.</summary>
    public ICommand GoHomeCommand
    {
        get { return this.goHomeCommand; }
        private set { this.goHomeCommand = value; }
    }

    /// <summary>Gets the RefreshCommand command.</summary>
    public ICommand RefreshCommand
    {
        get { return this.refreshCommand; }
        private set { this.refreshCommand = value; }
    }

    /// <summary>Gets the OptionsCommand command.</summary>
    [FirstFloor.XamlSpy.Presentation.Mui.Command("cmd://browseroptions")]
    public ICommand OptionsCommand
    {
        get { return this.optionsCommand; }
        private set { this.optionsCommand = value; }
    }

    /// <summary>Gets the ZoomInCommand command.</summary>
    public ICommand ZoomInCommand
    {
        get { return this.zoomInCommand; }
        private set { this.zoomInCommand = value; }
    }

    /// <summary>Gets the ZoomOutCommand command.</summary>
    public ICommand ZoomOutCommand
    {
        get { return this.zoomOutCommand; }
        private set { this.zoomOutCommand = value; }
    }

    /// <summary>Gets the browser.</summary>
    public csExWB.cEXWB Browser { get { return this.browserHost.GetBrowser(); } }

    /// <summary>Gets a value indicating whether it is possible to navitate back.</summary>
    public bool CanNavigateBack() { return this.browserHost.GetBrowser().CanGoBack; }

    /// <summary>Gets a value indicating whether it is possible to navitate forward.</summary>
    public bool CanNavigateForward() { return this.browserHost.GetBrowser().CanGoForward; }

    /// <summary>Gets the title of the page shown in the browser.</summary>
    public string PageTitle { get { return this.browserHost.GetBrowser().DocumentTitle; } }

    /// <summary>Gets the current status text.</summary>
    public string StatusText
    {
        get { return this.statusText; }
        private set
        {
            // Raises StatusText only when the text actually changes; PageUrl, IsPageSecure and
            // IsLoading use the same guard.
            if (this.statusText != value)
            {
                this.statusText = value;
                this.OnPropertyChanged("StatusText");
            }
        }
    }

    /// <summary>Gets or sets the url to display in the browser.</summary>
    public string PageUrl
    {
        get { return this.pageUrl; }
        set
        {
            if (this.pageUrl != value)
            {
                this.pageUrl = value;
                this.OnPropertyChanged("PageUrl");
            }
        }
    }

    /// <summary>Gets a value indicating whether the shown page is sumitted container using a secure connection.</summary>
    public bool IsPageSecure
    {
        get { return this.isPageSecure; }
        private set
        {
            if (this.isPageSecure != value)
            {
                this.isPageSecure = value;
                this.OnPropertyChanged("IsPageSecure");
            }
        }
    }

    /// <summary>Gets a value indicating whether the browser is currently loading.</summary>
    public bool IsLoading
    {
        get { return this.isLoading; }
        private set
        {
            if (this.isLoading != value)
            {
                this.isLoading = value;
                this.OnPropertyChanged("IsLoading");
            }
        }
    }

    /// <summary>Gets the resize options.</summary>
    public SizeDisplay[] ResizeOptions { get { return this.resizeOptions; } }

    /// <summary>Gets or sets the selected resize option.</summary>
    public SizeDisplay SelectedResizeOption
    {
        get { return selectedResizeOption; }
        set
        {
            if (this.selectedResizeOption != value)
            {
                this.selectedResizeOption = value;
                this.OnPropertyChanged("SelectedResizeOption");
                // Resizes the host window to the preset plus fixed offsets, e.g. 800x600 gives
                // 852x729; ComputeSize subtracts the same offsets when measuring. State is then
                // forced to Normal as part of applying the preset.
                windowService.Width = value.Size.Width + 52;
                windowService.Height = value.Size.Height + 129;
                windowService.State = WindowState.Normal;
            }
        }
    }

    /// <summary>Navigates back.</summary>
    public void NavigateBack() { this.browserHost.GetBrowser().GoBack(); }

    /// <summary>Navigates forward.</summary>
    public void NavigateForward() { this.browserHost.GetBrowser().GoForward(); }

    /// <summary>Navigates home.</summary>
    public void NavigateHome()
    {
        // A configured home page takes precedence; otherwise the browser's own home page is used.
        // Config must already be imported, so this is valid only after OnImportsSatisfied.
        if (this.Config.Browser.HomePageUrl != null)
        {
            this.Navigate(this.Config.Browser.HomePageUrl);
        }
        else
        {
            this.browserHost.GetBrowser().GoHome();
        }
    }

    /// <summary>Navigates to the specified url.</summary>
    /// <param name="url">The url to navigate to.</param>
    public void Navigate(string url)
    {
        // Null is rejected. An empty string passes here but is never replayed by OnTimerTick,
        // which skips empty queued urls.
        if (url == null)
        {
            throw new ArgumentNullException("url");
        }

        // Before the native window exists, the request is stored and delivered later by
        // OnTimerTick; a second early call replaces the first.
        if (this.browserHost.GetBrowser().HasBrowserWindow())
        {
            this.browserHost.GetBrowser().Navigate2(url);
        }
        else
        {
            this.navigateAfterLoad = url;
        }
    }

    /// <summary>Refresh the current page.</summary>
    public void Reload() { this.browserHost.GetBrowser().Navigate2(this.PageUrl); }

    /// <summary>Opens the browser options configuration dialog.</summary>
    public void ShowOptions()
    {
        this.browserHost.GetBrowser().IEOptions();
    }

    /// <summary>Zooms in one step.</summary>
    public void ZoomIn() { this.Zoom(1); }

    /// <summary>Zooms out one step.</summary>
    public void ZoomOut() { this.Zoom(-1); }

    /// <summary>Computes the size using the view size.</summary>
    private void ComputeSize()
    {
        // Subtracts the same offsets that SelectedResizeOption adds, clamped at zero; e.g. an
        // 852x729 window gives an 800x600 view box.
        Size viewbox = new Size(Math.Max(0, this.windowService.ActualWidth - 52), Math.Max(0, this.windowService.ActualHeight - 129));
        // A zero dimension, e.g. a window no larger than the offsets, leaves the selection
        // untouched.
        if (viewbox.Width == 0 || viewbox.Height == 0)
        {
            // Ignore this case
            return;
        }

        // Picks the first preset of the same size, in array order; for an 800x600 view box that
        // is 800x600. The current-size entry is tested with its previous Size, because it is
        // updated only afterwards.
        SizeDisplay size = this.resizeOptions.Where(o => o.Size.Width == viewbox.Width && o.Size.Height == viewbox.Height).FirstOrDefault();
        if (size == null)
        {
            // No preset matches, e.g. a 600x400 view box, so the current-size entry is used.
            size = resizeOptionCurrentSize;
        }
        // The current-size entry always takes the measured view box, whichever option was chosen.
        resizeOptionCurrentSize.Size = viewbox;

        if (this.selectedResizeOption != size)
        {
            // Writes the field and raises the notification directly instead of using the property
            // setter, which would resize the window again.
            this.selectedResizeOption = size;
            this.OnPropertyChanged("SelectedResizeOption");
        }
    }

    /// <summary>Called when MEF imports has been satisfied.</summary>
    public void OnImportsSatisfied()
    {
        // Because XamlSpy.Browser is loaded only once, we must be sure not to satisfy the browser multiple times (add multiple event handlers, etc).
        if (this.timer != null)
            return;
        // BrowserHost must exist before the Browser property is used below, since Browser reads
        // it.
        this.browserHost = new BrowserHost(this.Config);
        this.browserHost.AddProgressChanged(new System.ComponentModel.ProgressChangedEventHandler(this.OnBrowserScriptLoadProgressChanged));
        this.browserHost.AddDownloadCompleted(new EventHandler<DownloadCompletedEventArgs>(this.OnBrowserScriptLoadCompleted));
        // The failure handler takes ExceptionEventArgs, through the host's Error event.
        this.browserHost.AddError(new EventHandler<ExceptionEventArgs>(this.OnBrowserScriptLoadFailed));

        this.Browser.BeforeNavigate2 += new csExWB.BeforeNavigate2EventHandler(this.OnBrowserBeforeNavigate2);
        this.Browser.CommandStateChange += new csExWB.CommandStateChangeEventHandler(this.OnBrowserCommandStateChange);
        this.Browser.DocumentComplete += new csExWB.DocumentCompleteEventHandler(this.OnBrowserDocumentComplete);
        this.Browser.ProgressChange += new csExWB.ProgressChangeEventHandler(this.OnBrowserProgressChange);
        this.Browser.ScriptError += new csExWB.ScriptErrorEventHandler(this.OnBrowserScriptError);
        this.Browser.SetSecureLockIcon += new csExWB.SetSecureLockIconEventHandler(this.OnBrowserSetSecureLockIcon);
        this.Browser.StatusTextChange += new csExWB.StatusTextChangeEventHandler(this.OnBrowserStatusTextChange);
        this.Browser.TitleChange += new csExWB.TitleChangeEventHandler(this.OnBrowserTitleChange);
        this.Browser.WBAuthenticate += new csExWB.AuthenticateEventHandler(this.OnBrowserAuthenticate);

        // The native browser window may not exist yet at this point, so a 200 ms timer polls for
        // it instead of navigating immediately.
        this.timer = new DispatcherTimer();
        this.timer.Interval = TimeSpan.FromMilliseconds(200);
        this.timer.Tick += this.OnTimerTick;
        this.timer.Start();

        this.windowService.PropertyChanged += this.OnWindowServicePropertyChanged;
        // The subscription keeps the preset selection in step with later window size and state
        // changes, and this first call syncs it to the current size.
        this.ComputeSize();
    }

    /// <summary>OnWindowServicePropertyChanged</summary>
    private void OnWindowServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only size and state changes affect the preset; other window service properties are
        // ignored.
        if (e.PropertyName == "ActualWidth" || e.PropertyName == "ActualHeight" || e.PropertyName == "WindowState")
        {
            this.ComputeSize();
        }
    }

    /// <summary>Called when the timer has ticked.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnTimerTick(object sender, EventArgs e)
    {
        // Stopped first and restarted only while the native window is still missing, so it fires
        // its navigation once.
        this.timer.Stop();

        if (this.Browser.HasBrowserWindow())
        {
            // A url queued by Navigate, e.g. from the command line, takes precedence over the home
            // page; after this tick the timer is never started again.
            if (!string.IsNullOrEmpty(this.navigateAfterLoad))
            {
                this.Navigate(this.navigateAfterLoad);
                this.navigateAfterLoad = null;
            }
            else
            {
                this.NavigateHome();
            }
        }
        else
        {
            this.timer.Start();
        }
    }

    /// <summary>Called when the browser scripts loading progress changed.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserScriptLoadProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
    {
        // 100 is left to OnBrowserScriptLoadCompleted, which sets Done, and -1 means no percentage
        // is known. Example: 40 gives "Loading (40%)", while -1 gives "Loading".
        if (e.ProgressPercentage != 100)
        {
            string text = "Loading";
            if (e.ProgressPercentage != -1)
            {
                text += string.Format(" ({0}%)", e.ProgressPercentage);
            }
            this.StatusText = text;
            this.IsLoading = true;
        }
    }

    /// <summary>Called when the browser scripts completed.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserScriptLoadCompleted(object sender, DownloadCompletedEventArgs e)
    {
        // Ends the loading state started by the progress handler.
        this.StatusText = "Done";
        this.IsLoading = false;
    }

    /// <summary>Called when the browser scripts failed to load.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserScriptLoadFailed(object sender, ExceptionEventArgs e)
    {
        StringBuilder builder = new StringBuilder();
        // Walks the exception and its chain of inner exceptions, joining their messages one per
        // line.
        for (Exception exception = e.GetException(); exception != null; exception = exception.InnerException)
        {
            if (builder.Length > 0)
            {
                builder.AppendLine();
            }
            builder.Append(exception.Message);
        }
        // The failure ends the loading state and is shown as the status.
        this.StatusText = builder.ToString();
        this.IsLoading = false;
    }

    /// <summary>Zooms the specified value.</summary>
    /// <param name="value">The value to zoom.</param>
    private void Zoom(int value)
    {
        // Clamps the index to 0..15 so repeated zooming stops at the ends; e.g. from index 6 (100)
        // one step in gives 125, and at index 15 (800) it stays at 800.
        this.zoomIndex = Math.Min(this.zoomLevels.Length - 1, Math.Max(0, this.zoomIndex + value));
        this.Browser.SetOpticalZoomValue(this.zoomLevels[this.zoomIndex]);
        this.OnPropertyChanged("CanNavigate");
    }

    /// <summary>Called when browser authenticate.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserAuthenticate(object sender, csExWB.AuthenticateEventArgs e)
    {
        // The server name comes from pageUrl, which BeforeNavigate2 has already set to the
        // top-level target.
        Uri uri = new Uri(this.pageUrl);
        string server = uri.Host;

        Log.Info("Authentication required for '{0}'", server);
        CredentialsControl view = new CredentialsControl() { ServerName = server };

        ModernDialog dialog = new ModernDialog
        {
            Title = Resources.ResourceStrings.Authentication_Title,
            Content = view,
            SizeToContent = SizeToContent.Height,
            Width = 364
        };
        dialog.Buttons = new Button[] { dialog.OkButton, dialog.CancelButton };
        // ShowDialog blocks this handler until the user closes the dialog, so the credentials are
        // written to e before the handler returns.
        dialog.ShowDialog();

        // The pressed button is read from the dialog's non-public messageBoxResult field through
        // reflection, which depends on that field's name and type in ModernDialog.
        MessageBoxResult result = (MessageBoxResult)dialog.GetType().GetField("messageBoxResult", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(dialog);
        if (result == MessageBoxResult.OK)
        {
            // Setting handled to true hands the entered username and password to the browser; on
            // cancel handled is false and no credentials are supplied.
            e.username = view.UserName;
            e.password = view.Password;
            e.handled = true;
        }
        else
        {
            e.handled = false;
            Log.Warn("User canceled authentication request.");
        }
    }

    /// <summary>Called when the web page changes its title.</summary>
    private void OnBrowserTitleChange(object sender, csExWB.TitleChangeEventArgs e)
    {
        // PageTitle reads the browser directly, so raising the notification is all a refresh
        // needs.
        this.OnPropertyChanged("PageTitle");
    }

    /// <summary>Called when the web status text changes.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserStatusTextChange(object sender, csExWB.StatusTextChangeEventArgs e)
    {
        this.StatusText = e.text;
    }

    /// <summary>Called when the secure lock icon of the web page changes.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserSetSecureLockIcon(object sender, csExWB.SetSecureLockIconEventArgs e)
    {
        // Any non-zero lock icon state counts as secure.
        this.IsPageSecure = e.securelockicon != 0;
    }

    /// <summary>Called when an script error occured in the web page.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserScriptError(object sender, csExWB.ScriptErrorEventArgs e)
    {
    }

    /// <summary>Called when the download progress changed.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserProgressChange(object sender, csExWB.ProgressChangeEventArgs e)
    {
        int value = e.progress, maximum = e.progressmax;
        if (maximum != 0)
        {
            double percentage = (double)value / (double)maximum;
        }
    }

    /// <summary>Called when the document has been complteted loading into the web browser control.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserDocumentComplete(object sender, csExWB.DocumentCompleteEventArgs e)
    {
        // Only top-level documents update the address, so frame loads are ignored; the completed
        // document's url replaces the one set when navigation started.
        if (e.istoplevel)
        {
            this.PageUrl = e.url;
        }
    }

    /// <summary>Called when the command state changes in the web browser control.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserCommandStateChange(object sender, csExWB.CommandStateChangeEventArgs e)
    {
        //Refresh the property commands
        this.OnPropertyChanged("CanGoBack");
        this.OnPropertyChanged("CanGoForward");
        // Refreshes the back command's enabled state after the browser reports a change.
        this.GoBackCommand.OnCanExecuteChanged();
    }

    /// <summary>Called when the web browser control is navigating to a new page.</summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnBrowserBeforeNavigate2(object sender, csExWB.BeforeNavigate2EventArgs e)
    {
        // Updates the address as soon as a top-level navigation starts, before the page loads.
        if (e.istoplevel)
        {
            this.PageUrl = e.url;
        }
    }
}
