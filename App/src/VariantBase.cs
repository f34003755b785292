/*
 * Abstract base for typed value holders: subclasses implement boxing, conversion, cloning and a
 * numeric type code, while the base only stores a Type alongside.
 */
using System;

internal abstract partial class VariantBase
{
    private Type valueType;
    public abstract void SetValue2(object value);
    public abstract VariantBase Assign(VariantBase other);
    public abstract VariantBase Clone();
    public abstract object GetBoxedValue();
    public abstract int GetTypeCode();
    protected VariantBase()
    {
    }

    public Type GetValueType()
    {
        return this.valueType;
    }

    public void SetValueType(Type type)
    {
        this.valueType = type;
    }
}
