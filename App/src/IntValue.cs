/*
 * Holds an int among the variant types and converts other values into it. SetValue2 takes a boxed
 * number: it casts wide, unsigned and floating types explicitly and passes the rest to
 * Convert.ToInt32. Assign copies the other variant's index and reads its value by type code,
 * narrowing it to int.
 */
using System;

/// <summary>
/// Holds a 32-bit integer value.
/// </summary>
internal sealed class IntValue : VariantBase
{
    private int intx;

    public IntValue()
    {
    }

    public int Value()
    {
        return intx;
    }

    public void SetValue(int value)
    {
        intx = value;
    }

    public override object GetBoxedValue()
    {
        return (object) Value();
    }

    public override void SetValue2(object value)
    {
        // The casts here are unchecked by default. A long or ulong keeps only its low 32 bits, so
        // 4294967297 becomes 1, and floats and doubles lose their fraction, so 2.9 becomes 2.
        if (value is long)
        {
            SetValue((int) (long) value);
            return;
        }
        if (value is ushort)
        {
            SetValue((int) (ushort) value);
            return;
        }
        if (value is uint)
        {
            SetValue((int) (uint) value);
            return;
        }
        if (value is ulong)
        {
            SetValue((int) (ulong) value);
            return;
        }
        if (value is float)
        {
            SetValue((int) (float) value);
            return;
        }
        if (value is double)
        {
            SetValue((int) (double) value);
            return;
        }

        // Other types, such as int, short, bool or a numeric string, go through Convert.ToInt32,
        // which gives 0 for null and throws on values it can't convert or that are out of range.
        SetValue(System.Convert.ToInt32(value));
    }

    public override VariantBase Clone()
    {
        IntValue result = new IntValue();
        result.SetValue(intx);
        // The clone keeps this instance's index as well as its value.
        result.SetIndex(GetIndex());
        return result;
    }

    public override int GetTypeCode()
    {
        return 18;
    }

    public override VariantBase Assign(VariantBase sender)
    {
        SetIndex(sender.GetIndex());
        switch (sender.GetTypeCode())
        {
            case 23:
                // true becomes 1 and false becomes 0.
                SetValue(System.Convert.ToByte(((BoolValue) sender).GetValue()));
                break;
            case 24:
                SetValue((int) ((ByteVariant) sender).Value());
                break;
            case 2:
                SetValue((int) ((Int16Value) sender).Value());
                break;
            case 18:
                SetValue(((IntValue) sender).Value());
                break;
            case 9:
                SetValue((int) ((SByteValue) sender).GetValue());
                break;
            case 22:
                SetValue((int) ((UInt16Value) sender).GetUInt16());
                break;
            case 16:
                SetValue(System.Convert.ToInt32(((LongValue) sender).GetValue()));
                break;
            case 11:
                SetValue(System.Convert.ToInt32(((EnumValue) sender).GetValue()));
                break;
            case 21:
                SetValue(System.Convert.ToInt32(((ObjectValueNode) sender).GetObject()));
                break;
            case 3:
                SetValue((int) ((NativeIntValue) sender).Value());
                break;
            case 13:
                // The value is narrowed to uint and then reinterpreted as int, so anything above
                // int.MaxValue becomes negative.
                SetValue((int) (uint) ((NativeUIntValue) sender).GetValue());
                break;
            case 15:
                SetValue((int) ((SingleValueNode) sender).GetSingle());
                break;
            case 14:
                SetValue((int) ((DoubleValueNode) sender).GetDouble());
                break;
            case 4:
                SetValue((int) ((UInt64Variant) sender).Value());
                break;
            case 5:
                SetValue((int) ((UInt32ValueNode) sender).GetUInt32());
                break;
            default:
                // Unlisted codes, such as 8 for StringValue or 7 for ObjectHolder, can't be
                // assigned to an int.
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
