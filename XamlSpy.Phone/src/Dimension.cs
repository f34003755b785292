/*
 * A guide length: a sum of signed terms, each a pixel count or a star fraction of the available
 * size, e.g. "0.5*-10" is half the size less 10 pixels.
 */
using System;
using System.Collections.Generic;

internal enum LengthUnit {
    Pixel = 0,
    Star = 1,
}

internal struct Dimension {
    private UnitValue[] terms;
    private bool[] negative;

    /// <summary>
    /// The length for the given size: star terms are rounded fractions of it.
    /// </summary>
    public double Evaluate(double size) {
        double value = 0;
        if (terms != null) {
            for (int i = 0; i < terms.Length; i++) {
                double amount = terms[i].GetValue();
                if (terms[i].GetUnit() == LengthUnit.Star) {
                    amount = Math.Round(amount * size);
                }
                value += negative[i] ? -amount : amount;
            }
        }
        return value;
    }

    public static Dimension Parse(string value) {
        if (value == null) {
            throw new ArgumentNullException("value");
        }
        var terms = new List<UnitValue>();
        var signs = new List<bool>();
        bool minus = false;
        int index = 0;
        int sign;
        // Every '+' or '-' ends a term; consecutive or leading signs add no term, the last sign counts.
        while ((sign = value.IndexOfAny(new[] { '-', '+' }, index)) != -1) {
            if (sign > index && value.Substring(index, sign - index).Trim().Length > 0) {
                terms.Add(UnitValue.Parse(value.Substring(index, sign - index)));
                signs.Add(minus);
            }
            minus = value[sign] == '-';
            index = sign + 1;
        }
        terms.Add(UnitValue.Parse(value.Substring(index)));
        signs.Add(minus);
        return new Dimension { terms = terms.ToArray(), negative = signs.ToArray() };
    }
}
