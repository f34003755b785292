/*
 * The styles of the design guides: strokes of lines and bands, and the labels of ticks and bands,
 * with the defaults used when the guide XML sets nothing.
 */
using System.Windows.Media;
using System.Windows.Shapes;

/// <summary>
/// Defaults give a solid line one unit thick in a fixed colour; StrokeDashArray stays null, so
/// lines are solid unless a dash array is assigned.
/// </summary>
internal sealed class StrokeStyle {
    public StrokeStyle() {
        Stroke = new SolidColorBrush(Color.FromArgb(0xFF, 0x80, 0xD2, 0xCB));
        StrokeDashCap = PenLineCap.Flat;
        StrokeEndLineCap = PenLineCap.Flat;
        StrokeStartLineCap = PenLineCap.Flat;
        StrokeLineJoin = PenLineJoin.Miter;
        StrokeMiterLimit = 10.0;
        StrokeThickness = 1.0;
    }

    public Brush Stroke { get; set; }
    public DoubleCollection StrokeDashArray { get; set; }
    public PenLineCap StrokeDashCap { get; set; }
    public double StrokeDashOffset { get; set; }
    public PenLineCap StrokeEndLineCap { get; set; }
    public PenLineJoin StrokeLineJoin { get; set; }
    public double StrokeMiterLimit { get; set; }
    public PenLineCap StrokeStartLineCap { get; set; }
    public double StrokeThickness { get; set; }

    /// <summary>
    /// Half a pixel for odd whole thicknesses, so a line sits on device pixels.
    /// </summary>
    public double Offset {
        // The cast truncates before the parity test, so a thickness of 1 or 3.7 gives 0.5 and a
        // thickness of 2 or 2.9 gives 0.
        get { return ((int)StrokeThickness) % 2 == 1 ? 0.5 : 0.0; }
    }

    public void ApplyTo(Shape shape) {
        shape.Stroke = Stroke;
        // A null dash array is skipped rather than assigned, so the shape keeps the dash array it
        // already has.
        if (StrokeDashArray != null) {
            shape.StrokeDashArray = StrokeDashArray.Clone();
        }
        shape.StrokeDashCap = StrokeDashCap;
        shape.StrokeDashOffset = StrokeDashOffset;
        shape.StrokeEndLineCap = StrokeEndLineCap;
        shape.StrokeLineJoin = StrokeLineJoin;
        shape.StrokeMiterLimit = StrokeMiterLimit;
        shape.StrokeStartLineCap = StrokeStartLineCap;
        shape.StrokeThickness = StrokeThickness;
    }
}

internal class TextStyle {
    public TextStyle() {
        Background = new SolidColorBrush(Color.FromArgb(0xC0, 0x00, 0x00, 0x00));
        Foreground = new SolidColorBrush(Colors.White);
        FontSize = 10.0;
        // A composite format whose only placeholder is the value, so by default the label shows
        // the value alone.
        Format = "{0}";
    }

    /// <summary>
    /// The constructor does not set this, so labels start hidden until it is assigned true.
    /// </summary>
    public bool IsVisible { get; set; }
    public Brush Background { get; set; }
    public Brush Foreground { get; set; }
    public double FontSize { get; set; }
    public string Format { get; set; }
}

internal sealed class TickStyle : TextStyle {
    public Dimension Position { get; set; }
}

internal sealed class BandStyle : TextStyle {
    public BandStyle() {
        LabelX = Dimension.Parse("0.5*");
        LabelY = Dimension.Parse("0.5*");
    }

    public Dimension LabelX { get; set; }
    public Dimension LabelY { get; set; }
}
