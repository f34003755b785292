/*
 * Turns XML markup into guide lines, repeated lines and boxes drawn on a non-interactive child
 * canvas, scaled to the host's current size. SetMarkup and the host layout and load callbacks all
 * go through Redraw, which clears the canvas and then lets RedrawDesign pick one of two parsers by
 * the root element name. DrawVisuals reads lines and boxes, cascading pen and caption settings
 * from built-in defaults to root attributes to each element. DrawOverlay reads simple guides with
 * a fixed pen. In preview mode, markup set here is also pushed to every other scope's guides.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

internal sealed class LineOverlayCanvas : HostedElementBase
{
    /// <summary>
    /// Built-in defaults that ReadPen and ReadCaption fall back to, one attribute at a time, when
    /// neither the root nor an element sets a value.
    /// </summary>
    private static readonly PenSettings DefaultLinePen = new PenSettings();

    private static readonly PenSettings DefaultBoxPen;

    private static readonly LengthAppearance DefaultLineCaption = new LengthAppearance();

    private static readonly ShapeAppearanceWithOffsets DefaultBoxCaption = new ShapeAppearanceWithOffsets();

    /// <summary>
    /// Translucent grey fill, used for boxes when neither the root nor the box element gives a fill
    /// attribute.
    /// </summary>
    private static readonly Brush DefaultBoxFill =
        new SolidColorBrush(Windows.UI.Color.FromArgb(0x90, 0xa0, 0xa0, 0xa0));

    /// <summary>
    /// DefaultStart and DefaultBoxOrigin are parsed from the same string-table text, and so are
    /// DefaultEnd and DefaultLimit, but each is read in different places.
    /// </summary>
    private static readonly LengthExpression DefaultStart =
        LengthExpression.Parse(StringTable.Get(1248513823));

    private static readonly LengthExpression DefaultEnd =
        LengthExpression.Parse(StringTable.Get(1248522790));

    private static readonly LengthExpression DefaultBoxOrigin =
        LengthExpression.Parse(StringTable.Get(1248513823));

    private static readonly LengthExpression DefaultLimit =
        LengthExpression.Parse(StringTable.Get(1248522790));

    /// <summary>
    /// Fixed at construction; decides where the first markup comes from and whether SetMarkup
    /// pushes markup to other scopes.
    /// </summary>
    private bool isPreview;

    private Canvas visualsHolder;

    /// <summary>
    /// Set only in preview mode, from the embedded resource, so GetDefaultMarkup returns null
    /// otherwise.
    /// </summary>
    private string xamlVisuals;

    /// <summary>
    /// The markup actually parsed on each redraw, and the value SetMarkup compares against to skip
    /// unchanged input.
    /// </summary>
    private string xamlVisualsLastRendered;

    /// <summary>
    /// Rebuilt at the start of each RedrawDesign from the host size; every length conversion,
    /// visibility test and caption clamp uses it.
    /// </summary>
    private Rect drawingBounds;

    /// <summary>
    /// Cleared after a failed parse so later layout passes draw nothing, and set again only when
    /// SetMarkup gets different markup.
    /// </summary>
    private bool needsRedraw = true;

    /// <summary>
    /// The box pen differs from the line pen only by a zero stroke thickness, so boxes drawn
    /// with it show fill but no outline unless the markup sets a thickness.
    /// </summary>
    static LineOverlayCanvas()
    {
        DefaultBoxPen = new PenSettings();
        DefaultBoxPen.SetStrokeThickness(0d);
    }

    /// <summary>
    /// Preview mode starts from the embedded default markup. Otherwise it takes whatever markup the
    /// current scope's guides hold, and xamlVisuals stays null.
    /// </summary>
    internal LineOverlayCanvas(PopupScope scope, bool isPreview)
        : base(scope)
    {
        this.isPreview = isPreview;

        if (isPreview)
        {
            this.xamlVisualsLastRendered = this.xamlVisuals = GetDefaultVisualsXml();
        }
        else
        {
            this.xamlVisualsLastRendered = PopupScope.GetScope().GetGuides().GetMarkup();
        }

        // Drawn shapes live in this canvas, which ignores hit testing and is bitmap cached. It is
        // added to the host content, which is cast to Panel.
        this.visualsHolder = new Canvas
        {
            IsHitTestVisible = false,
            CacheMode = new BitmapCache()
        };
        ((Panel)this.GetContent()).Children.Add(this.visualsHolder);
    }

    private static string GetDefaultVisualsXml()
    {
        return LineOverlayCanvas.GetResourceText(StringTable.Get(1248522793));
    }

    /// <summary>
    /// Builds the manifest resource name by formatting the given name into a string-table pattern,
    /// then reads the whole stream as text.
    /// </summary>
    private static string GetResourceText(string resource)
    {
        var xamlVisualsResourceName = string.Format(CultureInfo.InvariantCulture,
                                                    StringTable.Get(1248522758), resource);
        using (var resourceStream = typeof(LineOverlayCanvas).GetTypeInfo()
                                                             .Assembly.GetManifestResourceStream(xamlVisualsResourceName))
        using (var resourceStreamReader = new StreamReader(resourceStream))
        {
            return resourceStreamReader.ReadToEnd();
        }
    }

    /// <summary>
    /// Returns the preview default markup, not the markup currently drawn.
    /// </summary>
    public string GetDefaultMarkup()
    {
        return this.xamlVisuals;
    }

    public string GetMarkup()
    {
        return this.xamlVisualsLastRendered;
    }

    /// <summary>
    /// Markup equal to the current value changes nothing. New markup is stored before drawing, so
    /// it stays stored even when the redraw throws.
    /// </summary>
    public void SetMarkup(string value)
    {
        if (this.xamlVisualsLastRendered != value)
        {
            this.xamlVisualsLastRendered = value;
            this.needsRedraw = true;
            // Passing true makes a parse or draw failure reach the caller instead of being
            // swallowed.
            this.Redraw(true);

            // Runs only after a successful redraw. It copies the markup into every other scope's
            // guides and switches them on.
            if (this.isPreview)
            {
                foreach (var designedView in PopupScope.GetScopes())
                {
                    if (designedView != base.GetScope())
                    {
                        designedView.GetGuides().SetMarkup(value);
                        designedView.GetGuides().SetIsActive(true);
                    }
                }
            }
        }
    }

    protected override void OnHostLayout()
    {
        this.Redraw();
    }

    protected override void OnHostLoaded()
    {
        this.Redraw();
    }

    /// <summary>
    /// Clearing always happens, so an inactive host, empty markup or an earlier failure leaves the
    /// overlay blank. Layout and load callbacks call this without redrawVisual, so their failures
    /// are swallowed.
    /// </summary>
    private void Redraw(bool redrawVisual = false)
    {
        this.visualsHolder.Children.Clear();
        if (this.needsRedraw && !string.IsNullOrEmpty(this.xamlVisualsLastRendered) && this.IsActive())
        {
            try
            {
                RedrawDesign();
            }
            catch (Exception)
            {
                // Shapes added before the failure stay on the canvas. With needsRedraw now false,
                // later layout passes clear them and draw nothing.
                this.needsRedraw = false;
                if (redrawVisual)
                {
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// The size is captured once per redraw, so shapes from one pass all share the same bounds.
    /// </summary>
    private void RedrawDesign()
    {
        this.drawingBounds = new Rect(0d, 0d, this.GetSize().Width, this.GetSize().Height);

        // Stays null, so IsTargetElement accepts only elements with no target attribute or with
        // the reserved target name.
        var specificTargetElement = (string)null;

        using (var xamlVisualsReader = new StringReader(this.xamlVisualsLastRendered))
        using (var xmlReader = XmlReader.Create(xamlVisualsReader))
        {
            // IsStartElement moves past the XML declaration and whitespace to the root. A root
            // matching neither name draws nothing and does not throw.
            if (xmlReader.IsStartElement(StringTable.Get(1248522869)))
            {
                this.DrawVisuals(xmlReader, specificTargetElement);
            }
            else if (xmlReader.IsStartElement(StringTable.Get(1248522872)))
            {
                this.DrawOverlay(xmlReader);
            }
        }
    }

    /// <summary>
    /// Guide elements are found anywhere after the current position by name. Each needs a numeric
    /// position and one of four orientation values, and other orientations are ignored.
    /// </summary>
    private void DrawOverlay(XmlReader xmlReader)
    {
        while (xmlReader.ReadToFollowing(StringTable.Get(1248523237)))
        {
            // A fresh pen for each guide, fixed at one pixel with a set color. Guide captions are
            // never drawn.
            var guidePen = new PenSettings();
            guidePen.SetStroke(
                new SolidColorBrush(Windows.UI.Color.FromArgb(0xff, 0x80, 0xd2, 0xcb)));
            guidePen.SetStrokeThickness(1d);

            var orientation = xmlReader.GetAttribute(StringTable.Get(1248522832));
            var position = AttributeReader.GetDouble(xmlReader, StringTable.Get(1248522351));
            if (position.HasValue)
            {
                if (orientation == StringTable.Get(1248523168))
                {
                    this.DrawHorizontalLine(position: position.Value,
                                            vMinPoint: 0,
                                            vMaxPoint: this.drawingBounds.Height,
                                            pen: guidePen,
                                            captionState: null);
                }
                else if (orientation == StringTable.Get(1248523179))
                {
                    // This orientation reformats the raw number through a string-table pattern,
                    // parses it as a length and evaluates it against the canvas width, in place of
                    // using it as pixels.
                    position = this.ToHorizontal(LengthExpression.Parse(
                        string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248523199), position)));
                    this.DrawHorizontalLine(position: position.Value,
                                            vMinPoint: 0,
                                            vMaxPoint: this.drawingBounds.Height,
                                            pen: guidePen,
                                            captionState: null);
                }
                else if (orientation == StringTable.Get(1248523150))
                {
                    this.DrawVerticalLine(position: position.Value,
                                          hMinPoint: 0,
                                          hMaxPoint: this.drawingBounds.Width,
                                          pen: guidePen,
                                          captionState: null);
                }
                else if (orientation == StringTable.Get(1248523152))
                {
                    position = this.ToVertical(LengthExpression.Parse(
                        string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248523199), position)));
                    this.DrawVerticalLine(position: position.Value,
                                          hMinPoint: 0,
                                          hMaxPoint: this.drawingBounds.Width,
                                          pen: guidePen,
                                          captionState: null);
                }
            }
        }
    }

    /// <summary>
    /// Reads document-wide defaults from the root's attributes, then visits every later element.
    /// Line elements become single or repeated lines, and box elements become single or repeated
    /// boxes.
    /// </summary>
    private void DrawVisuals(XmlReader xmlReader, string specificTargetElement)
    {
        // Start, end and limit set here stand in for line bounds and box right/bottom that an
        // element leaves out.
        var defaultStart = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523241)) ?? DefaultStart;
        var defaultEnd = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523261)) ?? DefaultEnd;
        var defaultLimit = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523207)) ?? DefaultLimit;

        var defaultLinePen = this.ReadPen(xmlReader, DefaultLinePen);
        var defaultBoxPen = this.ReadPen(xmlReader, DefaultBoxPen);
        var defaultLineCaption = this.ReadCaption(xmlReader, DefaultLineCaption);
        var defaultBoxCaption = this.ReadCaption(xmlReader, DefaultBoxCaption);
        var defaultFill = AttributeReader.GetBrush(xmlReader, StringTable.Get(1248523208)) ?? DefaultBoxFill;

        while (xmlReader.Read())
        {
            if (xmlReader.NodeType != XmlNodeType.Element
                || !LineOverlayCanvas.IsTargetElement(xmlReader.GetAttribute(StringTable.Get(1248523219)), specificTargetElement))
            {
                continue;
            }

            // Two element names share the line path. Only the first of them draws via
            // DrawVerticalLine, and only when it has y; without y it falls through to the x
            // branch.
            if (xmlReader.Name == StringTable.Get(1248523047) || xmlReader.Name == StringTable.Get(1248523051))
            {
                var x = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523071));
                var y = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523015));
                var limit = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523207)) ?? defaultLimit;
                var spacing = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523023));
                var left = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523026)) ?? defaultStart;
                var right = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523035)) ?? defaultEnd;
                var top = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523116)) ?? defaultStart;
                var bottom = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523125)) ?? defaultEnd;

                var linePen = this.ReadPen(xmlReader, defaultLinePen);
                var lineCaption = this.ReadCaption(xmlReader, defaultLineCaption);

                // A spacing attribute turns one line into a series stepped from the position to
                // the limit by Repeat.
                if (spacing.HasValue)
                {
                    if (xmlReader.Name == StringTable.Get(1248523047) && y.HasValue)
                    {
                        this.DrawVerticalLines(y.Value, left, right, limit, spacing.Value, linePen, lineCaption);
                    }
                    else if (x.HasValue)
                    {
                        this.DrawHorizontalLines(x.Value, top, bottom, limit, spacing.Value, linePen, lineCaption);
                    }
                }
                else if (xmlReader.Name == StringTable.Get(1248523047) && y.HasValue)
                {
                    this.DrawVerticalLine(this.ToVertical(y.Value),
                                          this.ToHorizontal(left),
                                          this.ToHorizontal(right),
                                          linePen, lineCaption);
                }
                else if (x.HasValue)
                {
                    this.DrawHorizontalLine(this.ToHorizontal(x.Value),
                                            this.ToVertical(top),
                                            this.ToVertical(bottom),
                                            linePen, lineCaption);
                }
            }
            else if (xmlReader.Name == StringTable.Get(1248523134))
            {
                // A box draws only when both width and height are present. Its left and top
                // default to the fixed box origin, not to the root's start.
                var width = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523086));
                var height = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523090));
                var left = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523071)) ?? DefaultBoxOrigin;
                var top = AttributeReader.GetLength(xmlReader, StringTable.Get(1248523015)) ?? DefaultBoxOrigin;
                var right = AttributeReader.GetLength(xmlReader, StringTable.Get(1248525479)) ?? defaultLimit;
                var bottom = AttributeReader.GetLength(xmlReader, StringTable.Get(1248525481)) ?? defaultLimit;
                var horizontalGap = AttributeReader.GetLength(xmlReader, StringTable.Get(1248525491));
                var verticalGap = AttributeReader.GetLength(xmlReader, StringTable.Get(1248525447));

                var fill = AttributeReader.GetBrush(xmlReader, StringTable.Get(1248523208)) ?? defaultFill;
                var boxPen = this.ReadPen(xmlReader, defaultBoxPen);
                var boxCaption = this.ReadCaption(xmlReader, defaultBoxCaption);

                if (width.HasValue && height.HasValue)
                {
                    var boxWidth = this.ToHorizontal(width.Value);
                    var boxHeight = this.ToVertical(height.Value);
                    var boxLeft = this.ToHorizontal(left);
                    var boxTop = this.ToVertical(top);

                    if (horizontalGap.HasValue || verticalGap.HasValue)
                    {
                        this.DrawBoxes(boxWidth, boxHeight, boxLeft, boxTop,
                                       right, horizontalGap, bottom, verticalGap,
                                       boxPen, fill, boxCaption);
                    }
                    else
                    {
                        this.DrawBox(boxWidth, boxHeight, boxLeft, boxTop, boxPen, fill, boxCaption);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies each stroke setting from the element's attributes, or from defaults when the
    /// attribute is absent, into a new pen. The defaults object is never changed.
    /// </summary>
    private PenSettings ReadPen(XmlReader xmlReader, PenSettings defaults)
    {
        var pen = new PenSettings();
        pen.SetStroke(AttributeReader.GetBrush(xmlReader, StringTable.Get(1248525451)) ?? defaults.GetStroke());
        pen.SetDashArray(AttributeReader.GetDoubleCollection(xmlReader, StringTable.Get(1248525464)) ?? defaults.GetDashArray());
        pen.SetDashCap(AttributeReader.GetEnum<PenLineCap>(xmlReader, StringTable.Get(1248525558)) ?? defaults.GetDashCap());
        pen.SetDashOffset(AttributeReader.GetDouble(xmlReader, StringTable.Get(1248525506)) ?? defaults.GetDashOffset());
        pen.SetEndCap(AttributeReader.GetEnum<PenLineCap>(xmlReader, StringTable.Get(1248525529)) ?? defaults.GetEndCap());
        pen.SetLineJoin(AttributeReader.GetEnum<PenLineJoin>(xmlReader, StringTable.Get(1248525360)) ?? defaults.GetLineJoin());
        pen.SetMiterLimit(AttributeReader.GetDouble(xmlReader, StringTable.Get(1248525325)) ?? defaults.GetMiterLimit());
        pen.SetStartCap(AttributeReader.GetEnum<PenLineCap>(xmlReader, StringTable.Get(1248525412)) ?? defaults.GetStartCap());
        pen.SetStrokeThickness(AttributeReader.GetDouble(xmlReader, StringTable.Get(1248525437)) ?? defaults.GetStrokeThickness());
        return pen;
    }

    /// <summary>
    /// Which overload runs depends on the static type of defaults. Box captions read two offsets
    /// used for placement within the box, and line captions read one length along the line.
    /// </summary>
    private ShapeAppearanceWithOffsets ReadCaption(XmlReader xmlReader, ShapeAppearanceWithOffsets defaults)
    {
        var caption = new ShapeAppearanceWithOffsets();
        caption.SetStartLength(AttributeReader.GetLength(xmlReader, StringTable.Get(1248525387)) ?? defaults.GetStartLength());
        caption.SetEndLength(AttributeReader.GetLength(xmlReader, StringTable.Get(1248525730)) ?? defaults.GetEndLength());
        this.ReadAppearance(xmlReader, caption, defaults);
        return caption;
    }

    private LengthAppearance ReadCaption(XmlReader xmlReader, LengthAppearance defaults)
    {
        var caption = new LengthAppearance();
        caption.SetLength(AttributeReader.GetLength(xmlReader, StringTable.Get(1248525753)) ?? defaults.GetLength());
        this.ReadAppearance(xmlReader, caption, defaults);
        return caption;
    }

    /// <summary>
    /// The stroke thickness read here becomes the caption font size, and the display name becomes a
    /// composite format string in CreateInfo.
    /// </summary>
    private void ReadAppearance(XmlReader xmlReader, ShapeAppearance appearance, ShapeAppearance defaults)
    {
        appearance.SetVisible(AttributeReader.GetBool(xmlReader, StringTable.Get(1248525719)) ?? defaults.IsVisible());
        appearance.SetFillBrush(AttributeReader.GetBrush(xmlReader, StringTable.Get(1248525792)) ?? defaults.GetFillBrush());
        appearance.SetStrokeBrush(AttributeReader.GetBrush(xmlReader, StringTable.Get(1248525816)) ?? defaults.GetStrokeBrush());
        appearance.SetStrokeThickness(AttributeReader.GetDouble(xmlReader, StringTable.Get(1248525776)) ?? defaults.GetStrokeThickness());
        appearance.SetDisplayName(xmlReader.GetAttribute(StringTable.Get(1248525614)) ?? defaults.GetDisplayName());
    }

    /// <summary>
    /// Evaluates the expression with the canvas width as its reference; ToVertical uses the height.
    /// </summary>
    private double ToHorizontal(LengthExpression length)
    {
        return length.Evaluate(this.drawingBounds.Width);
    }

    private double ToVertical(LengthExpression length)
    {
        return length.Evaluate(this.drawingBounds.Height);
    }

    private void DrawBoxes(double width, double height, double x, double y, LengthExpression right, LengthExpression? horizontalGap, LengthExpression bottom, LengthExpression? verticalGap, PenSettings pen, Brush fill, ShapeAppearanceWithOffsets captionState)
    {
        if (horizontalGap.HasValue && verticalGap.HasValue)
        {
            var stepX = this.ToHorizontal(horizontalGap.Value);
            // The step covers a box plus its gap, keeping the gap's sign so a negative gap repeats
            // backward. Example: width 40, gap 10 gives step 50; gap -10 gives -50. A zero gap
            // sets boxes edge to edge, with step width.
            stepX = stepX >= 0d ? stepX + width : stepX - width;
            var stepY = this.ToVertical(verticalGap.Value);
            stepY = stepY >= 0d ? stepY + height : stepY - height;
            var limitY = this.ToVertical(bottom);
            LineOverlayCanvas.Repeat(x, this.ToHorizontal(right), stepX,
                left => LineOverlayCanvas.Repeat(y, limitY, stepY,
                    top => this.DrawBox(width, height, left, top, pen, fill, captionState)));
            return;
        }

        if (horizontalGap.HasValue)
        {
            var stepX = this.ToHorizontal(horizontalGap.Value);
            stepX = stepX >= 0d ? stepX + width : stepX - width;
            LineOverlayCanvas.Repeat(x, this.ToHorizontal(right), stepX,
                left => this.DrawBox(width, height, left, y, pen, fill, captionState));
            return;
        }

        if (verticalGap.HasValue)
        {
            var stepY = this.ToVertical(verticalGap.Value);
            stepY = stepY >= 0d ? stepY + height : stepY - height;
            LineOverlayCanvas.Repeat(y, this.ToVertical(bottom), stepY,
                top => this.DrawBox(width, height, x, top, pen, fill, captionState));
        }
    }

    /// <summary>
    /// Skips boxes wholly outside the canvas. A box that partly overlaps is drawn at full size, but
    /// its caption is kept within the visible part.
    /// </summary>
    private void DrawBox(double width, double height, double x, double y, PenSettings pen, Brush fill, ShapeAppearanceWithOffsets captionState)
    {
        var visibleBounds = new Rect(x, y, width, height);
        visibleBounds.Intersect(this.drawingBounds);
        if (visibleBounds.IsEmpty)
        {
            return;
        }

        var rectangle = new Rectangle
        {
            RadiusX = 0,
            RadiusY = 0,
            Width = width,
            Height = height,
            Fill = fill
        };

        Canvas.SetLeft(rectangle, x);
        Canvas.SetTop(rectangle, y);

        pen.ApplyTo(rectangle);
        this.visualsHolder.Children.Add(rectangle);

        // Box captions format the visible rectangle's left, top, width and height as arguments 0
        // to 3.
        if (captionState != null && captionState.IsVisible())
        {
            double captionWidth;
            var border = LineOverlayCanvas.CreateInfo(new object[]
            {
                visibleBounds.Left,
                visibleBounds.Top,
                visibleBounds.Width,
                visibleBounds.Height
            },
            captionState, out captionWidth);

            // Centers the caption on the start offset, then clamps it inside the visible part.
            // Example: x 10, width 100, offset 50, caption 30 wide gives round(10+50-15)=45,
            // within 10 to 80.
            Canvas.SetLeft(border,
                Math.Max(visibleBounds.Left,
                         Math.Min(visibleBounds.Right - captionWidth,
                                  Math.Round(x + captionState.GetStartLength().Evaluate(width) - (captionWidth / 2d)))));

            Canvas.SetTop(border,
                          Math.Max(visibleBounds.Top,
                                   Math.Min(visibleBounds.Bottom - 12d,
                                            Math.Round(y + captionState.GetEndLength().Evaluate(height) - 6d))));
            this.visualsHolder.Children.Add(border);
        }
    }

    /// <summary>
    /// Positions step along the height from start toward limit. The cross-axis span is evaluated
    /// again for each line, with the same result each time.
    /// </summary>
    private void DrawVerticalLines(LengthExpression start, LengthExpression hMin, LengthExpression hMax, LengthExpression limit, LengthExpression spacing, PenSettings pen, LengthAppearance captionState)
    {
        LineOverlayCanvas.Repeat(this.ToVertical(start), this.ToVertical(limit), this.ToVertical(spacing),
            position => this.DrawVerticalLine(position, this.ToHorizontal(hMin), this.ToHorizontal(hMax), pen, captionState));
    }

    private void DrawHorizontalLines(LengthExpression start, LengthExpression vMin, LengthExpression vMax, LengthExpression limit, LengthExpression spacing, PenSettings pen, LengthAppearance captionState)
    {
        LineOverlayCanvas.Repeat(this.ToHorizontal(start), this.ToHorizontal(limit), this.ToHorizontal(spacing),
            position => this.DrawHorizontalLine(position, this.ToVertical(vMin), this.ToVertical(vMax), pen, captionState));
    }

    private void DrawVerticalLine(double position, double hMinPoint, double hMaxPoint, PenSettings pen, LengthAppearance captionState)
    {
        // The pen's pixel correction shifts the drawn line but not its caption text, which still shows
        // the unshifted position; lines landing outside the canvas are dropped.
        var y = position + pen.GetPixelCorrection();
        if (y < this.drawingBounds.Top || y > this.drawingBounds.Bottom)
        {
            return;
        }

        var line = new Line
        {
            Y1 = y,
            Y2 = y,
            X1 = hMinPoint,
            X2 = hMaxPoint
        };

        pen.ApplyTo(line);
        this.visualsHolder.Children.Add(line);

        if (captionState != null && captionState.IsVisible())
        {
            double captionWidth;
            Border caption = LineOverlayCanvas.CreateInfo(new object[] { position }, captionState, out captionWidth);

            // Example: canvas 800 wide, caption length 400, caption 40 wide gives left
            // round(400-20)=380; position 100 gives top 94, capped at height minus 12.
            Canvas.SetLeft(caption, Math.Min(this.drawingBounds.Width - captionWidth, Math.Max(0d, Math.Round(this.ToHorizontal(captionState.GetLength()) - captionWidth / 2d))));
            Canvas.SetTop(caption, Math.Min(this.drawingBounds.Height - 12d, Math.Max(0d, Math.Round(position - 6d))));

            this.visualsHolder.Children.Add(caption);
        }
    }

    /// <summary>
    /// Draws a constant-x line from vMinPoint to vMaxPoint, dropping it when x falls outside the
    /// canvas width.
    /// </summary>
    private void DrawHorizontalLine(double position, double vMinPoint, double vMaxPoint, PenSettings pen, LengthAppearance captionState)
    {
        var x = position + pen.GetPixelCorrection();
        if (x < this.drawingBounds.Left || x > this.drawingBounds.Right)
        {
            return;
        }

        var line = new Line
        {
            X1 = x,
            X2 = x,
            Y1 = vMinPoint,
            Y2 = vMaxPoint
        };

        pen.ApplyTo(line);
        this.visualsHolder.Children.Add(line);

        if (captionState != null && captionState.IsVisible())
        {
            double captionWidth;
            Border caption = LineOverlayCanvas.CreateInfo(new object[] { position }, captionState, out captionWidth);

            Canvas.SetLeft(caption, Math.Min(this.drawingBounds.Width - captionWidth, Math.Max(0d, Math.Round(position - captionWidth / 2d))));
            // Unlike the left offset, this top offset is not rounded.
            Canvas.SetTop(caption, Math.Min(this.drawingBounds.Height - 12d, Math.Max(0d, this.ToVertical(captionState.GetLength()) - 6d)));

            this.visualsHolder.Children.Add(caption);
        }
    }

    /// <summary>
    /// Calls action from start toward endValue inclusive, in the direction set by comparing the
    /// two. Example: 0 to 100 step 25 gives 0, 25, 50, 75, 100.
    /// </summary>
    private static void Repeat(double start, double endValue, double step, Action<double> action)
    {
        Func<double, bool> inRange = v => v <= endValue;
        if (start > endValue)
        {
            inRange = v => v >= endValue;
        }

        var index = 0;
        var currentDimension = start;
        // The cap of 1024 calls is what ends a zero step, or a step pointing away from endValue.
        while (inRange(currentDimension) && index++ < 1024)
        {
            action(currentDimension);
            currentDimension += step;
        }
    }

    private static Border CreateInfo(object[] args, ShapeAppearance captionState, out double width)
    {
        // The display name is a composite format string filled with args, so a brace pattern the
        // arguments don't satisfy makes string.Format throw.
        var text = new TextBlock
        {
            Text = string.Format(CultureInfo.InvariantCulture, captionState.GetDisplayName(), args),
            FontFamily = new FontFamily(StringTable.Get(1248514970)),
            FontSize = captionState.GetStrokeThickness(),
            Foreground = captionState.GetStrokeBrush()
        };

        var border = new Border
        {
            Child = text,
            Background = captionState.GetFillBrush(),
            Padding = new Thickness(2, 0, 2, 0)
        };

        // Measuring with unbounded space gives the text its natural width, which arranging it
        // at that size sets as its actual width; 4 adds the border's 2-pixel left and right
        // padding.
        text.Measure(new Size(double.MaxValue, double.MaxValue));
        text.Arrange(new Rect(new Point(), text.DesiredSize));

        width = text.ActualWidth + 4;

        return border;
    }

    /// <summary>
    /// An element with no target attribute always matches. Otherwise its comma-separated, trimmed
    /// entries are compared without case. Example: "a, b" matches the specific target "B".
    /// </summary>
    private static bool IsTargetElement(string attributeTarget, string specificTarget)
    {
        if (string.IsNullOrEmpty(attributeTarget))
        {
            return true;
        }

        var targets = attributeTarget.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                     .Select(target => target.Trim())
                                     .ToArray();
        // With no specific target requested, the reserved target name also matches.
        if (string.IsNullOrEmpty(specificTarget)
            && targets.Any(target => target.Equals(StringTable.Get(1248522960), StringComparison.OrdinalIgnoreCase)))
        {
            return true;
        }

        return targets.Any(target => target.Equals(specificTarget, StringComparison.OrdinalIgnoreCase));
    }
}
