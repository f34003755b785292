/*
 * Builds guide shapes from XML held as text, on a canvas layered over the page grid. Render clears
 * the canvas and, unless an earlier render failed, parses the text. A Storyboard root gives global
 * style defaults followed by line and band elements, which are filtered by a resource name chosen
 * from the orientation. A VisualStateGroup root yields one full-span line per VisualTransition.
 * Positions are Dimension values evaluated against span, the root size captured at each render.
 * Rendering runs on navigation and whenever SetXmlText installs different text; a headless overlay
 * starts from embedded fallback XML and pushes new text to the overlays of other scopes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml;
using Microsoft.Phone.Controls;

/// <summary>
/// Draws configurable guide lines and bands on top of the current page.
/// </summary>
internal sealed class GuideOverlay : OverlayBase
{
    private static readonly StrokeStyle DefaultLineStroke = new StrokeStyle();
    /// <summary>
    /// With zero thickness, bands get no outline unless the band element or the storyboard root
    /// sets a stroke thickness.
    /// </summary>
    private static readonly StrokeStyle DefaultAreaStroke = new StrokeStyle { StrokeThickness = 0.0 };
    private static readonly TickStyle DefaultTick = new TickStyle();
    private static readonly BandStyle DefaultBand = new BandStyle();
    /// <summary>
    /// Semi-transparent grey band fill, used when neither the band element nor the storyboard root
    /// names a MarkersForeground brush.
    /// </summary>
    private static readonly Brush DefaultFill = new SolidColorBrush(Color.FromArgb(0x90, 0xA0, 0xA0, 0xA0));
    /// <summary>
    /// Parsed once from the string table and used when the storyboard root has no OffsetX
    /// attribute; it is built from the same entry as DefaultPosition.
    /// </summary>
    private static readonly Dimension DefaultOffsetX = Dimension.Parse(StringTable.Get(342498446));
    /// <summary>
    /// Built from the same table entry as DefaultMarkersOffsetY; used when the storyboard root has
    /// no OffsetY attribute.
    /// </summary>
    private static readonly Dimension DefaultOffsetY = Dimension.Parse(StringTable.Get(342496874));
    private static readonly Dimension DefaultPosition = Dimension.Parse(StringTable.Get(342498446));
    /// <summary>
    /// Fallback repetition limit for lines and bands when neither the element nor the root gives
    /// one.
    /// </summary>
    private static readonly Dimension DefaultMarkersOffsetY = Dimension.Parse(StringTable.Get(342496874));

    /// <summary>
    /// Selects the embedded fallback text at construction and makes SetXmlText copy new text to the
    /// overlays of other scopes.
    /// </summary>
    private readonly bool headless;
    private Canvas canvas;

    /// <summary>
    /// Assigned only in headless mode, so otherwise it stays null and GetDefaultXml returns null.
    /// </summary>
    private readonly string fallbackContent;
    private string content;
    /// <summary>
    /// Root-sized rectangle at the origin, recomputed by each RenderCore. Dimension evaluation and
    /// every clip test read it, so it only reflects the root size as of the last render.
    /// </summary>
    private Rect span;
    /// <summary>
    /// Cleared when rendering throws, after which renders only clear the canvas; SetXmlText sets it
    /// again so that new text gets a fresh attempt.
    /// </summary>
    private bool recoverOnError = true;

    internal GuideOverlay(ContentPage page, bool headless) : base(page)
    {
        this.headless = headless;
        // A non-headless overlay starts from whatever text the current page's overlay holds at
        // construction time.
        if (headless) {
            this.content = this.fallbackContent = GetFallbackContent();
        } else {
            this.content = ContentPage.GetCurrent().GetGuideOverlay().GetXmlText();
        }

        // Hit testing is off so touches reach the page underneath, and BitmapCache lets the
        // composed guides be drawn from a cached bitmap. Nothing is drawn yet; the first render
        // comes from navigation or SetXmlText.
        this.canvas = new Canvas {
            IsHitTestVisible = false, 
            CacheMode = new BitmapCache()
        };
        
        GetGrid().Children.Add(this.canvas);
    }

    private static string GetFallbackContent()
    {
        return GetFallbackContent("FallbackStoryboard");
    }

    private static string GetFallbackContent(string name)
    {
        // The resource name is the fixed namespace prefix, then the name, then ".xml"; for
        // example, "FallbackStoryboard" becomes
        // "FirstFloor.XamlSpy.Resources.FallbackStoryboard.xml".
        var assetUri = string.Format(CultureInfo.InvariantCulture, "FirstFloor.XamlSpy.Resources.{0}.xml", name);
        // A missing resource gives a null stream, and the StreamReader constructor then throws
        // ArgumentNullException.
        using (var s = typeof(GuideOverlay).Assembly.GetManifestResourceStream(assetUri))
        using (var reader = new StreamReader(s))
            return reader.ReadToEnd();
    }

    /// <summary>
    /// Returns the embedded text captured at construction, not the current content.
    /// </summary>
    public string GetDefaultXml()
    {
        return this.fallbackContent;
    }

    /// <summary>
    /// Gets the XML description of the guides.
    /// </summary>
    public string GetXmlText() 
    {
        return this.content;
    }

    public void SetXmlText(string value)
    {
        // Identical text is a no-op, so a render that failed stays disabled until the text
        // actually changes.
        if (this.content != value) {
            this.content = value;
            this.recoverOnError = true;
            // Rendering errors are rethrown to the caller. When that happens, the propagation
            // below is skipped, and the new text stays assigned with rendering disabled.
            this.Render(true);

            if (this.headless) {
                // Every other scope's overlay receives the same text and is refreshed; the
                // overlay's own context is skipped because it was just rendered.
                foreach (var page in ContentPage.EnumerateScopes()) {
                    if (page != this.GetContext()) {
                        page.GetGuideOverlay().SetXmlText(value);
                        page.GetGuideOverlay().Refresh(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Navigation renders swallow errors; a failure only disables further rendering.
    /// </summary>
    protected override void RefreshOnNavigatedTo()
    {
        this.Render(false);
    }

    protected override void RefreshOnNavigatedFrom()
    {
        this.Render(false);
    }

    private void Render(bool throwOnError)
    {
        // Clearing comes first so that stale guides disappear even when rendering is disabled, the
        // text is empty or there is no root.
        this.canvas.Children.Clear();

        // Do not try to recover on error
        if (!this.recoverOnError)
            return;
        
        if (string.IsNullOrEmpty(this.content) || !HasRoot())
            return;

        try {
            this.RenderCore();
        }
        catch (Exception) {
            this.recoverOnError = false;
            if (throwOnError)
                throw;
        }
    }

    /// <summary>
    /// The orientation flags choose the resource name that X-ResFilter attributes are matched
    /// against. When neither the portrait nor the landscape flag is set, the name is null, and only
    /// unfiltered elements or those listing All are drawn.
    /// </summary>
    private void RenderCore()
    {
        // span must be set before parsing, because every Evaluate call and clip test below reads
        // it.
        this.span = new Rect(0, 0, GetRootSize().Width, GetRootSize().Height);

        string file = null;
        var orientation = ContentPage.GetCurrent().GetOrientation();
        if ((orientation & PageOrientation.Portrait) > 0)
            file = "Content/XamlSpy/FallbackStoryboard.Portrait.xaml";
        else if ((orientation & PageOrientation.Landscape) > 0)
            file = "Content/XamlSpy/FallbackStoryboard.Landscape.xaml";

        // IsStartElement moves past the declaration, comments and white space to the first
        // element, and only that root's name is checked; any other root draws nothing.
        using (var reader = new StringReader(this.content)) {
            using (var xml = XmlReader.Create(reader)) {
                if (xml.IsStartElement("Storyboard")) {
                    this.RenderStoryboard(xml, file);
                } else if (xml.IsStartElement("VisualStateGroup")) {
                    this.RenderVisualStateGroup(xml);
                }
            }
        }
    }

    /// <summary>
    /// ReadToFollowing finds every later VisualTransition element at any depth. Each one with a
    /// numeric GeneratedDuration draws a full-span line, one unit thick. Its From attribute selects
    /// one of four cases from the string table, and an unmatched From draws nothing.
    /// </summary>
    private void RenderVisualStateGroup(XmlReader reader)
    {
        while (reader.ReadToFollowing("VisualTransition")) {
            var stroke = new StrokeStyle();
            stroke.Stroke = new SolidColorBrush(Color.FromArgb(0xFF, 0x80, 0xD2, 0xCB));
            stroke.StrokeThickness = 1.0;

            var kind = reader.GetAttribute("From");
            var value = AttributeReader.GetDouble(reader, "GeneratedDuration");
            if (value.HasValue) {
                // Here the duration is used directly as the x coordinate of a vertical line.
                if (kind == StringTable.Get(342497037)) {
                    this.DrawVerticalLine(value.Value, 0, this.span.Height, stroke, null);
                } else if (kind == StringTable.Get(342497046)) {
                    // In this case the number is formatted into Dimension text through a table
                    // format string, then evaluated against the span width instead of being used
                    // as a coordinate.
                    value = this.EvaluateHorizontal(Dimension.Parse(string.Format(CultureInfo.InvariantCulture, StringTable.Get(342497058), new object[] { value })));
                    this.DrawVerticalLine(value.Value, 0, this.span.Height, stroke, null);
                } else if (kind == StringTable.Get(342497075)) {
                    this.DrawHorizontalLine(value.Value, 0, this.span.Width, stroke, null);
                } else if (kind == StringTable.Get(342497085)) {
                    // Same conversion as above, but evaluated against the span height for a
                    // horizontal line.
                    value = this.EvaluateVertical(Dimension.Parse(string.Format(CultureInfo.InvariantCulture, StringTable.Get(342497058), new object[] { value })));
                    this.DrawHorizontalLine(value.Value, 0, this.span.Width, stroke, null);
                }
            }
        }
    }

    private void RenderStoryboard(XmlReader reader, string resource)
    {
        // Global parameters
        var defaultOffsetX = AttributeReader.GetDimension(reader, "OffsetX") ?? DefaultOffsetX;
        // Root attributes are read while the reader still sits on the root element, and they
        // become the fallbacks for every element below it.
        var defaultOffsetY = AttributeReader.GetDimension(reader, "OffsetY") ?? DefaultOffsetY;
        var defaultMarkersOffsetY = AttributeReader.GetDimension(reader, "MarkersOffsetY") ?? DefaultMarkersOffsetY;
        var defaultLine = this.ReadStroke(reader, DefaultLineStroke);
        // The root's stroke attributes feed both the line and the area defaults, so a root-level
        // thickness also outlines bands.
        var defaultArea = this.ReadStroke(reader, DefaultAreaStroke);
        var defaultTick = this.ReadTick(reader, DefaultTick);
        var defaultBand = this.ReadBand(reader, DefaultBand);

        var defaultMarkersForeground = AttributeReader.GetBrush(reader, "MarkersForeground");
        if (defaultMarkersForeground == null) {
            defaultMarkersForeground = DefaultFill;
        }

        // Read walks all later nodes in document order, so nested elements are handled the same
        // way as direct children.
        while (reader.Read()) {
            if (reader.NodeType != XmlNodeType.Element)
                continue;

            // Elements whose X-ResFilter excludes the current resource name are skipped before any
            // attribute is read.
            if (!ResourceFilter(reader.GetAttribute("X-ResFilter"), resource))
                continue;

            // Both names are drawn as lines. Only the first name can produce a horizontal line,
            // and only when it has a y value; otherwise an x value gives a vertical line.
            if (reader.Name == StringTable.Get(342495370) || reader.Name == StringTable.Get(342495382)) {
                // Per line parameters
                var x = AttributeReader.GetDimension(reader, StringTable.Get(342495394));
                var y = AttributeReader.GetDimension(reader, StringTable.Get(342495402));
                // The limit is the value at which repetition stops, on the same axis as the
                // position.
                var limit = AttributeReader.GetDimension(reader, "MarkersOffsetY") ?? defaultMarkersOffsetY;
                var step = AttributeReader.GetDimension(reader, StringTable.Get(342495410));
                var startX = AttributeReader.GetDimension(reader, StringTable.Get(342495423)) ?? defaultOffsetX;
                var endX = AttributeReader.GetDimension(reader, StringTable.Get(342495430)) ?? defaultOffsetY;
                var startY = AttributeReader.GetDimension(reader, StringTable.Get(342495441)) ?? defaultOffsetX;
                var endY = AttributeReader.GetDimension(reader, StringTable.Get(342495448)) ?? defaultOffsetY;
                var stroke = this.ReadStroke(reader, defaultLine);
                var tick = this.ReadTick(reader, defaultTick);

                // With a step, lines repeat from the position up to the limit; without one, a
                // single line is drawn. An element lacking the needed x or y draws nothing.
                if (step.HasValue) {
                    if (reader.Name == StringTable.Get(342495370) && y.HasValue) {
                        this.DrawHorizontalLines(y.Value, startX, endX, limit, step.Value, stroke, tick);
                    } else if (x.HasValue) {
                        this.DrawVerticalLines(x.Value, startY, endY, limit, step.Value, stroke, tick);
                    }
                } else if (reader.Name == StringTable.Get(342495370) && y.HasValue) {
                    this.DrawHorizontalLine(this.EvaluateVertical(y.Value), this.EvaluateHorizontal(startX), this.EvaluateHorizontal(endX), stroke, tick);
                } else if (x.HasValue) {
                    this.DrawVerticalLine(this.EvaluateHorizontal(x.Value), this.EvaluateVertical(startY), this.EvaluateVertical(endY), stroke, tick);
                }
            } else if (reader.Name == StringTable.Get(342495459)) {
                var width = AttributeReader.GetDimension(reader, StringTable.Get(342495475));
                var height = AttributeReader.GetDimension(reader, StringTable.Get(342495487));
                // Band positions fall back to DefaultPosition rather than to the root offsets.
                var x = AttributeReader.GetDimension(reader, StringTable.Get(342495394)) ?? DefaultPosition;
                var y = AttributeReader.GetDimension(reader, StringTable.Get(342495402)) ?? DefaultPosition;
                var limitX = AttributeReader.GetDimension(reader, StringTable.Get(342495242)) ?? defaultMarkersOffsetY;
                var limitY = AttributeReader.GetDimension(reader, StringTable.Get(342495252)) ?? defaultMarkersOffsetY;
                var stepX = AttributeReader.GetDimension(reader, StringTable.Get(342495262));
                var stepY = AttributeReader.GetDimension(reader, StringTable.Get(342495274));

                var fill = AttributeReader.GetBrush(reader, "MarkersForeground");
                if (fill == null) {
                    fill = defaultMarkersForeground;
                }

                var stroke = this.ReadStroke(reader, defaultArea);
                var band = this.ReadBand(reader, defaultBand);

                // A band needs both width and height, or the element is ignored. A step on either
                // axis switches to repeated bands.
                if (width.HasValue && height.HasValue) {
                    var bandWidth = this.EvaluateHorizontal(width.Value);
                    var bandHeight = this.EvaluateVertical(height.Value);
                    var left = this.EvaluateHorizontal(x);
                    var top = this.EvaluateVertical(y);

                    if (stepX.HasValue || stepY.HasValue) {
                        this.DrawBands(bandWidth, bandHeight, left, top, limitX, stepX, limitY, stepY, stroke, fill, band);
                    }
                    else {
                        this.DrawBand(bandWidth, bandHeight, left, top, stroke, fill, band);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A new style is built instead of changing the defaults, so the static and root-level styles
    /// stay untouched. Each attribute missing on the element falls back on its own.
    /// </summary>
    private StrokeStyle ReadStroke(XmlReader reader, StrokeStyle defaults)
    {
        var style = new StrokeStyle();
        var stroke = AttributeReader.GetBrush(reader, StringTable.Get(342495286));
        if (stroke == null) {
            stroke = defaults.Stroke;
        }
        style.Stroke = stroke;
        style.StrokeDashArray = AttributeReader.GetDoubleCollection(reader, StringTable.Get(342495301)) ?? defaults.StrokeDashArray;
        style.StrokeDashCap = AttributeReader.GetEnum<PenLineCap>(reader, StringTable.Get(342495323)) ?? defaults.StrokeDashCap;
        style.StrokeDashOffset = AttributeReader.GetDouble(reader, StringTable.Get(342495343)) ?? defaults.StrokeDashOffset;
        style.StrokeEndLineCap = AttributeReader.GetEnum<PenLineCap>(reader, StringTable.Get(342495620)) ?? defaults.StrokeEndLineCap;
        style.StrokeLineJoin = AttributeReader.GetEnum<PenLineJoin>(reader, StringTable.Get(342495645)) ?? defaults.StrokeLineJoin;
        style.StrokeMiterLimit = AttributeReader.GetDouble(reader, StringTable.Get(342495664)) ?? defaults.StrokeMiterLimit;
        style.StrokeStartLineCap = AttributeReader.GetEnum<PenLineCap>(reader, StringTable.Get(342495689)) ?? defaults.StrokeStartLineCap;
        style.StrokeThickness = AttributeReader.GetDouble(reader, StringTable.Get(342495712)) ?? defaults.StrokeThickness;
        return style;
    }

    /// <summary>
    /// Per-element styles layer over the root style, which itself layers over the static defaults,
    /// because the root's parsed style is passed in as defaults.
    /// </summary>
    private BandStyle ReadBand(XmlReader reader, BandStyle defaults)
    {
        var style = new BandStyle();
        style.LabelX = AttributeReader.GetDimension(reader, StringTable.Get(342495734)) ?? defaults.LabelX;
        style.LabelY = AttributeReader.GetDimension(reader, StringTable.Get(342495503)) ?? defaults.LabelY;
        this.ReadText(reader, style, defaults);
        return style;
    }

    private TickStyle ReadTick(XmlReader reader, TickStyle defaults)
    {
        var style = new TickStyle();
        style.Position = AttributeReader.GetDimension(reader, StringTable.Get(342495524)) ?? defaults.Position;
        this.ReadText(reader, style, defaults);
        return style;
    }

    /// <summary>
    /// Format is kept as raw text and later used as a composite format string in CreateCaption, so
    /// its placeholders refer to the values each caller passes.
    /// </summary>
    private void ReadText(XmlReader reader, TextStyle style, TextStyle defaults)
    {
        style.IsVisible = AttributeReader.GetBool(reader, StringTable.Get(342495546)) ?? defaults.IsVisible;

        var background = AttributeReader.GetBrush(reader, StringTable.Get(342495565));
        if (background == null) {
            background = defaults.Background;
        }
        style.Background = background;

        var foreground = AttributeReader.GetBrush(reader, StringTable.Get(342495589));
        if (foreground == null) {
            foreground = defaults.Foreground;
        }
        style.Foreground = foreground;

        style.FontSize = AttributeReader.GetDouble(reader, StringTable.Get(342495613)) ?? defaults.FontSize;
        style.Format = reader.GetAttribute(StringTable.Get(342495891)) ?? defaults.Format;
    }

    /// <summary>
    /// Dimensions along x use the span width as the reference length, and those along y use the
    /// span height.
    /// </summary>
    private double EvaluateHorizontal(Dimension length)
    {
        return length.Evaluate(this.span.Width);
    }

    private double EvaluateVertical(Dimension length)
    {
        return length.Evaluate(this.span.Height);
    }

    /// <summary>
    /// A step here is the gap between bands, so the stride adds the band size in the step's
    /// direction. For example, width 100 with stepX 20 gives a stride of 120, stepX -20 gives -120,
    /// and a zero step gives -100.
    /// </summary>
    private void DrawBands(
        double width, double height,
        double x, double y,
        Dimension limitX, Dimension? stepX,
        Dimension limitY, Dimension? stepY,
        StrokeStyle stroke, Brush fill, BandStyle label)
    {
        if (stepX.HasValue && stepY.HasValue) {
            var deltaX = this.EvaluateHorizontal(stepX.Value);
            deltaX = deltaX > 0 ? deltaX + width : deltaX - width;
            var deltaY = this.EvaluateVertical(stepY.Value);
            deltaY = deltaY > 0 ? deltaY + height : deltaY - height;
            var endY = this.EvaluateVertical(limitY);
            // Both steps set produce a grid, with columns in the outer loop and rows in the inner
            // loop; endY is evaluated once rather than once per column.
            Repeat(x, this.EvaluateHorizontal(limitX), deltaX,
                left => Repeat(y, endY, deltaY,
                    top => this.DrawBand(width, height, left, top, stroke, fill, label)));
            return;
        }

        if (stepX.HasValue) {
            var deltaX = this.EvaluateHorizontal(stepX.Value);
            deltaX = deltaX > 0 ? deltaX + width : deltaX - width;
            Repeat(x, this.EvaluateHorizontal(limitX), deltaX,
                left => this.DrawBand(width, height, left, y, stroke, fill, label));
            return;
        }

        if (stepY.HasValue) {
            var deltaY = this.EvaluateVertical(stepY.Value);
            deltaY = deltaY > 0 ? deltaY + height : deltaY - height;
            Repeat(y, this.EvaluateVertical(limitY), deltaY,
                top => this.DrawBand(width, height, x, top, stroke, fill, label));
        }
    }

    private void DrawBand(double width, double height, double x, double y, StrokeStyle stroke, Brush fill, BandStyle label)
    {
        var bounds = new Rect(x, y, width, height);
        // Only the clipped bounds are tested and labelled. A band wholly outside the span is
        // dropped, while a partly visible band keeps its full-size rectangle.
        bounds.Intersect(this.span);
        if (bounds.IsEmpty)
            return;

        var rectangle = new Rectangle {
            RadiusX = 0.0,
            RadiusY = 0.0,
            Width = width,
            Height = height
        };
        rectangle.Fill = fill;
        Canvas.SetLeft(rectangle, x);
        Canvas.SetTop(rectangle, y);
        stroke.ApplyTo(rectangle);
        this.canvas.Children.Add(rectangle);

        if (label != null && label.IsVisible) {
            double captionWidth;
            // The caption format receives the left, top, width and height of the clipped bounds as
            // placeholders 0 to 3.
            var caption = CreateCaption(new object[] { bounds.Left, bounds.Top, bounds.Width, bounds.Height }, label, out captionWidth);
            // The caption is centred on x plus LabelX evaluated against the band width, then
            // clamped inside the clipped bounds. For example, x 0, width 100, LabelX giving 50 and
            // caption width 30 place it at 35, within the range 0 to 70. Vertically it is centred
            // on the label point, assuming a caption height of 12.
            Canvas.SetLeft(caption, Math.Max(bounds.Left, Math.Min(bounds.Right - captionWidth, Math.Round(x + label.LabelX.Evaluate(width) - captionWidth / 2.0))));
            Canvas.SetTop(caption, Math.Max(bounds.Top, Math.Min(bounds.Bottom - 12.0, Math.Round(y + label.LabelY.Evaluate(height) - 6.0))));
            this.canvas.Children.Add(caption);
        }
    }

    /// <summary>
    /// Unlike band steps, line steps are used as given: position 0, limit 100 and step 25 draw
    /// lines at 0, 25, 50, 75 and 100.
    /// </summary>
    private void DrawHorizontalLines(Dimension position, Dimension start, Dimension end, Dimension limit, Dimension step, StrokeStyle stroke, TickStyle tick)
    {
        Repeat(this.EvaluateVertical(position), this.EvaluateVertical(limit), this.EvaluateVertical(step),
            y => this.DrawHorizontalLine(y, this.EvaluateHorizontal(start), this.EvaluateHorizontal(end), stroke, tick));
    }

    private void DrawVerticalLines(Dimension position, Dimension start, Dimension end, Dimension limit, Dimension step, StrokeStyle stroke, TickStyle tick)
    {
        Repeat(this.EvaluateHorizontal(position), this.EvaluateHorizontal(limit), this.EvaluateHorizontal(step),
            x => this.DrawVerticalLine(x, this.EvaluateVertical(start), this.EvaluateVertical(end), stroke, tick));
    }

    private void DrawHorizontalLine(double y, double x1, double x2, StrokeStyle stroke, TickStyle tick)
    {
        // stroke.Offset shifts only the drawn line. The visibility test includes both span edges,
        // and the caption still shows, and is centred on, the unshifted y.
        var position = y + stroke.Offset;
        if (position < this.span.Top || position > this.span.Bottom)
            return;

        var line = new Line { Y1 = position, Y2 = position, X1 = x1, X2 = x2 };
        stroke.ApplyTo(line);
        this.canvas.Children.Add(line);

        if (tick != null && tick.IsVisible) {
            double captionWidth;
            var caption = CreateCaption(new object[] { y }, tick, out captionWidth);
            // Horizontally, the caption is centred on tick.Position and kept inside the span: span
            // width 480, caption width 40 and a position of 470 give round(450), which is limited
            // to 440.
            Canvas.SetLeft(caption, Math.Min(this.span.Width - captionWidth, Math.Max(0.0, Math.Round(this.EvaluateHorizontal(tick.Position) - captionWidth / 2.0))));
            Canvas.SetTop(caption, Math.Min(this.span.Height - 12.0, Math.Max(0.0, Math.Round(y - 6.0))));
            this.canvas.Children.Add(caption);
        }
    }

    private void DrawVerticalLine(double x, double y1, double y2, StrokeStyle stroke, TickStyle tick)
    {
        // Same rules as the horizontal case with the axes swapped; the caption is centred on x and
        // placed vertically at tick.Position.
        var position = x + stroke.Offset;
        if (position < this.span.Left || position > this.span.Right)
            return;

        var line = new Line { X1 = position, X2 = position, Y1 = y1, Y2 = y2 };
        stroke.ApplyTo(line);
        this.canvas.Children.Add(line);

        if (tick != null && tick.IsVisible) {
            double captionWidth;
            var caption = CreateCaption(new object[] { x }, tick, out captionWidth);
            Canvas.SetLeft(caption, Math.Min(this.span.Width - captionWidth, Math.Max(0.0, Math.Round(x - captionWidth / 2.0))));
            Canvas.SetTop(caption, Math.Min(this.span.Height - 12.0, Math.Max(0.0, this.EvaluateVertical(tick.Position) - 6.0)));
            this.canvas.Children.Add(caption);
        }
    }

    /// <summary>
    /// Direction comes from start versus limit, and the limit is inclusive; start 100, limit 0 and
    /// step -25 act at 100, 75, 50, 25 and 0. The sign of step is not adjusted, so the count stops
    /// a loop whose step is zero or moves away from the limit after 1024 actions.
    /// </summary>
    private static void Repeat(double start, double limit, double step, Action<double> action)
    {
        Func<double, bool> condition = v => v <= limit;
        if (start > limit) {
            condition = v => v >= limit;
        }

        var count = 0;
        var value = start;
        while (condition(value) && count++ < 1024) {
            action(value);
            value += step;
        }
    }

    private static Border CreateCaption(object[] values, TextStyle style, out double width)
    {
        // Formatting uses the invariant culture, so numbers show '.' as the decimal separator
        // whatever the device culture is.
        var tb = new TextBlock {
            Text = string.Format(CultureInfo.InvariantCulture, style.Format, values),
            FontFamily = new FontFamily("Global User Interface"), 
            FontSize = style.FontSize,
            Foreground = style.Foreground,
        };
        
        var tbFrame = new Border();
        tbFrame.Child = tb;
        tbFrame.Background = style.Background;
        tbFrame.Padding = new Thickness(2.0, 0.0, 2.0, 0.0);
        // The text is measured with unlimited space so that it does not wrap, and 4 is added for
        // the border's padding of 2 on each side. Height is not measured; callers assume 12.
        tb.Measure(new Size(double.MaxValue, double.MaxValue));
        width = tb.ActualWidth + 4.0;
        return tbFrame;
    }

    /// <summary>
    /// An empty filter matches everything. Otherwise the trimmed, comma-separated entries must
    /// contain the resource name, ignoring case; "All" matches (case-sensitively) only when there
    /// is no resource name. For example, filter " A , B " matches resource "a".
    /// </summary>
    private static bool ResourceFilter(string filter, string resource)
    {
        if (string.IsNullOrEmpty(filter))
            return true;

        var targetResource = filter.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        if (string.IsNullOrEmpty(resource)) {
            if (targetResource.Any(x => x == "All"))
                return true;
        }

        return targetResource.Any(x => x.Equals(resource, StringComparison.OrdinalIgnoreCase));
    }
}
