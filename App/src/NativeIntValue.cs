/// <summary>
/// Holds a native integer value.
/// </summary>
internal sealed class NativeIntValue : VariantBase
{
    /// <summary>
    /// A native-sized integer, 32 or 64 bits wide depending on the process.
    /// </summary>
    private nint intEnd;

    public NativeIntValue()
    {
    }

    public nint Value()
    {
        return intEnd;
    }

    public void SetValue(nint value)
    {
        intEnd = value;
    }

    public override VariantBase Clone()
    {
        NativeIntValue result = new NativeIntValue();
        result.SetValue(intEnd);
        result.SetIndex(GetIndex());
        return result;
    }

    public override object GetBoxedValue()
    {
        return (object) Value();
    }

    public override void SetValue2(object value)
    {
        // Unboxing needs an exact match, so the boxed object must be an nint; any other boxed type
        // throws InvalidCastException.
        SetValue((nint) value);
    }

    public override int GetTypeCode()
    {
        return 3;
    }

    public override VariantBase Assign(VariantBase sender)
    {
        SetIndex(sender.GetIndex());
        // Small signed and unsigned types widen through int, while 32- and 64-bit unsigned and
        // floating types widen through long.
        switch (sender.GetTypeCode())
        {
            case 3:
                SetValue(((NativeIntValue) sender).Value());
                break;
            case 24:
                SetValue((System.IntPtr) (int) ((ByteVariant) sender).Value());
                break;
            case 2:
                SetValue((System.IntPtr) (int) ((Int16Value) sender).Value());
                break;
            case 18:
                SetValue((System.IntPtr) ((IntValue) sender).Value());
                break;
            case 9:
                SetValue((System.IntPtr) (int) ((SByteValue) sender).GetValue());
                break;
            case 22:
                SetValue((System.IntPtr) (int) ((UInt16Value) sender).GetUInt16());
                break;
            case 5:
                SetValue((System.IntPtr) (long) ((UInt32ValueNode) sender).GetUInt32());
                break;
            case 16:
                SetValue((System.IntPtr) ((LongValue) sender).GetValue());
                break;
            case 4:
                // A ulong above long.MaxValue turns negative in the unchecked cast to long.
                SetValue((System.IntPtr) (long) ((UInt64Variant) sender).Value());
                break;
            case 21:
                SetValue((nint) ((ObjectValueNode) sender).GetObject());
                break;
            case 15:
                // Floating values are truncated toward zero through long, so -2.7 becomes -2.
                SetValue((System.IntPtr) (long) ((SingleValueNode) sender).GetSingle());
                break;
            case 11:
                // An enum goes through Convert.ToInt64 and is stored by its numeric value.
                SetValue(new System.IntPtr(System.Convert.ToInt64(((EnumValue) sender).GetValue())));
                break;
            case 14:
                SetValue((System.IntPtr) (long) ((DoubleValueNode) sender).GetDouble());
                break;
            case 20:
                MethodValue other = (MethodValue) sender;
                // Code 20 stores whatever GetMethodPointer returns for the MethodValue.
                SetValue(other.GetMethodPointer());
                break;
            default:
                // Other codes, for example 23 for BoolValue or 8 for StringValue, throw.
                throw new System.ArgumentOutOfRangeException();
        }

        return this;
    }
}
