/*
 * The page host: lays the client's overlays over the app's root visual inside a popup that covers
 * it. From bottom to top: design guides, rulers, the selection overlay, the hint, the status and
 * notification bars and the draggable tab. The tab opens the status bar with the page's commands
 * (select an element, show guides, show rulers). Navigation and orientation changes of the phone
 * frame refresh the overlays.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.UI;
using FirstFloor.XamlSpy.UI.Controls;
using Microsoft.Phone.Controls;
using TabControl = FirstFloor.XamlSpy.UI.Controls.TabControl;
using Dock = FirstFloor.XamlSpy.UI.Dock;

internal sealed partial class ContentPage
{
	private static ContentPage current;
	private UIElement rootElement;
	private readonly Popup host;
	private readonly Grid layer;
	private readonly SelectionOverlay selectionOverlay;
	private readonly RulerOverlay rulerOverlay;
	private GuideOverlay guideOverlay;
	private readonly MessageBar status;
	private readonly MessageBar notificationBar;
	private readonly HintPresenter hintPresenter;
	private readonly PageCommands commands;
	private readonly VirtualFileSystem virtualFileSystem = new VirtualFileSystem();
	private readonly TabControl tab;
	private readonly TranslateTransform tabTransform = new TranslateTransform();

	private ContentPage()
	{
		// UiDispatcher posts through the UI thread's synchronization context, which WPF only
		// installs once its dispatcher runs; the page may be created before that.
		if (System.Threading.SynchronizationContext.Current == null)
		{
			System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));
		}
		this.layer = new Grid();
		this.host = new Popup { Child = this.layer };
		this.commands = new PageCommands(this);
		this.rulerOverlay = new RulerOverlay(this);
		this.selectionOverlay = new SelectionOverlay(this);
		this.hintPresenter = new HintPresenter();
		this.status = new MessageBar(VerticalAlignment.Bottom);
		this.notificationBar = new MessageBar(VerticalAlignment.Top);
		this.tab = new TabControl { VerticalAlignment = VerticalAlignment.Top, RenderTransform = this.tabTransform };
		this.tab.Click += (sender, e) => this.status.Show(null, false, this.commands.GetPageCommands());
		this.tab.Dragging += (sender, e) => this.tabTransform.X = Math.Max(0.0, Math.Min(this.layer.ActualWidth - this.tab.ActualWidth, this.tabTransform.X + e.Delta.X));
		this.layer.Children.Add(this.rulerOverlay.GetGrid());
		this.layer.Children.Add(this.selectionOverlay.GetGrid());
		this.layer.Children.Add(this.hintPresenter.GetElement());
		this.layer.Children.Add(this.status.GetElement());
		this.layer.Children.Add(this.notificationBar.GetElement());
		this.layer.Children.Add(this.tab);
	}

	/// <summary>
	/// The page of the running app, attached to the app's current root visual.
	/// </summary>
	public static ContentPage GetCurrent()
	{
		if (current == null)
		{
			current = new ContentPage();
		}
		current.AttachRoot(Application.Current == null ? null : Application.Current.RootVisual);
		return current;
	}

	private void AttachRoot(UIElement root)
	{
		if (root == this.rootElement)
		{
			return;
		}
		this.DetachRoot();
		this.rootElement = root;
		var element = root as FrameworkElement;
		if (element != null)
		{
			element.SizeChanged += this.OnRootSizeChanged;
			this.layer.Width = element.ActualWidth;
			this.layer.Height = element.ActualHeight;
		}
		var frame = root as PhoneApplicationFrame;
		if (frame != null)
		{
			frame.Navigated += this.OnNavigated;
			frame.Navigating += this.OnNavigating;
			frame.OrientationChanged += this.OnOrientationChanged;
		}
		this.host.IsOpen = root != null;
	}

	private void DetachRoot()
	{
		var element = this.rootElement as FrameworkElement;
		if (element != null)
		{
			element.SizeChanged -= this.OnRootSizeChanged;
		}
		var frame = this.rootElement as PhoneApplicationFrame;
		if (frame != null)
		{
			frame.Navigated -= this.OnNavigated;
			frame.Navigating -= this.OnNavigating;
			frame.OrientationChanged -= this.OnOrientationChanged;
		}
		this.rootElement = null;
	}

	private void OnRootSizeChanged(object sender, SizeChangedEventArgs e)
	{
		this.layer.Width = e.NewSize.Width;
		this.layer.Height = e.NewSize.Height;
		this.RefreshOverlays(true);
	}

	private void OnNavigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
	{
		this.RefreshOverlays(true);
	}

	private void OnNavigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
	{
		this.RefreshOverlays(false);
	}

	private void OnOrientationChanged(object sender, OrientationChangedEventArgs e)
	{
		this.RefreshOverlays(true);
	}

	private void RefreshOverlays(bool navigatedTo)
	{
		this.selectionOverlay.Refresh(navigatedTo);
		this.rulerOverlay.Refresh(navigatedTo);
		if (this.guideOverlay != null)
		{
			this.guideOverlay.Refresh(navigatedTo);
		}
	}

	public void Dispose()
	{
		this.DetachRoot();
		this.host.IsOpen = false;
		if (current == this)
		{
			current = null;
		}
	}

	/// <summary>
	/// The open popups of the app, without the client's own; with includeAll also those whose
	/// content is hidden.
	/// </summary>
	private IEnumerable<Popup> GetPopups(bool includeAll)
	{
		return VisualTreeHelper.GetOpenPopups()
			.Where(popup => popup != this.host && popup.Child != null && (includeAll || popup.Child.Visibility == Visibility.Visible))
			.ToArray();
	}

	public FrameworkElement GetRootVisual()
	{
		return this.rootElement as FrameworkElement;
	}

	public PageOrientation GetOrientation()
	{
		var frame = this.rootElement as PhoneApplicationFrame;
		if (frame != null)
		{
			return frame.Orientation;
		}
		var root = this.GetRootVisual();
		return root != null && root.ActualWidth > root.ActualHeight ? PageOrientation.LandscapeLeft : PageOrientation.PortraitUp;
	}

	public MessageBar GetStatus()
	{
		return this.status;
	}

	public MessageBar GetNotificationBar()
	{
		return this.notificationBar;
	}

	public HintPresenter GetHintPresenter()
	{
		return this.hintPresenter;
	}

	public PageCommands GetCommands()
	{
		return this.commands;
	}

	public VirtualFileSystem GetVirtualFileSystem()
	{
		return this.virtualFileSystem;
	}

	public SelectionOverlay GetSelectionOverlay()
	{
		return this.selectionOverlay;
	}

	public RulerOverlay GetRulerOverlay()
	{
		return this.rulerOverlay;
	}

	/// <summary>
	/// The design guides, created on first use: the page's own overlay is the headless one that
	/// holds the guide XML.
	/// </summary>
	public GuideOverlay GetGuideOverlay()
	{
		if (this.guideOverlay == null)
		{
			this.guideOverlay = new GuideOverlay(this, true);
			this.layer.Children.Insert(0, this.guideOverlay.GetGrid());
		}
		return this.guideOverlay;
	}
}

/// <summary>
/// A bar with a text and a button per command: the page's status bar and its notification bar.
/// </summary>
internal sealed class MessageBar
{
	private readonly Border border;
	private readonly TextBlock text;
	private readonly StackPanel buttons;

	public MessageBar(VerticalAlignment alignment)
	{
		this.text = new TextBlock { Foreground = new SolidColorBrush(Colors.White), TextWrapping = TextWrapping.Wrap, Margin = new Thickness(12, 6, 12, 6) };
		this.buttons = new StackPanel { Orientation = Orientation.Horizontal };
		var panel = new StackPanel();
		panel.Children.Add(this.text);
		panel.Children.Add(this.buttons);
		this.border = new Border { VerticalAlignment = alignment, Visibility = Visibility.Collapsed, Child = panel };
	}

	public UIElement GetElement()
	{
		return this.border;
	}

	/// <summary>
	/// Clears the bar: no text and no commands hide it.
	/// </summary>
	public void SetStatus()
	{
		this.Show(null, false, new RelayCommand[0]);
	}

	public void SetStatus(string message, bool isWarning, RelayCommand[] commands)
	{
		this.Show(message, isWarning, commands);
	}

	public void ShowMessage(string message, bool isWarning, RelayCommand[] commands)
	{
		this.Show(message, isWarning, commands);
	}

	public void Show(string message, bool isWarning, RelayCommand[] commands)
	{
		this.text.Text = message;
		this.text.Visibility = string.IsNullOrEmpty(message) ? Visibility.Collapsed : Visibility.Visible;
		this.border.Background = isWarning ? OverlayBase.ErrorBrush : OverlayBase.AccentBrush;
		this.buttons.Children.Clear();
		foreach (var command in commands)
		{
			var button = new Button { Content = command.DisplayName, Command = command, Margin = new Thickness(6) };
			// A command also closes the bar.
			button.Click += (sender, e) => this.Hide();
			this.buttons.Children.Add(button);
		}
		this.border.Visibility = string.IsNullOrEmpty(message) && commands.Length == 0 ? Visibility.Collapsed : Visibility.Visible;
	}

	public void Hide()
	{
		this.border.Visibility = Visibility.Collapsed;
	}
}

/// <summary>
/// A short instruction shown at the top of the page, such as how to select an element.
/// </summary>
internal sealed class HintPresenter
{
	private readonly TextBlock text = new TextBlock { Foreground = new SolidColorBrush(Colors.White), Margin = new Thickness(12, 6, 12, 6) };
	private readonly Border border;

	public HintPresenter()
	{
		this.border = new Border { Background = OverlayBase.AccentBrush, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Center, Visibility = Visibility.Collapsed, IsHitTestVisible = false, Child = this.text };
	}

	public UIElement GetElement()
	{
		return this.border;
	}

	public void ShowHint(string hint)
	{
		this.text.Text = hint;
		this.border.Visibility = Visibility.Visible;
	}

	public void HideHint()
	{
		this.border.Visibility = Visibility.Collapsed;
	}

	/// <summary>
	/// An expanded hint wraps its whole text; a collapsed one keeps to a single line.
	/// </summary>
	public void SetExpanded(bool expanded)
	{
		this.text.TextWrapping = expanded ? TextWrapping.Wrap : TextWrapping.NoWrap;
		this.text.TextTrimming = expanded ? TextTrimming.None : TextTrimming.CharacterEllipsis;
	}
}

/// <summary>
/// The commands the page offers: reconnecting to the desktop tool, selecting an element by tapping
/// it and showing the guides or the rulers.
/// </summary>
internal sealed class PageCommands
{
	private readonly RelayCommand reconnect;
	private readonly RelayCommand select;
	private readonly RelayCommand guides;
	private readonly RelayCommand rulers;

	public PageCommands(ContentPage page)
	{
		this.reconnect = new RelayCommand(parameter => {
			page.GetNotificationBar().Hide();
			RegistrationService.GetInstance().ReRegisterPending();
		}) { DisplayName = "Reconnect" };
		this.select = new RelayCommand(parameter => page.GetSelectionOverlay().Activate()) { DisplayName = "Select" };
		this.guides = new RelayCommand(parameter => {
			var overlay = page.GetGuideOverlay();
			overlay.SetVisible(!overlay.IsVisible());
			overlay.Refresh(true);
		}) { DisplayName = "Guides" };
		this.rulers = new RelayCommand(parameter => page.GetRulerOverlay().SetVisible(!page.GetRulerOverlay().IsVisible())) { DisplayName = "Rulers" };
	}

	public RelayCommand GetReconnectCommand()
	{
		return this.reconnect;
	}

	public RelayCommand[] GetPageCommands()
	{
		return new[] { this.select, this.guides, this.rulers };
	}
}

/// <summary>
/// The app's isolated storage, which the storage service browses.
/// </summary>
internal sealed class VirtualFileSystem
{
	/// <summary>
	/// Opens the application store once, which creates it when the app has none yet.
	/// </summary>
	public void InitializeVirtualFileSystem()
	{
		IsolatedStorageFile.GetUserStoreForApplication().Dispose();
	}
}

/// <summary>
/// A ruler along the top and the left edge of the page, with markers at the bounds of the selected
/// element.
/// </summary>
internal sealed class RulerOverlay : OverlayBase
{
	private const double Thickness = 32.0;
	private readonly RulerControl top = new RulerControl { Dock = Dock.Top, Height = Thickness, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };
	private readonly RulerControl left = new RulerControl { Dock = Dock.Left, Width = Thickness, VerticalAlignment = VerticalAlignment.Top, HorizontalAlignment = HorizontalAlignment.Left };

	public RulerOverlay(ContentPage page) : base(page)
	{
		this.GetGrid().IsHitTestVisible = false;
		this.GetGrid().Children.Add(this.top);
		this.GetGrid().Children.Add(this.left);
	}

	protected override void OnLayoutUpdated()
	{
		// Marker lines stretch across the page: the top ruler's down to its height, the left
		// ruler's across to its width.
		this.top.Width = this.left.MaxWidth = this.GetSize().Width;
		this.left.Height = this.top.MaxHeight = this.GetSize().Height;
	}

	/// <summary>
	/// Marks the start and end of bounds on both rulers, each pair linked by a bar.
	/// </summary>
	public void ShowBounds(Rect bounds)
	{
		SetMarkers(this.top, bounds.Left, bounds.Right);
		SetMarkers(this.left, bounds.Top, bounds.Bottom);
	}

	private static void SetMarkers(RulerControl ruler, double start, double end)
	{
		var first = new RulerMarker(null, true, false) { Position = start, Text = start.ToString(System.Globalization.CultureInfo.InvariantCulture), Background = OverlayBase.AccentBrush.Color, Foreground = Colors.White };
		var second = new RulerMarker(first, true, false) { Position = end, Text = end.ToString(System.Globalization.CultureInfo.InvariantCulture), Background = OverlayBase.AccentBrush.Color, Foreground = Colors.White };
		ruler.Markers.Clear();
		ruler.Markers.Add(first);
		ruler.Markers.Add(second);
	}
}
