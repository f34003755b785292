/*
 * A byte-typed variant that takes its value from boxed numbers or from other variants. SetValue2
 * unboxes common numeric types with C# casts, which in the default unchecked context keep only the
 * low 8 bits of an integer, and hands any other type to Convert.ToByte, which checks the range.
 * Assign switches on the other variant's GetTypeCode, casts it to the class that code pairs with,
 * and narrows its value in the same ways after copying the value type. Clone copies both the byte
 * and the value type.
 */
using System;

internal sealed class ByteVariant : VariantBase
{
    private byte value;
    public ByteVariant()
    {
    }

    public byte Value()
    {
        return this.value;
    }

    public void Value(byte newValue)
    {
        this.value = newValue;
    }

    public override VariantBase Clone()
    {
        ByteVariant copy = new ByteVariant();
        copy.Value(this.value);
        copy.SetValueType(this.GetValueType());
        return copy;
    }

    public override object GetBoxedValue()
    {
        return this.Value();
    }

    /// <summary>
    /// Example: a boxed int 300 becomes 44 (300 - 256), while a boxed decimal 300 falls through to
    /// Convert.ToByte and throws OverflowException.
    /// </summary>
    public override void SetValue2(object boxed)
    {
        if (boxed is short)
        {
            this.Value((byte)((short)boxed));
            return;
        }
        else
        {
            if (boxed is int)
            {
                this.Value((byte)((int)boxed));
                return;
            }
            else
            {
                if (boxed is long)
                {
                    this.Value((byte)((long)boxed));
                    return;
                }
                else
                {
                    if (boxed is ushort)
                    {
                        this.Value((byte)((ushort)boxed));
                        return;
                    }
                    else
                    {
                        if (boxed is uint)
                        {
                            this.Value((byte)((uint)boxed));
                            return;
                        }
                        else
                        {
                            if (boxed is ulong)
                            {
                                this.Value((byte)((ulong)boxed));
                                return;
                            }
                            else
                            {
                                if (boxed is float)
                                {
                                    this.Value((byte)((float)boxed));
                                    return;
                                }
                                else
                                {
                                    if (boxed is double)
                                    {
                                        this.Value((byte)((double)boxed));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // Reached by every type not tested above, including byte, sbyte, bool, decimal and string.
        // Convert.ToByte throws on out-of-range or unconvertible values and gives 0 for null.
        this.Value(System.Convert.ToByte(boxed));
    }

    /// <summary>
    /// 24 is the code that the Assign switches use to recognise a ByteVariant.
    /// </summary>
    public override int GetTypeCode()
    {
        return 24;
    }

    public override VariantBase Assign(VariantBase other)
    {
        // The value type is copied before the switch, so an unsupported code has already changed
        // it by the time the method throws.
        this.SetValueType(other.GetValueType());

        switch (other.GetTypeCode())
        {
            case 23:
                {
                    BoolValue boolValue = (BoolValue)other;
                    // Convert.ToByte maps true to 1 and false to 0.
                    this.Value(System.Convert.ToByte(boolValue.GetValue()));
                    break;
                }
            case 24:
                {
                    ByteVariant byteVariant = (ByteVariant)other;
                    this.Value(byteVariant.Value());
                    break;
                }
            case 2:
                {
                    Int16Value int16Value = (Int16Value)other;
                    this.Value((byte)int16Value.Value());
                    break;
                }
            case 18:
                {
                    IntValue intValue = (IntValue)other;
                    this.Value((byte)intValue.Value());
                    break;
                }
            case 16:
                {
                    LongValue longValue = (LongValue)other;
                    this.Value((byte)longValue.GetValue());
                    break;
                }
            case 9:
                {
                    SByteValue sbyteValue = (SByteValue)other;
                    this.Value((byte)sbyteValue.GetValue());
                    break;
                }
            case 11:
                {
                    EnumValue enumValue = (EnumValue)other;
                    // Enum and object values go through Convert.ToByte, so unlike the cast cases
                    // they throw when the value lies outside 0 to 255.
                    this.Value(System.Convert.ToByte((object)enumValue.GetValue()));
                    break;
                }
            case 14:
                {
                    DoubleValueNode doubleValue = (DoubleValueNode)other;
                    // Floating values are truncated toward zero; for example, 3.9 gives 3.
                    this.Value((byte)doubleValue.GetDouble());
                    break;
                }
            case 15:
                {
                    SingleValueNode singleValue = (SingleValueNode)other;
                    this.Value((byte)singleValue.GetSingle());
                    break;
                }
            case 3:
                {
                    NativeIntValue nativeIntValue = (NativeIntValue)other;
                    // The native int is narrowed to int first, then to byte.
                    this.Value((byte)(int)nativeIntValue.Value());
                    break;
                }
            case 13:
                {
                    NativeUIntValue nativeUIntValue = (NativeUIntValue)other;
                    this.Value((byte)(uint)nativeUIntValue.GetValue());
                    break;
                }
            case 22:
                {
                    UInt16Value uint16Value = (UInt16Value)other;
                    this.Value((byte)uint16Value.GetUInt16());
                    break;
                }
            case 5:
                {
                    UInt32ValueNode uint32Value = (UInt32ValueNode)other;
                    this.Value((byte)uint32Value.GetUInt32());
                    break;
                }
            case 4:
                {
                    UInt64Variant uint64Variant = (UInt64Variant)other;
                    this.Value((byte)uint64Variant.Value());
                    break;
                }
            case 21:
                {
                    ObjectValueNode objectValue = (ObjectValueNode)other;
                    this.Value(System.Convert.ToByte(objectValue.GetObject()));
                    break;
                }
            // Any other type code throws ArgumentOutOfRangeException without a message.
            default:
                throw new ArgumentOutOfRangeException();
        }
        return this;
    }
}
