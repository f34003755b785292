/*
 * Holds a float as a VariantBase with type code 15. Assign converts from the listed numeric, enum
 * and object sources and throws ArgumentOutOfRangeException for any other type code, after the tag
 * is copied.
 */
using System;

internal sealed class SingleValueNode : VariantBase {
    private float value;

    public SingleValueNode() {
    }

    public float GetSingle() {
        return value;
    }

    public void SetSingle(float newValue) {
        value = newValue;
    }

    public override object GetBoxedValue() {
        return GetSingle();
    }

    /// <summary>
    /// Any IConvertible input goes through Convert.ToSingle, so numeric strings are parsed with the
    /// current culture.
    /// </summary>
    public override void SetValue2(object boxed) {
        SetSingle(System.Convert.ToSingle(boxed));
    }

    public override VariantBase Clone() {
        var copy = new SingleValueNode();
        copy.SetSingle(value);
        copy.Tag(Tag());
        return copy;
    }

    public override int GetTypeCode() => 15;

    /// <summary>
    /// Each case casts source to the class its type code implies, so a mismatched code and class
    /// throws InvalidCastException.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        switch (source.GetTypeCode()) {
            case 15: SetSingle(((SingleValueNode)source).GetSingle()); break;
            case 24: SetSingle((float)((ByteVariant)source).Value()); break;
            case 2: SetSingle((float)((Int16Value)source).Value()); break;
            case 18: SetSingle((float)((IntValue)source).Value()); break;
            case 16: SetSingle((float)((LongValue)source).GetValue()); break;
            case 9: SetSingle((float)((SByteValue)source).GetValue()); break;
            case 22: SetSingle((float)((UInt16Value)source).GetUInt16()); break;
            case 5: SetSingle((float)((UInt32ValueNode)source).GetUInt32()); break;
            case 4: SetSingle((float)((UInt64Variant)source).Value()); break;
            // Narrowing loses precision, and a double beyond the float range becomes infinity.
            case 14: SetSingle((float)((DoubleValueNode)source).GetDouble()); break;
            case 11: SetSingle(System.Convert.ToSingle(((EnumValue)source).GetValue())); break;
            // This unboxes, so only a boxed float works; a boxed double throws
            // InvalidCastException and null throws NullReferenceException.
            case 21: SetSingle((float)((ObjectValueNode)source).GetObject()); break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }
}
