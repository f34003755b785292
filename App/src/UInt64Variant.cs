/*
 * A ulong-typed variant built like the other VariantBase subclasses. SetValue2 unboxes signed and
 * floating numbers with casts and passes every other type to Convert.ToUInt64. Assign widens
 * another variant's value, chosen by its GetTypeCode. Clone copies both the value and the value
 * type.
 */
using System;

internal sealed class UInt64Variant : VariantBase
{
    private ulong value;
    public UInt64Variant()
    {
    }

    public ulong Value()
    {
        return this.value;
    }

    public void Value(ulong newValue)
    {
        this.value = newValue;
    }

    public override object GetBoxedValue()
    {
        return this.Value();
    }

    /// <summary>
    /// In the default unchecked context, casts from signed types reinterpret two's complement: a
    /// boxed int -1 becomes 18446744073709551615, whereas a boxed string "-1" reaching
    /// Convert.ToUInt64 throws OverflowException.
    /// </summary>
    public override void SetValue2(object boxed)
    {
        if (boxed is short)
        {
            this.Value((ulong)((short)boxed));
            return;
        }
        else
        {
            if (boxed is int)
            {
                this.Value((ulong)((int)boxed));
                return;
            }
            else
            {
                if (boxed is long)
                {
                    this.Value((ulong)((long)boxed));
                    return;
                }
                else
                {
                    if (boxed is float)
                    {
                        this.Value((ulong)((float)boxed));
                        return;
                    }
                    else
                    {
                        if (boxed is double)
                        {
                            this.Value((ulong)((double)boxed));
                            return;
                        }
                    }
                }
            }
        }
        // Unsigned types, bool, decimal and string all land here. Convert.ToUInt64 checks the
        // range and gives 0 for null.
        this.Value(System.Convert.ToUInt64(boxed));
    }

    public override VariantBase Clone()
    {
        UInt64Variant copy = new UInt64Variant();
        copy.Value(this.value);
        copy.SetValueType(this.GetValueType());
        return copy;
    }

    public override int GetTypeCode()
    {
        // 4 is the code that the Assign switches use for UInt64Variant.
        return 4;
    }

    public override VariantBase Assign(VariantBase other)
    {
        // The value type is copied first, even when the code then turns out to be unsupported.
        this.SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case 23:
                {
                    BoolValue boolValue = (BoolValue)other;
                    // A bool goes through Convert.ToByte, giving 1 or 0, and is then widened.
                    this.Value((ulong)System.Convert.ToByte(boolValue.GetValue()));
                    break;
                }
            case 24:
                {
                    ByteVariant byteVariant = (ByteVariant)other;
                    this.Value((ulong)byteVariant.Value());
                    break;
                }
            case 2:
                {
                    Int16Value int16Value = (Int16Value)other;
                    // Negative signed sources wrap around: an Int16 of -2 gives
                    // 18446744073709551614.
                    this.Value((ulong)int16Value.Value());
                    break;
                }
            case 18:
                {
                    IntValue intValue = (IntValue)other;
                    this.Value((ulong)intValue.Value());
                    break;
                }
            case 9:
                {
                    SByteValue sbyteValue = (SByteValue)other;
                    this.Value((ulong)sbyteValue.GetValue());
                    break;
                }
            case 22:
                {
                    UInt16Value uint16Value = (UInt16Value)other;
                    this.Value((ulong)uint16Value.GetUInt16());
                    break;
                }
            case 5:
                {
                    UInt32ValueNode uint32Value = (UInt32ValueNode)other;
                    this.Value((ulong)uint32Value.GetUInt32());
                    break;
                }
            case 16:
                {
                    LongValue longValue = (LongValue)other;
                    this.Value((ulong)longValue.GetValue());
                    break;
                }
            case 4:
                {
                    UInt64Variant uint64Variant = (UInt64Variant)other;
                    this.Value(uint64Variant.Value());
                    break;
                }
            case 11:
                {
                    EnumValue enumValue = (EnumValue)other;
                    // Enum and object values use Convert.ToUInt64, which throws on negatives
                    // instead of wrapping.
                    this.Value(System.Convert.ToUInt64((object)enumValue.GetValue()));
                    break;
                }
            case 21:
                {
                    ObjectValueNode objectValue = (ObjectValueNode)other;
                    this.Value(System.Convert.ToUInt64(objectValue.GetObject()));
                    break;
                }
            case 3:
                {
                    NativeIntValue nativeIntValue = (NativeIntValue)other;
                    // A native int is converted to long first, so its sign is extended before the
                    // reinterpretation.
                    this.Value((ulong)((long)nativeIntValue.Value()));
                    break;
                }
            case 13:
                {
                    NativeUIntValue nativeUIntValue = (NativeUIntValue)other;
                    this.Value((ulong)nativeUIntValue.GetValue());
                    break;
                }
            case 15:
                {
                    SingleValueNode singleValue = (SingleValueNode)other;
                    this.Value((ulong)singleValue.GetSingle());
                    break;
                }
            case 14:
                {
                    DoubleValueNode doubleValue = (DoubleValueNode)other;
                    // Floating values truncate toward zero; for example, 7.8 gives 7.
                    this.Value((ulong)doubleValue.GetDouble());
                    break;
                }
            default:
                // Any other type code throws ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
