/*
 * Holds a double as a VariantBase with type code 14. Assign takes the value from sources with
 * other numeric type codes, widening each to double.
 */
using System;

internal sealed class DoubleValueNode : VariantBase {
    private double value;

    public DoubleValueNode() {
    }

    public double GetDouble() {
        return value;
    }

    public void SetDouble(double newValue) {
        value = newValue;
    }

    public override object GetBoxedValue() {
        return GetDouble();
    }

    public override void SetValue2(object boxed) {
        SetDouble(System.Convert.ToDouble(boxed));
    }

    public override VariantBase Clone() {
        var copy = new DoubleValueNode();
        copy.SetDouble(value);
        copy.Tag(Tag());
        return copy;
    }

    public override int GetTypeCode() => 14;

    /// <summary>
    /// Each case casts source to the class its type code implies, so a mismatched code and class
    /// throws InvalidCastException. Unlisted codes throw ArgumentOutOfRangeException after the tag
    /// is copied.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        switch (source.GetTypeCode()) {
            case 14: SetDouble(((DoubleValueNode)source).GetDouble()); break;
            case 15: SetDouble(((SingleValueNode)source).GetSingle()); break;
            case 24: SetDouble(((ByteVariant)source).Value()); break;
            case 2: SetDouble(((Int16Value)source).Value()); break;
            case 18: SetDouble(((IntValue)source).Value()); break;
            case 16: SetDouble(((LongValue)source).GetValue()); break;
            case 9: SetDouble(((SByteValue)source).GetValue()); break;
            case 22: SetDouble(((UInt16Value)source).GetUInt16()); break;
            case 5: SetDouble(((UInt32ValueNode)source).GetUInt32()); break;
            case 4: SetDouble(((UInt64Variant)source).Value()); break;
            // This unboxes, so it works only when the held object is a boxed double; a boxed int
            // throws InvalidCastException and null throws NullReferenceException.
            case 21: SetDouble((double)((ObjectValueNode)source).GetObject()); break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }
}
