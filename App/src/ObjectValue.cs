/*
 * Holds a boxed value type, or null, and copies other variants into it. The constructor and
 * SetValue both reject reference types. Assign either writes fields in place into the existing
 * box, takes the object of a type-21 node, or falls back to the sender's boxed value.
 */
using System;
using System.Reflection;

/// <summary>
/// Holds a boxed value type.
/// </summary>
internal sealed class ObjectValue : VariantBase
{
    private object objectInput;

    public ObjectValue(object value)
    {
        // Strings and class instances throw ArgumentException; null is allowed.
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        objectInput = value;
    }

    public object Value()
    {
        return objectInput;
    }

    public void SetValue(object value)
    {
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }
        objectInput = value;
    }

    public override object GetBoxedValue()
    {
        return Value();
    }

    public override void SetValue2(object value)
    {
        SetValue(value);
    }

    public override int GetTypeCode()
    {
        return 12;
    }

    /// <summary>
    /// Copies the value of another <see cref="VariantBase" /> into this instance.
    /// </summary>
    /// <param name="sender">The source value.</param>
    /// <returns>This instance.</returns>
    public override VariantBase Assign(VariantBase sender)
    {
        SetIndex(sender.GetIndex());
        switch (sender.GetTypeCode())
        {
            case 12:
                if (Value() != null)
                {
                    object value = ((ObjectValue) sender).Value();
                    Type t = Value().GetType();
                    // When the source is a compatible struct, its fields are copied into the
                    // existing box rather than replacing it, so every other reference to this
                    // boxed object sees the new values. Primitives, enums and incompatible values
                    // are replaced outright.
                    if (value != null && !t.IsPrimitive && !t.IsEnum && t.IsAssignableFrom(value.GetType()))
                    {
                        foreach (
                            FieldInfo pi in
                                t.GetFields(
                                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.SetField)
                            )
                        {
                            // Each instance field, public or not, is read from the source and
                            // written into this box through reflection.
                            pi.SetValue(Value(), pi.GetValue(value));
                        }
                    }
                    else
                    {
                        SetValue(value);
                    }
                }
                else SetValue(((ObjectValue) sender).Value());
                break;
            case 21:
                SetValue(((ObjectValueNode) sender).GetObject());
                break;
            default:
                // A sender that holds a non-null reference type, such as a StringValue, makes
                // SetValue throw ArgumentException.
                SetValue(sender.GetBoxedValue());
                break;
        }

        return this;
    }

    /// <summary>
    /// Creates a new object that is a clone of the current instance.
    /// </summary>
    /// <returns>
    /// A copy of this instance.
    /// </returns>
    public override VariantBase Clone()
    {
        // The clone shares the same boxed object, so an in-place field copy into either one shows
        // in the other.
        ObjectValue result = new ObjectValue(objectInput);
        result.SetIndex(GetIndex());
        return result;
    }
}
