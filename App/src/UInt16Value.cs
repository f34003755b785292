/*
 * Holds a ushort as a VariantBase with type code 22. SetValue2 narrows boxed numbers to 16 bits,
 * and Assign converts from bool, integer, enum, object, native-int and floating sources. Any other
 * type code throws ArgumentOutOfRangeException.
 */
using System;

internal sealed class UInt16Value : VariantBase {
    private ushort value;

    public UInt16Value() {
    }

    public ushort GetUInt16() {
        return value;
    }

    public void SetUInt16(ushort newValue) {
        value = newValue;
    }

    public override object GetBoxedValue() {
        return GetUInt16();
    }

    /// <summary>
    /// Boxed short, int, long, uint, ulong, float and double are narrowed by explicit cast, so in
    /// an unchecked context 65536 becomes 0 and -1 becomes 65535. Other types go through
    /// Convert.ToUInt16, which throws OverflowException when the value is out of range.
    /// </summary>
    public override void SetValue2(object boxed) {
        if (boxed is short) { SetUInt16((ushort)(short)boxed); return; }
        if (boxed is int) { SetUInt16((ushort)(int)boxed); return; }
        if (boxed is long) { SetUInt16((ushort)(long)boxed); return; }
        if (boxed is uint) { SetUInt16((ushort)(uint)boxed); return; }
        if (boxed is ulong) { SetUInt16((ushort)(ulong)boxed); return; }
        if (boxed is float) { SetUInt16((ushort)(float)boxed); return; }
        if (boxed is double) { SetUInt16((ushort)(double)boxed); return; }
        SetUInt16(System.Convert.ToUInt16(boxed));
    }

    public override VariantBase Clone() {
        var copy = new UInt16Value();
        copy.SetUInt16(value);
        copy.Tag(Tag());
        return copy;
    }

    public override int GetTypeCode() => 22;

    /// <summary>
    /// Each case casts source to the class its type code implies, so a mismatched code and class
    /// throws InvalidCastException.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        switch (source.GetTypeCode()) {
            // A bool becomes 0 or 1 through Convert.ToByte before widening to ushort.
            case 23: SetUInt16((ushort)System.Convert.ToByte(((BoolValue)source).GetValue())); break;
            case 24: SetUInt16((ushort)((ByteVariant)source).Value()); break;
            case 2: SetUInt16((ushort)((Int16Value)source).Value()); break;
            case 18: SetUInt16((ushort)((IntValue)source).Value()); break;
            case 9: SetUInt16((ushort)((SByteValue)source).GetValue()); break;
            case 22: SetUInt16(((UInt16Value)source).GetUInt16()); break;
            case 5: SetUInt16((ushort)((UInt32ValueNode)source).GetUInt32()); break;
            case 16: SetUInt16((ushort)((LongValue)source).GetValue()); break;
            case 4: SetUInt16((ushort)((UInt64Variant)source).Value()); break;
            // Enum and object sources use Convert.ToUInt16, so unlike the casts these throw
            // OverflowException when the value does not fit.
            case 11: SetUInt16(System.Convert.ToUInt16(((EnumValue)source).GetValue())); break;
            case 21: SetUInt16(System.Convert.ToUInt16(((ObjectValueNode)source).GetObject())); break;
            // The native int goes through IntPtr.ToInt32, which throws OverflowException on a
            // 64-bit process when the value does not fit in 32 bits, and is then narrowed to 16
            // bits.
            case 3: SetUInt16((ushort)((System.IntPtr)((NativeIntValue)source).Value()).ToInt32()); break;
            // The native unsigned int goes through UIntPtr.ToUInt32, which throws
            // OverflowException on a 64-bit process when the value does not fit in 32 bits, and is
            // then narrowed to 16 bits.
            case 13: SetUInt16((ushort)((System.UIntPtr)((NativeUIntValue)source).GetValue()).ToUInt32()); break;
            case 15: SetUInt16((ushort)((SingleValueNode)source).GetSingle()); break;
            case 14: SetUInt16((ushort)((DoubleValueNode)source).GetDouble()); break;
            default: throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }
}
