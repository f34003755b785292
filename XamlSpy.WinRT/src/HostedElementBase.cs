using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

/// <summary>
/// Base of the overlays a PopupScope draws over the app. Each overlay owns a content grid that the
/// scope lays over the whole window; the overlay is active while that grid is visible. The scope
/// calls the hooks: OnAttached once the content is in the scope, OnRefreshed and RefreshIfShown
/// when the overlay is switched on or off, OnHostLoaded when the window content is (re)loaded, and
/// OnHostLayout, RefreshOverlay and RefreshTabLayout when the overlay's size changes.
/// </summary>
abstract class HostedElementBase
{
	public static readonly SolidColorBrush DarkBrush = new SolidColorBrush(Color.FromArgb(255, 42, 42, 42));
	public static readonly SolidColorBrush NormalBrush = new SolidColorBrush(Color.FromArgb(255, 51, 153, 255));
	public static readonly SolidColorBrush WarningBrush = new SolidColorBrush(Color.FromArgb(255, 229, 20, 0));

	readonly PopupScope scope;
	readonly Grid content;

	protected HostedElementBase(PopupScope scope)
	{
		this.scope = scope;
		this.content = new Grid { Visibility = Visibility.Collapsed };
		this.content.SizeChanged += delegate
		{
			OnHostLayout();
			RefreshOverlay();
			RefreshTabLayout();
			OnRefreshed();
		};
	}

	public PopupScope GetScope()
	{
		return this.scope;
	}

	/// <summary>
	/// The panel the overlay draws into.
	/// </summary>
	public FrameworkElement GetContent()
	{
		return this.content;
	}

	public Size GetSize()
	{
		return new Size(this.content.ActualWidth, this.content.ActualHeight);
	}

	public bool IsActive()
	{
		return this.content.Visibility == Visibility.Visible;
	}

	/// <summary>
	/// Shows or hides the overlay; setting the current state again does nothing.
	/// </summary>
	public void SetIsActive(bool active)
	{
		var visibility = active ? Visibility.Visible : Visibility.Collapsed;
		if (this.content.Visibility != visibility)
		{
			this.content.Visibility = visibility;
			OnRefreshed();
			RefreshIfShown();
		}
	}

	/// <summary>
	/// Puts the content into the scope's panel; called by the scope once the overlay is built.
	/// </summary>
	internal void AttachTo(Panel panel)
	{
		panel.Children.Add(this.content);
		OnAttached();
	}

	internal void HostLoaded()
	{
		OnHostLoaded();
		RefreshOverlay();
	}

	protected virtual void OnAttached() { }

	protected virtual void OnRefreshed() { }

	protected virtual void RefreshIfShown() { }

	protected virtual void OnHostLoaded() { }

	protected virtual void OnHostLayout() { }

	protected virtual void RefreshOverlay() { }

	protected virtual void RefreshTabLayout() { }
}
