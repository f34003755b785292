/*
 * Draws a guide overlay of lines, repeated lines and rectangles from an XML template, on a canvas
 * placed above a visualized element. The constructor picks the template: the layout adornment
 * reads an embedded resource, and any other overlay copies the current host overlay's text.
 * SetText swaps the template and re-renders, and surface load and unload events also re-render.
 * Render clears the canvas, then InternalRender stores the element's size in _dimensions and
 * dispatches on the root element to one of two template formats. Every expression is evaluated
 * against _dimensions, so it must be set before any shape method runs; attribute values cascade
 * from the static defaults to the root's attributes to each child element.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Windows.Foundation;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

/// <summary>
/// Owns one canvas, which it adds to the host's overlay; the layout adornment instance also pushes
/// its template to every other host.
/// </summary>
internal sealed class GridOverlay : ElementBase
{
    private static readonly StrokeStyle LineStrokeStyle = new StrokeStyle();
    /// <summary>
    /// Assigned in the static constructor with zero thickness, so rectangles have no outline unless
    /// the template gives one.
    /// </summary>
    private static readonly StrokeStyle RectangleStrokeStyle;
    private static readonly ExpressionShapeAppearance LineLabelStyle = new ExpressionShapeAppearance();
    private static readonly DefaultShapeAppearance RectangleLabelStyle = new DefaultShapeAppearance();
    /// <summary>
    /// Semi-transparent gray (alpha 144 of 255), used when neither the root nor a rectangle element
    /// gives a fill.
    /// </summary>
    private static readonly Brush DefaultFill = new SolidColorBrush(Color.FromArgb(144, 160, 160, 160));

    /// <summary>
    /// Defaults used when line start, line end, rectangle origin or limit attributes are absent;
    /// start and origin parse the same expression text, and end and limit parse another.
    /// </summary>
    private static readonly ArithmeticExpression DefaultStart = ArithmeticExpression.Parse(StringDecoder.Decode(-1650831068));
    private static readonly ArithmeticExpression DefaultEnd = ArithmeticExpression.Parse(StringDecoder.Decode(-1650824227));
    private static readonly ArithmeticExpression DefaultOrigin = ArithmeticExpression.Parse(StringDecoder.Decode(-1650831068));
    private static readonly ArithmeticExpression DefaultLimit = ArithmeticExpression.Parse(StringDecoder.Decode(-1650824227));

    /// <summary>
    /// True for the instance whose template edits are pushed to all other hosts; only this instance
    /// loads the embedded default template.
    /// </summary>
    private bool _isLayoutAdornment;
    private Canvas _canvas;
    /// <summary>
    /// Stays null for overlays that are not the adornment, so GetInitialText returns null for them.
    /// </summary>
    private string _defaultTemplate;
    private string _renderTemplate;
    /// <summary>
    /// Size of the visualized element at the last render, with its origin at 0,0; every Evaluate
    /// call and every bounds check reads it.
    /// </summary>
    private Rect _dimensions;
    /// <summary>
    /// Cleared when rendering throws, so later load and unload renders skip the failing template;
    /// only SetText with different text sets it again.
    /// </summary>
    private bool _retryTemplate = true;

    static GridOverlay()
    {
        var rectangleStroke = new StrokeStyle();
        rectangleStroke.SetStrokeThickness(0d);
        RectangleStrokeStyle = rectangleStroke;
    }

    internal GridOverlay(GridHost host, bool isLayoutAdornment)
        : base(host)
    {
        _isLayoutAdornment = isLayoutAdornment;
        if (isLayoutAdornment)
        {
            // Both fields get the resource text, so GetInitialText and GetCurrentText agree until
            // SetText changes the current one.
            _renderTemplate = _defaultTemplate = LoadDefaultTemplate();
        }
        else
        {
            // Copies the template in effect on the current host's overlay, so a new overlay starts
            // with whatever was last set there.
            _renderTemplate = GridHost.GetCurrent().GetGridOverlay().GetCurrentText();
        }

        // With hit testing off, the overlay never takes pointer input from the element beneath it;
        // BitmapCache renders the many shapes into one cached bitmap.
        _canvas = new Canvas() { IsHitTestVisible = false, CacheMode = new BitmapCache() };
        GetOverlay().Children.Add(_canvas);
    }

    private static string LoadDefaultTemplate()
    {
        return LoadResource(StringDecoder.Decode(-1650824234));
    }

    private static string LoadResource(string name)
    {
        // The name is slotted into a format string to form the manifest resource name; for an
        // unknown name GetManifestResourceStream returns null, and the StreamReader constructor
        // then throws ArgumentNullException.
        string resourceName = string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650824642), name);
        using (Stream stream = typeof(GridOverlay).GetTypeInfo().Assembly.GetManifestResourceStream(resourceName))
        using (var reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }

    public string GetInitialText()
    {
        return _defaultTemplate;
    }

    public string GetCurrentText()
    {
        return _renderTemplate;
    }

    public void SetText(string xmlTemplate)
    {
        // Equal text does nothing, which also stops the push to other hosts from echoing back into
        // this instance.
        if (_renderTemplate != xmlTemplate)
        {
            _renderTemplate = xmlTemplate;
            // A new template gets a fresh attempt even if the previous one failed.
            _retryTemplate = true;

            // Passing true rethrows template errors to the caller; when it throws, the other hosts
            // are not updated.
            Render(true);

            if (_isLayoutAdornment)
            {
                // Only the adornment instance fans out: each other host's overlay receives the
                // same text and is then refreshed.
                foreach (GridHost host in GridHost.GetAll())
                {
                    if (host != GetHost())
                    {
                        host.GetGridOverlay().SetText(xmlTemplate);
                        host.GetGridOverlay().Refresh(true);
                    }
                }
            }
        }
    }

    protected override void OnSurfaceLoaded()
    {
        // Load and unload pass false, so a bad template only leaves the canvas empty and turns off
        // retries instead of throwing.
        Render(false);
    }

    protected override void OnSurfaceUnloaded()
    {
        // Rendering on unload still clears the canvas first, whatever IsVisualized then reports.
        Render(false);
    }

    private void Render(bool throwException)
    {
        // Clearing comes first, so a skipped render leaves an empty overlay rather than stale
        // shapes; a failure partway through keeps the shapes drawn before it.
        _canvas.Children.Clear();

        // Nothing is drawn when a previous attempt failed, the template is null or empty, or no
        // element is visualized.
        if (_retryTemplate && !string.IsNullOrEmpty(_renderTemplate) && IsVisualized())
        {
            try
            {
                InternalRender();
            }
            catch (Exception)
            {
                _retryTemplate = false;
                if (throwException)
                {
                    throw;
                }
            }
        }
    }

    private void InternalRender()
    {
        // All relative expressions are evaluated against the visualized element's laid-out size,
        // which layout gives even when no Width or Height is set.
        _dimensions = new Rect(0, 0, GetVisualizedElement().ActualWidth, GetVisualizedElement().ActualHeight);

        // tag stays null, so the tagged format draws only children whose tag attribute is absent
        // or empty, or that list the one token MatchesTag accepts for an empty tag.
        string tag = null;
        using (var stringReader = new StringReader(_renderTemplate))
        using (var xmlReader = XmlReader.Create(stringReader))
        {
            // IsStartElement moves past the XML declaration and whitespace to the root and tests
            // its name, leaving the reader on the root so the tagged format can read its
            // attributes as defaults. A root matching neither name draws nothing.
            if (xmlReader.IsStartElement(StringDecoder.Decode(-1650824689)))
            {
                InternalRender(xmlReader, tag);
            }
            else if (xmlReader.IsStartElement(StringDecoder.Decode(-1650824704)))
            {
                InternalRender(xmlReader);
            }
        }
    }

    /// <summary>
    /// Simple format: each following element with one particular name becomes one full-length line.
    /// The kind attribute chooses column or row, placed absolutely or relatively; the relative
    /// kinds turn the position into expression text with a format string and evaluate it against
    /// the width or the height. An element with no parsable position or with an unknown kind draws
    /// nothing, and no labels are drawn here.
    /// </summary>
    private void InternalRender(XmlReader xmlReader)
    {
        while (xmlReader.ReadToFollowing(StringDecoder.Decode(-1650824545)))
        {
            // Every element gets a new stroke with a fixed opaque color and a thickness of 1.
            var stroke = new StrokeStyle();
            stroke.SetStrokeBrush(new SolidColorBrush(Color.FromArgb(255, 128, 210, 203)));
            stroke.SetStrokeThickness(1d);

            string kind = xmlReader.GetAttribute(StringDecoder.Decode(-1650824600));
            double? position = AttributeReader.ReadDouble(xmlReader, StringDecoder.Decode(-1650825196));
            if (position.HasValue)
            {
                if (kind == StringDecoder.Decode(-1650824616))
                {
                    RenderColumn(position.Value, 0d, _dimensions.Height, stroke, null);
                }
                else if (kind == StringDecoder.Decode(-1650824627))
                {
                    position = EvaluateWidth(ArithmeticExpression.Parse(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650824639), position)));
                    RenderColumn(position.Value, 0d, _dimensions.Height, stroke, null);
                }
                else if (kind == StringDecoder.Decode(-1650824522))
                {
                    RenderRow(position.Value, 0d, _dimensions.Width, stroke, null);
                }
                else if (kind == StringDecoder.Decode(-1650824536))
                {
                    position = EvaluateHeight(ArithmeticExpression.Parse(string.Format(CultureInfo.InvariantCulture, StringDecoder.Decode(-1650824639), position)));
                    RenderRow(position.Value, 0d, _dimensions.Width, stroke, null);
                }
            }
        }
    }

    /// <summary>
    /// Tagged format: the root's attributes give the defaults for line start, end and limit, the
    /// stroke and label styles, and the fill, and each child element overrides them attribute by
    /// attribute. Read() walks every later node in document order, so matching elements are found
    /// at any depth, and each must pass MatchesTag.
    /// </summary>
    private void InternalRender(XmlReader xmlReader, string tag)
    {
        ArithmeticExpression lineStart = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824557)) ?? DefaultStart;
        ArithmeticExpression lineEnd = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824569)) ?? DefaultEnd;
        ArithmeticExpression limit = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824455)) ?? DefaultLimit;

        StrokeStyle lineStroke = ReadStrokeStyle(xmlReader, LineStrokeStyle);
        StrokeStyle rectangleStroke = ReadStrokeStyle(xmlReader, RectangleStrokeStyle);
        ExpressionShapeAppearance lineLabel = ReadLineAppearance(xmlReader, LineLabelStyle);
        DefaultShapeAppearance rectangleLabel = ReadRectangleAppearance(xmlReader, RectangleLabelStyle);

        Brush background = AttributeReader.ReadBrush(xmlReader, StringDecoder.Decode(-1650824464)) ?? DefaultFill;

        while (xmlReader.Read())
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                continue;
            }

            if (!MatchesTag(xmlReader.GetAttribute(StringDecoder.Decode(-1650824475)), tag))
            {
                continue;
            }

            // Either of the two line names is accepted. A row is drawn only for the first name
            // with y set; otherwise a set x gives a column, so x on either name draws columns. An
            // element with neither attribute draws nothing.
            if (xmlReader.Name == StringDecoder.Decode(-1650824487) || xmlReader.Name == StringDecoder.Decode(-1650824499))
            {
                ArithmeticExpression? x = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824511));
                ArithmeticExpression? y = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825927));
                // The to value bounds the repetition, while the from and to attributes for rows
                // and columns give each line's span along the other axis.
                ArithmeticExpression to = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824455)) ?? limit;
                ArithmeticExpression? interval = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825935));
                ArithmeticExpression rowFrom = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825942)) ?? lineStart;
                ArithmeticExpression rowTo = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825955)) ?? lineEnd;
                ArithmeticExpression columnFrom = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825964)) ?? lineStart;
                ArithmeticExpression columnTo = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825969)) ?? lineEnd;
                StrokeStyle stroke = ReadStrokeStyle(xmlReader, lineStroke);
                ExpressionShapeAppearance label = ReadLineAppearance(xmlReader, lineLabel);

                // With an interval, lines repeat from x or y by that step until they pass to.
                if (interval.HasValue)
                {
                    if (xmlReader.Name == StringDecoder.Decode(-1650824487) && y.HasValue)
                    {
                        RenderRows(y.Value, rowFrom, rowTo, to, interval.Value, stroke, label);
                    }
                    else if (x.HasValue)
                    {
                        RenderColumns(x.Value, columnFrom, columnTo, to, interval.Value, stroke, label);
                    }
                }
                else if (xmlReader.Name == StringDecoder.Decode(-1650824487) && y.HasValue)
                {
                    // The row's y is resolved against the height and its span against the width;
                    // columns do the reverse.
                    RenderRow(EvaluateHeight(y.Value), EvaluateWidth(rowFrom), EvaluateWidth(rowTo), stroke, label);
                }
                else if (x.HasValue)
                {
                    RenderColumn(EvaluateWidth(x.Value), EvaluateHeight(columnFrom), EvaluateHeight(columnTo), stroke, label);
                }
            }
            else if (xmlReader.Name == StringDecoder.Decode(-1650825978))
            {
                // Width and height are both required; left and top default to DefaultOrigin, the
                // limits to the root limit, and the fill to the root background.
                ArithmeticExpression? width = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825866));
                ArithmeticExpression? height = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825878));
                ArithmeticExpression left = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650824511)) ?? DefaultOrigin;
                ArithmeticExpression top = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825927)) ?? DefaultOrigin;
                ArithmeticExpression horizontalLimit = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825895)) ?? limit;
                ArithmeticExpression verticalLimit = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825901)) ?? limit;
                ArithmeticExpression? horizontalInterval = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825915));
                ArithmeticExpression? verticalInterval = AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650825799));
                Brush fill = AttributeReader.ReadBrush(xmlReader, StringDecoder.Decode(-1650824464)) ?? background;
                StrokeStyle stroke = ReadStrokeStyle(xmlReader, rectangleStroke);
                DefaultShapeAppearance label = ReadRectangleAppearance(xmlReader, rectangleLabel);

                if (width.HasValue && height.HasValue)
                {
                    double renderWidth = EvaluateWidth(width.Value);
                    double renderHeight = EvaluateHeight(height.Value);
                    double renderLeft = EvaluateWidth(left);
                    double renderTop = EvaluateHeight(top);

                    // An interval on only one axis repeats along that axis; intervals on both axes
                    // give a grid.
                    if (horizontalInterval.HasValue || verticalInterval.HasValue)
                    {
                        RenderRectangles(renderWidth, renderHeight, renderLeft, renderTop, horizontalLimit, horizontalInterval, verticalLimit, verticalInterval, stroke, fill, label);
                    }
                    else
                    {
                        RenderRectangle(renderWidth, renderHeight, renderLeft, renderTop, stroke, fill, label);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each stroke property takes the element's attribute when one is present, otherwise the value
    /// from defaults, so passing the root's style as defaults gives children a cascade.
    /// </summary>
    private StrokeStyle ReadStrokeStyle(XmlReader xmlReader, StrokeStyle defaults)
    {
        var style = new StrokeStyle();
        style.SetStrokeBrush(AttributeReader.ReadBrush(xmlReader, StringDecoder.Decode(-1650825811)) ?? defaults.GetStrokeBrush());
        style.SetStrokeDashArray(AttributeReader.ReadDoubleCollection(xmlReader, StringDecoder.Decode(-1650825824)) ?? defaults.GetStrokeDashArray());
        style.SetStrokeDashCap(AttributeReader.ReadEnum<PenLineCap>(xmlReader, StringDecoder.Decode(-1650825842)) ?? defaults.GetStrokeDashCap());
        style.SetStrokeDashOffset(AttributeReader.ReadDouble(xmlReader, StringDecoder.Decode(-1650825734)) ?? defaults.GetStrokeDashOffset());
        style.SetStrokeEndLineCap(AttributeReader.ReadEnum<PenLineCap>(xmlReader, StringDecoder.Decode(-1650825757)) ?? defaults.GetStrokeEndLineCap());
        style.SetStrokeLineJoin(AttributeReader.ReadEnum<PenLineJoin>(xmlReader, StringDecoder.Decode(-1650825784)) ?? defaults.GetStrokeLineJoin());
        style.SetStrokeMiterLimit(AttributeReader.ReadDouble(xmlReader, StringDecoder.Decode(-1650826185)) ?? defaults.GetStrokeMiterLimit());
        style.SetStrokeStartLineCap(AttributeReader.ReadEnum<PenLineCap>(xmlReader, StringDecoder.Decode(-1650826212)) ?? defaults.GetStrokeStartLineCap());
        style.SetStrokeThickness(AttributeReader.ReadDouble(xmlReader, StringDecoder.Decode(-1650826233)) ?? defaults.GetStrokeThickness());
        return style;
    }

    /// <summary>
    /// Adds two offset expressions that place the label in RenderRectangle: the outer one is
    /// evaluated against the rectangle width, the inner one against its height.
    /// </summary>
    private DefaultShapeAppearance ReadRectangleAppearance(XmlReader xmlReader, DefaultShapeAppearance defaults)
    {
        var appearance = new DefaultShapeAppearance();
        appearance.SetOuterOffset(AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650826131)) ?? defaults.GetOuterOffset());
        appearance.SetInnerOffset(AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650826150)) ?? defaults.GetInnerOffset());
        ReadAppearance(xmlReader, appearance, defaults);
        return appearance;
    }

    /// <summary>
    /// Adds the expression that places the label along the line, evaluated against the overlay
    /// width for rows and the height for columns.
    /// </summary>
    private ExpressionShapeAppearance ReadLineAppearance(XmlReader xmlReader, ExpressionShapeAppearance defaults)
    {
        var appearance = new ExpressionShapeAppearance();
        appearance.SetExpression(AttributeReader.ReadExpression(xmlReader, StringDecoder.Decode(-1650826173)) ?? defaults.GetExpression());
        ReadAppearance(xmlReader, appearance, defaults);
        return appearance;
    }

    private void ReadAppearance(XmlReader xmlReader, ShapeAppearance appearance, ShapeAppearance defaults)
    {
        appearance.SetIsVisible(AttributeReader.ReadBoolean(xmlReader, StringDecoder.Decode(-1650826071)) ?? defaults.GetIsVisible());
        appearance.SetFillBrush(AttributeReader.ReadBrush(xmlReader, StringDecoder.Decode(-1650826088)) ?? defaults.GetFillBrush());
        appearance.SetTextBrush(AttributeReader.ReadBrush(xmlReader, StringDecoder.Decode(-1650826112)) ?? defaults.GetTextBrush());
        appearance.SetFontSize(AttributeReader.ReadDouble(xmlReader, StringDecoder.Decode(-1650826008)) ?? defaults.GetFontSize());
        // The text format is taken as written; CreateLabel passes it to string.Format with the
        // line position or the rectangle's clipped bounds as arguments.
        appearance.SetTextFormat(xmlReader.GetAttribute(StringDecoder.Decode(-1650826026)) ?? defaults.GetTextFormat());
    }

    /// <summary>
    /// Horizontal quantities (x, widths, horizontal intervals and limits) are evaluated with the
    /// element width; vertical ones go through EvaluateHeight.
    /// </summary>
    private double EvaluateWidth(ArithmeticExpression value)
    {
        return value.Evaluate(_dimensions.Width);
    }

    private double EvaluateHeight(ArithmeticExpression value)
    {
        return value.Evaluate(_dimensions.Height);
    }

    private void RenderRectangles(
        double width,
        double height,
        double left,
        double top,
        ArithmeticExpression horizontalLimit,
        ArithmeticExpression? horizontalInterval,
        ArithmeticExpression verticalLimit,
        ArithmeticExpression? verticalInterval,
        StrokeStyle stroke,
        Brush fill,
        DefaultShapeAppearance label)
    {
        // Intervals are gaps between rectangles, so each step adds the rectangle size. Width 20
        // with interval 10 gives step 30, and interval -10 gives step -30, repeating leftward. An
        // interval of 0 is not positive and gives step -20.
        if (horizontalInterval.HasValue && verticalInterval.HasValue)
        {
            double horizontalStep = EvaluateWidth(horizontalInterval.Value);
            horizontalStep = horizontalStep > 0d ? horizontalStep + width : horizontalStep - width;
            double verticalStep = EvaluateHeight(verticalInterval.Value);
            verticalStep = verticalStep > 0d ? verticalStep + height : verticalStep - height;
            // verticalEnd is computed once, outside the nested lambda; the inner Repeat runs a
            // full column of y values for every x.
            double verticalEnd = EvaluateHeight(verticalLimit);

            Repeat(left, EvaluateWidth(horizontalLimit), horizontalStep,
                x => Repeat(top, verticalEnd, verticalStep,
                    y => RenderRectangle(width, height, x, y, stroke, fill, label)));
            return;
        }

        if (horizontalInterval.HasValue)
        {
            double step = EvaluateWidth(horizontalInterval.Value);
            step = step > 0d ? step + width : step - width;
            Repeat(left, EvaluateWidth(horizontalLimit), step,
                x => RenderRectangle(width, height, x, top, stroke, fill, label));
            return;
        }

        if (verticalInterval.HasValue)
        {
            double step = EvaluateHeight(verticalInterval.Value);
            step = step > 0d ? step + height : step - height;
            Repeat(top, EvaluateHeight(verticalLimit), step,
                y => RenderRectangle(width, height, left, y, stroke, fill, label));
        }
    }

    /// <summary>
    /// The intersection with the overlay bounds only decides whether anything is visible and where
    /// the label may go; the rectangle itself is drawn at full size. For example, x 280 and width
    /// 40 on a 300-wide element give a visible rect from 280 to 300, yet the rectangle is still
    /// drawn 40 wide.
    /// </summary>
    private void RenderRectangle(double width, double height, double x, double y, StrokeStyle stroke, Brush fill, DefaultShapeAppearance label)
    {
        Rect rect = new Rect(x, y, width, height);
        rect.Intersect(_dimensions);
        if (rect.IsEmpty)
        {
            return;
        }

        var rectangle = new Rectangle()
        {
            RadiusX = 0,
            RadiusY = 0,
            Width = width,
            Height = height,
            Fill = fill
        };

        Canvas.SetLeft(rectangle, x);
        Canvas.SetTop(rectangle, y);
        stroke.ApplyTo(rectangle);
        _canvas.Children.Add(rectangle);

        if (label != null && label.GetIsVisible())
        {
            double labelWidth;
            // The format arguments are the clipped bounds: {0} is left, {1} top, {2} width and {3}
            // height.
            Border border = CreateLabel(new object[] { rect.Left, rect.Top, rect.Width, rect.Height }, label, out labelWidth);
            // The label is centered on x plus the outer offset, then clamped into the visible
            // rect. Max is applied last, so a label wider than the rect aligns to its left edge.
            // Vertically, 12 is used as the label height and 6 as half of it.
            Canvas.SetLeft(border, Math.Max(rect.Left, Math.Min(rect.Right - labelWidth, Math.Round(x + label.GetOuterOffset().Evaluate(width) - labelWidth / 2d))));
            Canvas.SetTop(border, Math.Max(rect.Top, Math.Min(rect.Bottom - 12d, Math.Round(y + label.GetInnerOffset().Evaluate(height) - 6d))));
            _canvas.Children.Add(border);
        }
    }

    private void RenderRows(ArithmeticExpression start, ArithmeticExpression from, ArithmeticExpression to, ArithmeticExpression limit, ArithmeticExpression interval, StrokeStyle stroke, ExpressionShapeAppearance label)
    {
        Repeat(EvaluateHeight(start), EvaluateHeight(limit), EvaluateHeight(interval),
            y => RenderRow(y, EvaluateWidth(from), EvaluateWidth(to), stroke, label));
    }

    private void RenderColumns(ArithmeticExpression start, ArithmeticExpression from, ArithmeticExpression to, ArithmeticExpression limit, ArithmeticExpression interval, StrokeStyle stroke, ExpressionShapeAppearance label)
    {
        Repeat(EvaluateWidth(start), EvaluateWidth(limit), EvaluateWidth(interval),
            x => RenderColumn(x, EvaluateHeight(from), EvaluateHeight(to), stroke, label));
    }

    private void RenderRow(double y, double x1, double x2, StrokeStyle stroke, ExpressionShapeAppearance label)
    {
        // The stroke's half-pixel offset is added to the position, and a row whose adjusted
        // position lies outside 0 to height is dropped; the label text still shows the unadjusted
        // y.
        double position = y + stroke.GetHalfPixelOffset();
        if (position < _dimensions.Top || position > _dimensions.Bottom)
        {
            return;
        }

        var line = new Line()
        {
            Y1 = position,
            Y2 = position,
            X1 = x1,
            X2 = x2
        };
        stroke.ApplyTo(line);
        _canvas.Children.Add(line);

        if (label != null && label.GetIsVisible())
        {
            double labelWidth;
            Border border = CreateLabel(new object[] { y }, label, out labelWidth);
            // The label is centered on the label expression along the row and clamped into the
            // overlay. Min is applied last, so a label wider than the overlay starts left of zero.
            Canvas.SetLeft(border, Math.Min(_dimensions.Width - labelWidth, Math.Max(0d, Math.Round(EvaluateWidth(label.GetExpression()) - labelWidth / 2d))));
            // The label is centered vertically on y, using a nominal height of 12.
            Canvas.SetTop(border, Math.Min(_dimensions.Height - 12d, Math.Max(0d, Math.Round(y - 6d))));
            _canvas.Children.Add(border);
        }
    }

    private void RenderColumn(double x, double y1, double y2, StrokeStyle stroke, ExpressionShapeAppearance label)
    {
        double position = x + stroke.GetHalfPixelOffset();
        if (position < _dimensions.Left || position > _dimensions.Right)
        {
            return;
        }

        var line = new Line()
        {
            X1 = position,
            X2 = position,
            Y1 = y1,
            Y2 = y2
        };
        stroke.ApplyTo(line);
        _canvas.Children.Add(line);

        if (label != null && label.GetIsVisible())
        {
            double labelWidth;
            Border border = CreateLabel(new object[] { x }, label, out labelWidth);
            // Same clamping as for rows with the axes swapped; the vertical position here is not
            // rounded.
            Canvas.SetLeft(border, Math.Min(_dimensions.Width - labelWidth, Math.Max(0d, Math.Round(x - labelWidth / 2d))));
            Canvas.SetTop(border, Math.Min(_dimensions.Height - 12d, Math.Max(0d, EvaluateHeight(label.GetExpression()) - 6d)));
            _canvas.Children.Add(border);
        }
    }

    /// <summary>
    /// Calls action at start, start+step and so on while the value has not passed limit. Whether
    /// start lies above limit sets the comparison direction; the sign of step is not checked. Start
    /// 0, limit 100 and step 25 give calls at 0, 25, 50, 75 and 100. The counter caps the loop at
    /// 1024 calls, which also bounds a zero step or one moving away from limit.
    /// </summary>
    private static void Repeat(double start, double limit, double step, Action<double> action)
    {
        Func<double, bool> comparer = value => value <= limit;
        if (start > limit)
        {
            comparer = value => value >= limit;
        }

        int count = 0;
        double current = start;
        while (comparer(current) && count++ < 1024)
        {
            action(current);
            current += step;
        }
    }

    /// <summary>
    /// Builds a padded Border around the formatted text and reports its width so callers can center
    /// it. Measuring with an unbounded size lets the text take its natural width, and 4 is added
    /// for the padding of 2 on each side.
    /// </summary>
    private static Border CreateLabel(object[] values, ShapeAppearance appearance, out double width)
    {
        var textBlock = new TextBlock()
        {
            Text = string.Format(CultureInfo.InvariantCulture, appearance.GetTextFormat(), values),
            FontFamily = new FontFamily(StringDecoder.Decode(-1650832893)),
            FontSize = appearance.GetFontSize(),
            Foreground = appearance.GetTextBrush()
        };

        var label = new Border();
        label.Child = textBlock;
        label.Background = appearance.GetFillBrush();
        label.Padding = new Thickness(2, 0, 2, 0);

        textBlock.Measure(new Size(double.MaxValue, double.MaxValue));
        width = textBlock.ActualWidth + 4d;
        return label;
    }

    /// <summary>
    /// An absent or empty tags attribute matches everything. Otherwise the value is split on
    /// commas, each token is trimmed, and tokens are compared case-insensitively with tag; for a
    /// null or empty tag, one specific token also counts as a match. For example, " a , B" matches
    /// tag "b".
    /// </summary>
    private static bool MatchesTag(string tags, string tag)
    {
        if (string.IsNullOrEmpty(tags))
        {
            return true;
        }

        string[] tokens = tags.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                              .Select(token => token.Trim())
                              .ToArray();

        if (string.IsNullOrEmpty(tag))
        {
            if (tokens.Any(token => token.Equals(StringDecoder.Decode(-1650824209), StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
        }

        return tokens.Any(token => token.Equals(tag, StringComparison.OrdinalIgnoreCase));
    }
}
