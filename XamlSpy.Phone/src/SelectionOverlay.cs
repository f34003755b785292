/*
 * Draws the selection marker for one page and lets the user pick elements with the pointer.
 * Activate turns on selection mode, which makes the overlay canvas catch input: moves select the
 * element underneath, and a press selects it and ends the mode. The chosen element is held weakly.
 * Drawing maps its outline into the page root's coordinates and builds a styled polygon,
 * optionally with a tooltip label and a connector line. Layout changes on the watched element
 * redraw only when the mapped outline moves, and choosing an element on one page clears the
 * selection on every other page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Services;

internal sealed partial class SelectionOverlay : OverlayBase {
    /// <summary>
    /// Weak, so the overlay never keeps a selected element alive; GetTargetElement returns null
    /// once the element has been collected.
    /// </summary>
    private WeakReference targetReference;
    /// <summary>
    /// The last polygon drawn; OnLayoutUpdated compares its points with a fresh mapping to decide
    /// whether to redraw.
    /// </summary>
    private Polygon selectionPolygon;
    private Canvas canvas;
    /// <summary>
    /// True from Activate until the next press; the mouse handlers ignore input at all other times.
    /// </summary>
    private bool isSelecting;
    private UIService uiService;
    private SelectionTracker tracker = new SelectionTracker();

    public SelectionOverlay(ContentPage page) : base(page) {
        canvas = new Canvas();
        // The canvas starts click-through, so the page below stays usable until selection mode is
        // turned on.
        canvas.IsHitTestVisible = false;
        canvas.Background = new SolidColorBrush(Colors.Transparent);
        canvas.MouseLeftButtonDown += OnMouseLeftButtonDown;
        canvas.MouseMove += OnMouseMove;
        GetGrid().Children.Add(canvas);
        SetVisible(true);
    }

    /// <summary>
    /// Looked up once through the registrar and then cached; if the lookup returns null, it is
    /// tried again on the next call.
    /// </summary>
    private UIService GetUIService() {
        if (uiService == null) {
            uiService = RegistrationService.GetInstance().GetRegistrar().GetServiceHost().GetService<UIService>();
        }
        return uiService;
    }

    private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
        // GetPosition(null) gives coordinates relative to the application root, which is what the
        // host-coordinate hit test below expects.
        CompleteSelection(e.GetPosition(null));
    }

    private void OnMouseMove(object sender, MouseEventArgs e) {
        // While selecting, every move selects whatever is under the pointer, so the marker follows
        // the pointer before the press.
        PreviewSelection(e.GetPosition(null));
    }

    /// <summary>
    /// A press while selecting picks the element under the pointer and leaves selection mode;
    /// outside selection mode it does nothing.
    /// </summary>
    private void CompleteSelection(Point position) {
        if (isSelecting) {
            SelectElementAt(position);
            SetSelecting(false);
        }
    }

    private void PreviewSelection(Point position) {
        if (isSelecting) {
            SelectElementAt(position);
        }
    }

    /// <summary>
    /// Each popup is replaced by its child, and the list is reversed so that roots enumerated last
    /// are hit-tested first.
    /// </summary>
    private IEnumerable<UIElement> GetRootElements() {
        return GetContext().EnumerateElements(true)
            .Select(DelegateCache.ToPopupSelector ?? (DelegateCache.ToPopupSelector = new Func<UIElement, Pair<UIElement, Popup>>(DelegateCache.Instance.CreatePair)))
            .Select(DelegateCache.ToElementSelector ?? (DelegateCache.ToElementSelector = new Func<Pair<UIElement, Popup>, UIElement>(DelegateCache.Instance.GetElement)))
            .Reverse();
    }

    private FrameworkElement FindElementAt(Point position) {
        foreach (UIElement root in GetRootElements()) {
            HitTestState state = new HitTestState();
            state.Element = root;
            UIElement[] hits = VisualTreeHelper.FindElementsInHostCoordinates(position, state.Element).ToArray();
            // The first root with any hit ends the search. Its first hit-test-visible framework
            // element is returned, or null if none of its hits qualifies, and later roots are not
            // tried.
            if (hits != null && hits.Length != 0) {
                return (FrameworkElement)hits.FirstOrDefault(new Func<UIElement, bool>(state.IsSelectable));
            }
        }
        return null;
    }

    private void SetSelecting(bool selecting) {
        isSelecting = selecting;
        if (!selecting) {
            // Back to click-through, so input reaches the page again.
            canvas.IsHitTestVisible = false;
            canvas.Background = new SolidColorBrush(Colors.Transparent);
            GetContext().GetHintPresenter().HideHint();
            return;
        }
        GetContext().GetHintPresenter().SetExpanded(false);
        GetContext().GetHintPresenter().ShowHint(StringTable.Get(342499124));
        // With a transparent, non-null background the canvas catches pointer input over its whole
        // area, so the elements below receive none while selecting.
        canvas.IsHitTestVisible = true;
    }

    private void SelectElementAt(Point position) {
        FrameworkElement element = FindElementAt(position);
        if (element != null) {
            // The chosen element is handed to the UI service together with this page.
            GetUIService().SelectElement(GetContext(), element, true);
        }
    }

    /// <summary>
    /// Moves the LayoutUpdated subscription from the old element to the new one; either argument
    /// may be null.
    /// </summary>
    internal void ReattachLayoutHandler(FrameworkElement oldElement, FrameworkElement newElement) {
        if (oldElement != null) {
            oldElement.LayoutUpdated -= OnLayoutUpdated;
        }
        if (newElement != null) {
            newElement.LayoutUpdated += OnLayoutUpdated;
        }
    }

    internal void SelectIfEnabled(Point position, FrameworkElement element) {
        // Selects the element under the point only when the app-wide setting allows selection.
        if (SpySettings.IsSelectionEnabled()) {
            SelectElementAt(position);
        }
    }

    protected override void OnRefresh() {
        RefreshOverlay();
    }

    private void OnLayoutUpdated(object sender, EventArgs e) {
        // LayoutUpdated fires often, so a hidden overlay skips all work and a visible one redraws
        // only when the mapped outline has changed.
        if (!IsVisible()) {
            return;
        }
        FrameworkElement target = GetTargetElement();
        if (target != null && DependencyHelper.IsInVisualTree(target) && selectionPolygon != null) {
            Rect bounds;
            PointCollection points = GetTransformedPoints(target, out bounds);
            // Points are compared exactly, so any sub-unit shift of the element triggers a full
            // redraw.
            if (!PointsEqual(points, selectionPolygon.Points)) {
                RefreshOverlay();
            }
        }
    }

    public FrameworkElement GetTargetElement() {
        if (targetReference != null && targetReference.IsAlive) {
            return (FrameworkElement)targetReference.Target;
        }
        return null;
    }

    public void SetTargetElement(FrameworkElement element) {
        // Choosing the element that is already selected returns early and draws nothing.
        if (GetTargetElement() == element) {
            return;
        }
        if (element != null) {
            targetReference = new WeakReference(element);
            // Only one page shows a selection at a time: every other page's overlay is cleared
            // when a new element is chosen.
            foreach (ContentPage page in ContentPage.EnumerateScopes()) {
                if (page != GetContext()) {
                    page.GetSelectionOverlay().SetTargetElement(null);
                }
            }
        } else {
            targetReference = null;
        }
        // For null this only clears the canvas.
        DrawOverlay(element);
    }

    public void RefreshOverlay() {
        FrameworkElement target = GetTargetElement();
        if (target != null) {
            DrawOverlay(target);
        }
    }

    public void Activate() {
        SetSelecting(true);
    }

    /// <summary>
    /// Keeps the colour's RGB and replaces its alpha; for example, alpha 68 gives about a quarter
    /// of full opacity.
    /// </summary>
    public static SolidColorBrush CreateFillBrush(Color color, byte alpha) {
        return new SolidColorBrush(ColorConverter.FromArgb(alpha, color.R, color.G, color.B));
    }

    private void DrawOverlay(FrameworkElement element) {
        // Everything drawn before is discarded first, so each call rebuilds the polygon and the
        // tooltip from scratch.
        canvas.Children.Clear();
        if (IsVisible() && element != null) {
            SelectionSettings settings = GetUIService().GetSelectionSettings();
            Rect bounds;
            selectionPolygon = CreateSelectionPolygon(element, settings, out bounds);
            if (settings.ShowTooltip) {
                string sourceInfo = XamlMetadata.GetSourceInfo(element);
                string text = element.GetType().Name;
                string name = DependencyHelper.GetName(element);
                // The name is added only when the element has one, and the file and line only when
                // the element's source metadata parses into a location.
                if (!string.IsNullOrEmpty(name)) {
                    text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(342494397), text, name);
                }
                SourceLocation location;
                if (SourceLocation.TryParse(sourceInfo, out location)) {
                    text = string.Format(CultureInfo.InvariantCulture, StringTable.Get(342494413), text, location.GetFileName(), location.GetLineNumber());
                }
                TextBlock label = new TextBlock {
                    Foreground = new SolidColorBrush(Colors.White),
                    FontFamily = new FontFamily(StringTable.Get(342495913)),
                    FontSize = 11d,
                    Margin = new Thickness(3d),
                    Text = text
                };
                // Measuring with unbounded space gives the label its natural size. The 6 added to
                // each dimension covers the 3-unit margin on both sides.
                label.Measure(new Size(double.MaxValue, double.MaxValue));
                double labelWidth = label.ActualWidth + 6d;
                double labelHeight = label.ActualHeight + 6d;
                // By default the label's left edge sits at the element's horizontal centre, 25
                // units below its bottom. For example, Left 100, Width 50 and Bottom 200 put the
                // label at (125, 225) and start the line at (125, 200).
                double labelX = bounds.Left + bounds.Width / 2d;
                double labelY = bounds.Bottom + 25d;
                double anchorX = bounds.Left + bounds.Width / 2d;
                double anchorY = bounds.Bottom;
                // If the label would pass the bottom of the overlay, it moves 25 units above the
                // element, clamped at 0, and the line starts at the element's top.
                if (labelY + labelHeight > GetSize().Height) {
                    anchorY = bounds.Top;
                    labelY = Math.Max(0d, bounds.Top - 25d - labelHeight);
                }
                // If the label would pass the right edge, it moves to end at the element's left
                // edge, clamped at 0. The line starts at that left edge only when the label's
                // centre ends up to the left of it.
                if (labelX + labelWidth > GetSize().Width) {
                    labelX = Math.Max(0d, bounds.Left - labelWidth);
                    if (labelX + labelWidth / 2d < bounds.Left) {
                        anchorX = bounds.Left;
                    }
                }
                // A negative x remains only when the element's centre lies left of the overlay;
                // the label and the line then start at the element's right edge.
                if (labelX < 0d) {
                    anchorX = bounds.Right;
                    labelX = bounds.Right;
                }
                SolidColorBrush brush = settings.GetSelectionBrush();
                Border tooltip = new Border {
                    Background = brush,
                    IsHitTestVisible = false,
                    RenderTransform = new TranslateTransform { X = labelX, Y = labelY },
                    Child = label
                };
                // The line runs from the anchor on the element to the label's centre. It is added
                // before the border so the label covers the line's end.
                Line connector = new Line {
                    Stroke = brush,
                    StrokeThickness = 1d,
                    X1 = anchorX,
                    Y1 = anchorY,
                    X2 = labelX + labelWidth / 2d,
                    Y2 = labelY + labelHeight / 2d
                };
                canvas.Children.Add(connector);
                canvas.Children.Add(tooltip);
            }
            // Added last so the outline draws above the tooltip and the line.
            canvas.Children.Add(selectionPolygon);
        }
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e) {
        RefreshOverlay();
    }

    private bool PointsEqual(PointCollection first, PointCollection second) {
        if (first.Count != second.Count) {
            return false;
        }
        for (int i = 0; i < first.Count; i++) {
            if (first[i] != second[i]) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the element's outline in the page root's coordinates together with its bounding box.
    /// The points are empty and the bounds zero when the element is not in the visual tree or the
    /// page has no root.
    /// </summary>
    internal PointCollection GetTransformedPoints(FrameworkElement element, out Rect bounds) {
        PointCollection points = new PointCollection();
        Popup popup = element as Popup;
        // A popup with a child is outlined through that child.
        if (popup != null && popup.Child != null) {
            element = (FrameworkElement)popup.Child;
        }
        if (!DependencyHelper.IsInVisualTree(element) || GetContext().GetRootVisual() == null) {
            bounds = default(Rect);
            return points;
        }
        double minX = double.MaxValue;
        double maxX = double.MinValue;
        double minY = double.MaxValue;
        double maxY = double.MinValue;
        try {
            FrameworkElement root = GetContext().GetRootVisual();
            GeneralTransform transform = element.TransformToVisual(root);
            foreach (Point point in GetBoundingPoints(element)) {
                Point transformed = transform.Transform(point);
                // In right-to-left layout, x is mirrored across the root's width; with width 480,
                // x 100 becomes 380.
                if (root.FlowDirection == FlowDirection.RightToLeft) {
                    transformed = new Point(root.ActualWidth - transformed.X, transformed.Y);
                }
                minX = Math.Min(transformed.X, minX);
                maxX = Math.Max(transformed.X, maxX);
                minY = Math.Min(transformed.Y, minY);
                maxY = Math.Max(transformed.Y, maxY);
                points.Add(transformed);
            }
            // Bounds are truncated to whole units: corners from (10.7, 5.2) to (50.7, 25.2) give x
            // 10, y 5, width 40 and height 20.
            bounds = new Rect((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
        } catch (Exception) {
            // If the mapping throws, the bounds fall back to zero and the points gathered so far
            // are returned.
            bounds = default(Rect);
        }
        return points;
    }

    /// <summary>
    /// Polygons and polylines use their own points, and a line uses the box spanned by its two
    /// endpoints. Anything else uses a rectangle of its render size, falling back to its actual
    /// size for any render dimension that is zero.
    /// </summary>
    private static PointCollection GetBoundingPoints(FrameworkElement element) {
        Polygon polygon = element as Polygon;
        if (polygon != null) {
            return polygon.Points;
        }
        Polyline polyline = element as Polyline;
        if (polyline != null) {
            return polyline.Points;
        }
        PointCollection points = new PointCollection();
        Line line = element as Line;
        if (line != null) {
            points.Add(new Point(line.X1, line.Y1));
            points.Add(new Point(line.X2, line.Y1));
            points.Add(new Point(line.X2, line.Y2));
            points.Add(new Point(line.X1, line.Y2));
        } else {
            Point origin = default(Point);
            Size size = element.RenderSize;
            if (size.Width == 0d && !double.IsInfinity(element.ActualWidth)) {
                size.Width = element.ActualWidth;
            }
            if (size.Height == 0d && !double.IsInfinity(element.ActualHeight)) {
                size.Height = element.ActualHeight;
            }
            Glyphs glyphs = element as Glyphs;
            if (glyphs != null) {
                // For glyphs the rectangle starts at the glyph origin raised by the element's
                // height.
                origin = new Point(glyphs.OriginX, glyphs.OriginY - glyphs.ActualHeight);
            }
            points.Add(origin);
            points.Add(new Point(origin.X + size.Width, origin.Y));
            points.Add(new Point(origin.X + size.Width, origin.Y + size.Height));
            points.Add(new Point(origin.X, origin.Y + size.Height));
        }
        return points;
    }

    /// <summary>
    /// The stroke follows the border setting. None draws no stroke, Thick draws a 3-unit dash of 2
    /// on and 1 off, and Thin draws a 1-unit dash of 4 on and 3 off. Any other value keeps the
    /// default thickness and no dashes.
    /// </summary>
    private Polygon CreateSelectionPolygon(FrameworkElement element, SelectionSettings settings, out Rect bounds) {
        TransformGroup transforms = new TransformGroup();
        SolidColorBrush brush = settings.GetSelectionBrush();
        Polygon polygon = new Polygon {
            Points = GetTransformedPoints(element, out bounds),
            Stroke = brush,
            StrokeLineJoin = PenLineJoin.Round,
            IsHitTestVisible = false,
            RenderTransform = transforms
        };
        if (settings.BorderThickness == SelectionBorderThickness.None) {
            polygon.StrokeThickness = 0d;
        } else if (settings.BorderThickness == SelectionBorderThickness.Thick) {
            polygon.StrokeThickness = 3d;
            polygon.StrokeDashArray.Add(2d);
            polygon.StrokeDashArray.Add(1d);
        } else if (settings.BorderThickness == SelectionBorderThickness.Thin) {
            polygon.StrokeThickness = 1d;
            polygon.StrokeDashArray.Add(4d);
            polygon.StrokeDashArray.Add(3d);
            // The half-unit shift centres the 1-unit stroke on pixel rows and columns, so it is
            // not blurred across two.
            transforms.Children.Add(new TranslateTransform { X = 0.5, Y = 0.5 });
        }
        if (settings.Fill) {
            polygon.Fill = CreateFillBrush(brush.Color, 68);
        }
        // The animated value runs from the dash pattern's total length (3 for Thick, 7 for Thin)
        // down to 0 every 0.3 seconds, repeating forever. It is skipped when there is no stroke.
        if (settings.Animate && settings.BorderThickness != SelectionBorderThickness.None) {
            DoubleAnimation animation = new DoubleAnimation();
            Storyboard.SetTarget(animation, polygon);
            Storyboard.SetTargetProperty(animation, new PropertyPath(StringTable.Get(342495343), new object[0]));
            animation.From = polygon.StrokeDashArray.Sum();
            animation.To = 0d;
            animation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            animation.AutoReverse = false;
            animation.RepeatBehavior = RepeatBehavior.Forever;
            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(animation);
            BeginStoryboard beginStoryboard = new BeginStoryboard();
            beginStoryboard.Storyboard = storyboard;
            // The storyboard is attached to the polygon as a trigger rather than started here, so
            // the polygon itself starts it when the trigger fires.
            EventTrigger trigger = new EventTrigger();
            trigger.Actions.Add(beginStoryboard);
            polygon.Triggers.Add(trigger);
        }
        return polygon;
    }

    [Serializable]
    private sealed partial class DelegateCache {
        /// <summary>
        /// Built on first use and reused by GetRootElements on every later call.
        /// </summary>
        public static Func<UIElement, Pair<UIElement, Popup>> ToPopupSelector;
        public static Func<Pair<UIElement, Popup>, UIElement> ToElementSelector;
        public static readonly DelegateCache Instance = new DelegateCache();
        public DelegateCache() {
        }

        public Pair<UIElement, Popup> CreatePair(UIElement element) {
            return new Pair<UIElement, Popup>(element, element as Popup);
        }

        /// <summary>
        /// A popup is hit-tested through its child, since the popup itself has no area.
        /// </summary>
        public UIElement GetElement(Pair<UIElement, Popup> pair) {
            return pair.Item2() != null ? pair.Item2().Child : pair.Item1();
        }
    }

    private sealed partial class HitTestState {
        public UIElement Element;
        public HitTestState() {
        }

        /// <summary>
        /// Hit-testable framework elements can be selected.
        /// </summary>
        public bool IsSelectable(UIElement element) {
            return element is FrameworkElement && element.IsHitTestVisible;
        }
    }
}
