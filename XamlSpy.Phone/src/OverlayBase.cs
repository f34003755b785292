/// <summary>
/// Base for overlays whose content sits in a Grid created Collapsed, with the owning ContentPage
/// kept for subclasses. SetVisible acts only when Visibility actually changes: it raises
/// VisibilityChanged, then calls OnVisibilityUpdated, so repeating the same value raises nothing.
/// Every SizeChanged of the grid calls OnLayoutUpdated. Both hooks do nothing unless a subclass
/// overrides them. Handlers are added and removed with the same lock-free compare-and-swap loop,
/// and the handler is read into a local before it is called. GetSize reports the grid's actual
/// size, which is zero until layout has run. The two brushes are single static instances shared by
/// every overlay.
/// </summary>
internal abstract class OverlayBase {
    private System.EventHandler visibilityChanged;
    private ContentPage context;
    private System.Windows.Controls.Grid grid;

    public OverlayBase(ContentPage context) {
        this.context = context;
        grid = new System.Windows.Controls.Grid() { Visibility = System.Windows.Visibility.Collapsed };
        grid.SizeChanged += new System.Windows.SizeChangedEventHandler(OnGridSizeChanged);
   }

   public static readonly global::System.Windows.Media.SolidColorBrush AccentBrush = new global::System.Windows.Media.SolidColorBrush(global::System.Windows.Media.Color.FromArgb(255, 51, 153, 255));
   public static readonly global::System.Windows.Media.SolidColorBrush ErrorBrush = new global::System.Windows.Media.SolidColorBrush(global::System.Windows.Media.Color.FromArgb(255, 229, 20, 0));

   ///<summary>Adds a VisibilityChanged event handler.</summary>
   public void AddVisibilityChanged(System.EventHandler handler) {
        System.EventHandler previous;
        System.EventHandler current = visibilityChanged;
        do {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref visibilityChanged, combined, previous);
        } while ((object)current != (object)previous);
   }

   ///<summary>Removes a VisibilityChanged event handler.</summary>
   public void RemoveVisibilityChanged(System.EventHandler handler) {
        System.EventHandler previous;
        System.EventHandler current = visibilityChanged;
        do {
            previous = current;
            System.EventHandler combined = (System.EventHandler)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref visibilityChanged, combined, previous);
        } while ((object)current != (object)previous);
    }
    private void OnGridSizeChanged(object sender, System.Windows.SizeChangedEventArgs args) {
        this.OnLayoutUpdated();
    }

   protected ContentPage GetContext() {
       return context;
   }

   public System.Windows.Controls.Grid GetGrid() {
       return grid;
   }

   public System.Windows.Size GetSize() {
       return new System.Windows.Size(grid.ActualWidth, grid.ActualHeight);
   }

   public bool IsVisible() {
       return grid.Visibility == System.Windows.Visibility.Visible;
   }

   public void SetVisible(bool visible) {
        System.Windows.Visibility visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        if (grid.Visibility != visibility) {
            grid.Visibility = visibility;
            System.EventHandler handler = visibilityChanged;
            if (handler != null) {
            handler(this, System.EventArgs.Empty);
                }
            this.OnVisibilityUpdated();
        }
    }
    protected virtual void OnLayoutUpdated() {
   }

   protected virtual void OnVisibilityUpdated() {
    }

    /// <summary>
    /// Whether the page has a root visual to draw over.
    /// </summary>
    public bool HasRoot() {
        return context.GetRootVisual() != null;
    }

    /// <summary>
    /// The size of the page's root visual.
    /// </summary>
    public System.Windows.Size GetRootSize() {
        System.Windows.FrameworkElement root = context.GetRootVisual();
        return new System.Windows.Size(root.ActualWidth, root.ActualHeight);
    }

    /// <summary>
    /// Redraws after the page navigated to (true) or away from (false) its content.
    /// </summary>
    public void Refresh(bool navigatedTo) {
        if (navigatedTo) {
            this.RefreshOnNavigatedTo();
        } else {
            this.RefreshOnNavigatedFrom();
        }
    }

    protected virtual void RefreshOnNavigatedTo() {
        this.OnRefresh();
    }

    protected virtual void RefreshOnNavigatedFrom() {
        this.OnRefresh();
    }

    protected virtual void OnRefresh() {
    }
}
