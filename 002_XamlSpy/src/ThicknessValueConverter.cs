/*
 * Converts between Thickness values and text, using a list of doubles parsed by the base
 * converter. Parsing follows the XAML shorthand of one, two or four numbers, and formatting always
 * writes all four sides in Left, Top, Right, Bottom order.
 */
using System;
using System.Globalization;
using Windows.UI.Xaml;

internal sealed class ThicknessValueConverter : ArrayConverterBase<Windows.UI.Xaml.Thickness, double> {
    public ThicknessValueConverter()
    : base(new DoubleStringConverter()) {
    }
    public override Windows.UI.Xaml.Thickness ParseThickness(string text) {
        double[] vector = this.ParseVector(text, null);
        // A null vector yields the default Thickness, with all sides zero.
        if (vector == null) {
            return default(Windows.UI.Xaml.Thickness);
        }
        else if (vector.Length == 1) {
            return new Windows.UI.Xaml.Thickness {
                Left = vector[0],
                Top = vector[0],
                Right = vector[0],
                Bottom = vector[0],
            };
        }
        else if (vector.Length == 2) {
            // Two values set the horizontal pair, then the vertical pair: values 4 and 8 give Left
            // and Right 4, Top and Bottom 8.
            return new Windows.UI.Xaml.Thickness {
                Left = vector[0],
                Top = vector[1],
                Right = vector[0],
                Bottom = vector[1],
            };
        }
        else if (vector.Length == 4) {
            return new Windows.UI.Xaml.Thickness {
                Left = vector[0],
                Top = vector[1],
                Right = vector[2],
                Bottom = vector[3],
            };
        }
        // Any other count, such as zero, three or five values, throws.
        throw new global::System.ArgumentException(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, StringDecoder.Decode(-1650835430), text));
    }
    public override string FormatThickness(Windows.UI.Xaml.Thickness thickness) {
        return this.ToString(new [] {
            thickness.Left,
            thickness.Top,
            thickness.Right,
            thickness.Bottom,
        });
    }
}
