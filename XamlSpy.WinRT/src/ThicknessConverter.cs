/*
 * Reads and writes Thickness values as number lists using the XAML shorthand: one number sets all
 * sides, two set left/right then top/bottom, and four set left, top, right, bottom in that order.
 * Parsing goes through the NumberListParser handed to the base class.
 */
using System;
using System.Globalization;
using Windows.UI.Xaml;

internal sealed class ThicknessConverter : ValueConverterBase<Thickness, double> {
    public ThicknessConverter() : base(new NumberListParser()) {
    }

    public override Thickness ConvertFrom(string value) {
        double[] values = this.ConvertFromInvariantStringHelper(value, null);
        // When the helper returns null, the result is an all-zero thickness rather than an error.
        if (values == null) {
            return new Thickness();
        }
        if (values.Length == 1) {
            return new Thickness { 
                Left = values[0], 
                Top = values[0], 
                Right = values[0], 
                Bottom = values[0]
            };
        }
        if (values.Length == 2) {
            // For example, "4,8" gives Left 4, Top 8, Right 4 and Bottom 8.
            return new Thickness { 
                Left = values[0], 
                Top = values[1], 
                Right = values[0], 
                Bottom = values[1] 
            };
        }
        // Any other count, such as zero, three or five numbers, throws, and the original input
        // appears in the message.
        if (values.Length != 4) {
            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, StringTable.Get(1248516483), new object[] { value }));
        }
        return new Thickness { 
            Left = values[0], 
            Top = values[1], 
            Right = values[2], 
            Bottom = values[3] 
        };
    }

    public override string ConvertTo(Thickness thickness) {
        // Always writes all four values in the order ConvertFrom reads them, so the output
        // parses back to the same thickness.
        return this.ConvertToInvariantStringSerializerHelper(new double[] { thickness.Left, thickness.Top, thickness.Right, thickness.Bottom });
    }
}
