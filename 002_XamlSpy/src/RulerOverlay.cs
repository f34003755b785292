/*
 * Draws measuring rulers over the host: a vertical ruler along the left edge and a horizontal one
 * along the top, each with a highlight strip under it. Their markers move to follow a pointer
 * location and the bounds of a chosen element. Attaching to or detaching from the host rebuilds
 * the canvas through UpdateAdorners, which creates the ruler grid only while the overlay is
 * visible. CreateRuler is what assigns every marker field, so UpdateRulers depends on a build
 * having happened, and it returns early when the overlay is not visible.
 */
using FirstFloor.XamlSpy.UI;
using FirstFloor.XamlSpy.UI.Controls;
using Windows.UI.Xaml;

internal sealed class RulerOverlay : ElementBase {
    public static readonly Windows.UI.Color DarkColor = Windows.UI.Color.FromArgb(255, 42, 42, 42);
    /// <summary>
    /// Fill colour of the strip that CreateControl draws under each ruler.
    /// </summary>
    public static readonly Windows.UI.Color HighlightColor = Windows.UI.Color.FromArgb(255, 247, 255, 168);
    /// <summary>
    /// Markers that follow the pointer: rulerX goes on the top ruler and rulerY on the left one,
    /// and CreateRuler draws both in red.
    /// </summary>
    private RulerMarker rulerX;
    private RulerMarker rulerY;
    /// <summary>
    /// Edge markers for the chosen element's bounds. The X pair goes on the top ruler at the left
    /// and right edges, and the Y pair goes on the left ruler at the top and bottom edges.
    /// </summary>
    private RulerMarker rulerX1;
    private RulerMarker rulerX2;
    private RulerMarker rulerY1;
    private RulerMarker rulerY2;
    private RulerMarker rulerMarkerY1;
    private RulerMarker rulerMarkerY2;
    /// <summary>
    /// Markers with no line that sit at the middle of the element's span and show its width or
    /// height rather than a coordinate.
    /// </summary>
    private RulerMarker rulerMarkerXWidth;
    private RulerMarker rulerMarkerYHeight;
    internal RulerOverlay(GridHost owner)
    : base(owner) {
    }
    /// <summary>
    /// Rebuilding on attach makes the new rulers read the host's current arrange size and
    /// visibility.
    /// </summary>
    protected override void OnAttachedToHost() {
        this.UpdateAdorners();
    }
    internal void UpdateRulers(Windows.Foundation.Point location, Windows.UI.Xaml.FrameworkElement element) {
        // A hidden overlay has no ruler on the canvas, so marker updates are skipped.
        if (!this.IsVisible()) {
            return;
        }
        this.rulerX.Position = location.X;
        // Pointer coordinates are formatted with the decoded format string and the invariant
        // culture, so the label does not change with the user's locale.
        this.rulerX.Text = location.X.ToString(StringDecoder.Decode(-1650831068), global::System.Globalization.CultureInfo.InvariantCulture);
        this.rulerY.Position = location.Y;
        this.rulerY.Text = location.Y.ToString(StringDecoder.Decode(-1650831068), global::System.Globalization.CultureInfo.InvariantCulture);
        // When element is null, the element markers keep their last values and only the pointer
        // markers move.
        if (element != null) {
            Windows.Foundation.Rect bounds;
            // The Rect is relative to the design surface, and each of its edges feeds both the
            // position and the label of a marker below.
            this.GetOwner().GetDesignSurface().TryGetRelativePosition(element, out bounds);
            this.rulerX1.Position = bounds.Left;
            this.rulerX1.Text = bounds.Left.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            this.rulerY1.Position = bounds.Top;
            this.rulerY1.Text = bounds.Top.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            this.rulerMarkerY1.Position = bounds.Top;
            this.rulerMarkerY1.Text = bounds.Top.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            this.rulerX2.Position = bounds.Right;
            this.rulerX2.Text = bounds.Right.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            this.rulerY2.Position = bounds.Bottom;
            this.rulerY2.Text = bounds.Bottom.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            this.rulerMarkerY2.Position = bounds.Bottom;
            this.rulerMarkerY2.Text = bounds.Bottom.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            // The width marker sits at the horizontal midpoint and shows the span. Left 10 and
            // Right 110 give Position 60 and a formatted value of 100. The height marker does the
            // same with Top and Bottom.
            this.rulerMarkerXWidth.Position = (bounds.Left + bounds.Right) / 2d;
            this.rulerMarkerXWidth.Text = string.Format(StringDecoder.Decode(-1650825529), bounds.Right - bounds.Left);
            this.rulerMarkerYHeight.Position = (bounds.Top + bounds.Bottom) / 2d;
            this.rulerMarkerYHeight.Text = string.Format(StringDecoder.Decode(-1650825529), bounds.Bottom - bounds.Top);
        }
    }
    /// <summary>
    /// Detaching also runs UpdateAdorners, which clears the canvas first; whether a new ruler is
    /// added then depends on IsVisible at that moment.
    /// </summary>
    protected override void OnDetachedFromHost() {
        this.UpdateAdorners();
    }
    private void UpdateAdorners() {
        // Clearing first keeps repeated attach and detach calls from stacking several ruler grids
        // on the canvas.
        this.GetCanvas().Children.Clear();
        if (this.IsVisible()) {
            this.GetCanvas().Children.Add(this.CreateRuler());
        }
    }
    /// <summary>
    /// Builds one grid that holds both rulers and assigns all the marker fields. Each call replaces
    /// the earlier markers, so grids built by previous calls no longer receive updates from
    /// UpdateRulers.
    /// </summary>
    private Windows.UI.Xaml.Controls.Grid CreateRuler() {
        var grid = new Windows.UI.Xaml.Controls.Grid();
        // The grid is not hit-testable, so pointer input passes through to the elements beneath
        // it, and BitmapCache lets its rendered content be cached as a bitmap.
        grid.IsHitTestVisible = false;
        grid.CacheMode = new Windows.UI.Xaml.Media.BitmapCache();
        var hGrid = new Windows.UI.Xaml.Controls.Grid();
        var vGrid = new Windows.UI.Xaml.Controls.Grid();
        // hGrid is added before vGrid. CreateControl puts both highlight strips into hGrid and
        // both rulers into vGrid, so the strips render under the rulers.
        grid.Children.Add(hGrid);
        grid.Children.Add(vGrid);
        // The left-docked ruler measures vertical positions and gets the Y markers; the top-docked
        // ruler gets the X markers.
        var hControl = this.CreateControl(FirstFloor.XamlSpy.UI.Dock.Left, hGrid, vGrid);
        var vControl = this.CreateControl(FirstFloor.XamlSpy.UI.Dock.Top, hGrid, vGrid);
        var rulerMarkerBackground = Windows.UI.Color.FromArgb(255, 89, 139, 235);
        this.rulerX = new RulerMarker(null, true, true) {
            Background = Windows.UI.Colors.Red,
            Foreground = Windows.UI.Colors.White,
        };
        this.rulerY = new RulerMarker(null, true, true) {
            Background = Windows.UI.Colors.Red,
            Foreground = Windows.UI.Colors.White,
        };
        this.rulerX1 = new RulerMarker(null, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Left,
        };
        this.rulerX2 = new RulerMarker(this.rulerX1, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Right,
        };
        this.rulerY1 = new RulerMarker(null, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Right,
        };
        this.rulerY2 = new RulerMarker(this.rulerY1, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Left,
        };
        this.rulerMarkerY1 = new RulerMarker(null, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Left,
        };
        this.rulerMarkerY2 = new RulerMarker(this.rulerMarkerY1, true, true) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            TextAlignment = HorizontalAlignment.Right,
        };
        this.rulerMarkerXWidth = new RulerMarker(null, false, false) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            LineVisibility = Windows.UI.Xaml.Visibility.Collapsed,
        };
        this.rulerMarkerYHeight = new RulerMarker(null, false, false) {
            Background = rulerMarkerBackground,
            Foreground = Windows.UI.Colors.White,
            LineVisibility = Windows.UI.Xaml.Visibility.Collapsed,
        };
        hControl.Markers.Add(this.rulerY1);
        hControl.Markers.Add(this.rulerY2);
        hControl.Markers.Add(this.rulerMarkerYHeight);
        hControl.Markers.Add(this.rulerY);
        vControl.Markers.Add(this.rulerX1);
        vControl.Markers.Add(this.rulerX2);
        vControl.Markers.Add(this.rulerMarkerXWidth);
        vControl.Markers.Add(this.rulerX);
        return grid;
    }
    /// <summary>
    /// Creates a ruler and its highlight strip sized to the owner's arrange size, then narrows the
    /// docked dimension of both to 16. The background goes into backgroundPanel and the
    /// control into controlPanel.
    /// </summary>
    private FirstFloor.XamlSpy.UI.Controls.RulerControl CreateControl(FirstFloor.XamlSpy.UI.Dock dock, Windows.UI.Xaml.Controls.Panel backgroundPanel, Windows.UI.Xaml.Controls.Panel controlPanel) {
        // The ruler starts at the full arrange size with matching maxima, and the branch below
        // overwrites only the docked dimension. For an 800x600 host with Dock.Left, the ruler ends
        // 16 wide and 600 high, and the 16-wide strip stretches vertically.
        var size = this.GetOwner().GetArrangeSize();
        RulerControl control = new RulerControl {
            FontFamily = new Windows.UI.Xaml.Media.FontFamily(StringDecoder.Decode(-1650832893)),
            FontSize = 9,
            Dock = dock,
            Width = size.Width,
            Height = size.Height,
            MaxWidth = size.Width,
            MaxHeight = size.Height,
        };
        var background = new Windows.UI.Xaml.Shapes.Rectangle {
            Fill = new Windows.UI.Xaml.Media.SolidColorBrush(HighlightColor),
        };
        if (dock == FirstFloor.XamlSpy.UI.Dock.Left) {
            background.HorizontalAlignment = control.HorizontalAlignment = HorizontalAlignment.Left;
            background.VerticalAlignment = control.VerticalAlignment = VerticalAlignment.Stretch;
            background.Width = control.Width = 16;
        }
        else if (dock == FirstFloor.XamlSpy.UI.Dock.Top) {
            background.HorizontalAlignment = control.HorizontalAlignment = HorizontalAlignment.Stretch;
            background.VerticalAlignment = control.VerticalAlignment = VerticalAlignment.Top;
            background.Height = control.Height = 16;
        }
        else if (dock == FirstFloor.XamlSpy.UI.Dock.Right) {
            background.HorizontalAlignment = control.HorizontalAlignment = HorizontalAlignment.Right;
            background.VerticalAlignment = control.VerticalAlignment = VerticalAlignment.Stretch;
            background.Width = control.Width = 16;
        }
        else {
            background.HorizontalAlignment = control.HorizontalAlignment = HorizontalAlignment.Stretch;
            background.VerticalAlignment = control.VerticalAlignment = VerticalAlignment.Bottom;
            background.Height = control.Height = 16;
        }
        backgroundPanel.Children.Add(background);
        controlPanel.Children.Add(control);
        return control;
    }
}
