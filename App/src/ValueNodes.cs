/*
 * The obfuscator runtime's remaining value kinds that the other value classes convert
 * from (see VariantBase.RuntimeTypes.cs): each holds one value, reports its type code and takes another
 * value's boxed content on Assign.
 */
using System;
using System.Reflection;

internal abstract class PlainValue<T> : VariantBase
{
    protected T value;

    public override object GetBoxedValue()
    {
        return value;
    }

    public override void SetValue2(object boxed)
    {
        value = boxed is T ? (T)boxed : (T)Convert.ChangeType(boxed, typeof(T));
    }

    public override VariantBase Clone()
    {
        return (VariantBase)MemberwiseClone();
    }

    public override VariantBase Assign(VariantBase other)
    {
        SetValueType(other.GetValueType());
        SetValue2(other.GetBoxedValue());
        return this;
    }
}

internal sealed class Int16Value : PlainValue<short>
{
    public short Value() => value;

    public override int GetTypeCode() => 2;
}

internal sealed class SByteValue : PlainValue<sbyte>
{
    public sbyte GetValue() => value;

    public override int GetTypeCode() => 9;
}

internal sealed class EnumValue : PlainValue<Enum>
{
    public Enum GetValue() => value;

    public override int GetTypeCode() => 11;
}

internal sealed class NativeUIntValue : PlainValue<UIntPtr>
{
    public UIntPtr GetValue() => value;

    public override int GetTypeCode() => 13;
}

internal sealed class LongValue : PlainValue<long>
{
    public long GetValue() => value;

    public override int GetTypeCode() => 16;
}

/// <summary>A method, as its entry point.</summary>
internal sealed class MethodValue : PlainValue<MethodBase>
{
    public IntPtr GetMethodPointer() => value.MethodHandle.GetFunctionPointer();

    public override int GetTypeCode() => 20;
}
