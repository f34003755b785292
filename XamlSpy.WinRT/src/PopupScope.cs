using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media;

/// <summary>
/// The overlays of the app window: a popup laid over the whole window holds the selection
/// highlight, the rulers, the guides, the message bar and the tab. The scope follows the window
/// content (its root), keeps the popup sized to the window and routes pointer input to the
/// overlays.
/// </summary>
sealed partial class PopupScope : IDisposable
{
    static PopupScope current;

    readonly Window window;
    readonly CoreDispatcher dispatcher;
    readonly Popup popup;
    readonly Grid panel;
    readonly TabCommands commands;
    readonly SelectionOverlay adorner;
    readonly RulerOverlay rulers;
    readonly MessageHost messageHost;
    readonly DraggableTabHost tab;
    readonly VirtualFileSystem virtualFileSystem = new VirtualFileSystem();
    LineOverlayCanvas guides;

    /// <summary>
    /// The window content, the root of the inspected tree.
    /// </summary>
    UIElement rootElement;

    PopupScope(Window window)
    {
        this.window = window;
        this.dispatcher = window.Dispatcher;
        this.panel = new Grid();
        this.popup = new Popup { Child = this.panel };
        this.commands = new TabCommands(this);
        // Created in drawing order: the tab is on top of everything.
        this.adorner = Attach(new SelectionOverlay(this));
        this.rulers = Attach(new RulerOverlay(this));
        this.messageHost = Attach(new MessageHost(this));
        this.tab = Attach(new DraggableTabHost(this));

        this.window.SizeChanged += OnWindowSizeChanged;
        this.window.Closed += OnWindowClosed;
        this.window.CoreWindow.PointerMoved += OnPointerMoved;
        this.window.CoreWindow.PointerPressed += OnPointerPressed;
        // Layout runs whenever the window content changes, so the root is checked on each pass.
        this.panel.LayoutUpdated += delegate { UpdateRoot(); };
        UpdateSize();
        this.popup.IsOpen = true;
        UpdateRoot();
    }

    public static IEnumerable<PopupScope> Scopes { get
        {
            yield return PopupScope.GetScope();
        } }

    /// <summary>
    /// The scope of the app window, created on first use (on the UI thread).
    /// </summary>
    public static PopupScope GetScope()
    {
        if (current == null)
            current = new PopupScope(Window.Current);
        return current;
    }

    /// <summary>
    /// The scope whose tree holds the element, or null for an element outside it.
    /// </summary>
    public static PopupScope GetScope(DependencyObject element)
    {
        var scope = GetScope();
        var root = TreeEnumerables.GetRootAncestor(element);
        if ((object)root == scope.rootElement || root is Popup)
            return scope;
        return null;
    }

    public static IEnumerable<PopupScope> GetScopes()
    {
        return Scopes;
    }

    public CoreDispatcher GetDispatcher()
    {
        return this.dispatcher;
    }

    public FrameworkElement GetRootElement()
    {
        return this.rootElement as FrameworkElement;
    }

    /// <summary>
    /// The size of the window the overlays cover.
    /// </summary>
    public Size GetSize()
    {
        return new Size(this.panel.Width, this.panel.Height);
    }

    public SelectionOverlay GetAdorner()
    {
        return this.adorner;
    }

    public RulerOverlay GetRulers()
    {
        return this.rulers;
    }

    /// <summary>
    /// The guides are built when first asked for; the scope of the app window shows the default
    /// guides (preview), any other scope starts from the guides of the app window.
    /// </summary>
    public LineOverlayCanvas GetGuides()
    {
        if (this.guides == null)
        {
            var guides = new LineOverlayCanvas(this, this == current);
            guides.AttachTo(this.panel);
            // Drawn under the other overlays.
            Canvas.SetZIndex(guides.GetContent(), -1);
            this.guides = guides;
        }
        return this.guides;
    }

    public MessageHost GetMessageHost()
    {
        return this.messageHost;
    }

    public DraggableTabHost GetNotificationTab()
    {
        return this.tab;
    }

