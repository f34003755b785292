/// <summary>
/// Pairs a number with a LengthUnit parsed from text. Parse trims the input, treats a trailing * as
/// Star and strips it, and otherwise uses Pixel. The rest is read as an invariant float, so " 2.5*
/// " gives 2.5 Star and "40" gives 40 Pixel. A bare "*" leaves nothing to read and throws
/// ArgumentException, and null throws ArgumentNullException.
/// </summary>
internal struct UnitValue {
    private double length;
    private LengthUnit unit;

    public double GetValue() {
        return this.length;
    }

    public void SetValue(double value) {
        this.length = value;
    }

    public LengthUnit GetUnit() {
        return this.unit;
    }

    public void SetUnit(LengthUnit value) {
        this.unit = value;
    }

   public static UnitValue Parse(string value) {
       if (value == null) {
           throw new global::System.ArgumentNullException("value");
        }
        value = value.Trim();
        LengthUnit unit = LengthUnit.Pixel;
        if (value.EndsWith("*")) {
            unit = LengthUnit.Star;
            value = value.Substring(0, value.Length - 1);
        }
        double number;
        if (double.TryParse(value, global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out number)) {
                UnitValue result;
                result = default(UnitValue);
                result.SetValue(number);
                result.SetUnit(unit);
            return result;
        }
        throw new global::System.ArgumentException(string.Format(global::System.Globalization.CultureInfo.InvariantCulture, "Cannot convert '{0}' to System.Windows.Controls.DataGridLength", new object[]{ value }));
    }
}
