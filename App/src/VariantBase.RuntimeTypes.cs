/*
 * Declarations of the obfuscator runtime's value types that the other value classes derive
 * from or name, with the members they call. Nothing runs them: they belong to the
 * interpreter that ResourceHandle stands in for.
 */
using System;

internal abstract partial class VariantBase
{
    /// <summary>The value's type slot, as the value nodes name it.</summary>
    public Type Tag()
    {
        return GetValueType();
    }

    public void Tag(Type value)
    {
        SetValueType(value);
    }

    /// <summary>The same slot, as the numeric values name it.</summary>
    public Type GetIndex()
    {
        return GetValueType();
    }

    public void SetIndex(Type value)
    {
        SetValueType(value);
    }

    /// <summary>Whether the value refers to storage elsewhere rather than holding it.</summary>
    public virtual bool IsIndirect()
    {
        return false;
    }
}

/// <summary>A value that refers to an element of other storage.</summary>
internal abstract class TypedNode : VariantBase
{
    private Type elementType;

    public abstract object GetElement();

    public abstract void SetElement(object element);

    public abstract bool Equals(TypedNode other);

    public Type ValueType()
    {
        return elementType;
    }

    public void ValueType(Type value)
    {
        elementType = value;
    }

    public override bool IsIndirect()
    {
        return true;
    }

    public override object GetBoxedValue()
    {
        return GetElement();
    }

    public override void SetValue2(object value)
    {
        SetElement(value);
    }
}

internal abstract class ValueBase2<T>
{
}

internal interface IValueSource<T>
{
}

internal interface IStateHolder
{
}

internal interface IDisposableSource
{
}

internal interface IReadableSource
{
}

/// <summary>A parameter slot of an interpreted method.</summary>
internal sealed class ParameterState
{
}

/// <summary>A counter of a parsed block.</summary>
internal sealed class Tally
{
}

/// <summary>A buffer of bytes kept in encoded form.</summary>
internal interface IByteBuffer : IDisposable
{
    void SetByte(int index, ref byte value);

    void GetByte(int index, out byte value);

    int GetCount();

    void Clear();
}