    public VirtualFileSystem GetVirtualFileSystem()
    {
        return this.virtualFileSystem;
    }

    public TabCommands GetCommands()
    {
        return this.commands;
    }

    public IEnumerable<UIElement> GetRootAndPopups(bool hitTestableOnly)
    {
        // With no root, neither the root nor any popups are yielded.
        if (rootElement == null)
            yield break;

        yield return rootElement;

        // The root always comes first, then the popups from GetPopups in the order it returns them.
        foreach (Popup popup in GetPopups(hitTestableOnly))
            yield return popup;
    }

    /// <summary>
    /// The open popups of the window, without the scope's own; with hitTestableOnly, only those
    /// whose child can take input.
    /// </summary>
    IEnumerable<Popup> GetPopups(bool hitTestableOnly)
    {
        return VisualTreeHelper.GetOpenPopups(this.window)
            .Where(p => p != this.popup)
            .Where(p => !hitTestableOnly || (p.Child != null && p.Child.IsHitTestVisible && p.Child.Visibility == Visibility.Visible));
    }

    T Attach<T>(T overlay) where T : HostedElementBase
    {
        overlay.AttachTo(this.panel);
        return overlay;
    }

    IEnumerable<HostedElementBase> GetOverlays()
    {
        yield return this.adorner;
        yield return this.rulers;
        yield return this.messageHost;
        yield return this.tab;
        if (this.guides != null)
            yield return this.guides;
    }

    /// <summary>
    /// Follows a new window content: the selection watches its layout, and the overlays hear
    /// when it is loaded.
    /// </summary>
    void UpdateRoot()
    {
        var root = this.window.Content;
        if (root == this.rootElement)
            return;
        var old = this.rootElement as FrameworkElement;
        if (old != null)
            old.Loaded -= OnRootLoaded;
        this.rootElement = root;
        var element = root as FrameworkElement;
        if (element != null)
            element.Loaded += OnRootLoaded;
        this.adorner.ReplaceLayoutWatch(old, element);
        NotifyHostLoaded();
    }

    void OnRootLoaded(object sender, RoutedEventArgs args)
    {
        NotifyHostLoaded();
    }

    void NotifyHostLoaded()
    {
        foreach (var overlay in GetOverlays())
            overlay.HostLoaded();
    }

    void UpdateSize()
    {
        var bounds = this.window.Bounds;
        this.panel.Width = bounds.Width;
        this.panel.Height = bounds.Height;
    }

    void OnWindowSizeChanged(object sender, WindowSizeChangedEventArgs args)
    {
        UpdateSize();
    }

    void OnWindowClosed(object sender, CoreWindowEventArgs args)
    {
        Dispose();
    }

    /// <summary>
    /// A move may select the element under the pointer (Ctrl+Shift) and moves the ruler markers,
    /// which also show the edges of the selected element.
    /// </summary>
    void OnPointerMoved(CoreWindow sender, PointerEventArgs args)
    {
        var position = args.CurrentPoint.Position;
        this.adorner.TrySelectAt(position, this.adorner.GetSelected());
        this.rulers.UpdateMarkers(position, this.adorner.GetSelected());
    }

    /// <summary>
    /// A press anywhere brings the tab back into view.
    /// </summary>
    void OnPointerPressed(CoreWindow sender, PointerEventArgs args)
    {
        this.tab.OnOverlayPressed(args.CurrentPoint.Position, this.adorner.GetSelected());
    }

    public void Dispose()
    {
        this.window.SizeChanged -= OnWindowSizeChanged;
        this.window.Closed -= OnWindowClosed;
        this.window.CoreWindow.PointerMoved -= OnPointerMoved;
        this.window.CoreWindow.PointerPressed -= OnPointerPressed;
        var root = this.rootElement as FrameworkElement;
        if (root != null)
            root.Loaded -= OnRootLoaded;
        this.adorner.ReplaceLayoutWatch(root, null);
        this.popup.IsOpen = false;
        if (current == this)
            current = null;
    }
}
