/*
 * Treats two ReflectedProperty instances as equal when their property names match, so name-keyed
 * sets and Distinct collapse same-named properties; two nulls are equal, but hashing a null
 * throws.
 */
using System;
using System.Collections.Generic;

internal sealed class PropertyNameComparer : EqualityComparer<ReflectedProperty>
{
    public override bool Equals(ReflectedProperty x, ReflectedProperty y)
    {
        if (x == null && y == null)
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return x.GetPropertyName() == y.GetPropertyName();
    }

    public override int GetHashCode(ReflectedProperty obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(StringDecoder.Decode(-1650828553));
        }

        return obj.GetPropertyName().GetHashCode();
    }
}
