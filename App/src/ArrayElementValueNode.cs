/*
 * Wraps one element of a System.Array, addressed by a single long index, as a TypedNode with type
 * code 0. Reads and writes go straight to the shared array, so changes made through this node show
 * up in the array and in every other node holding it. Clone and Assign copy the array reference,
 * index, value type and tag, and Equals compares array identity and index.
 */
using System;

internal sealed class ArrayElementValueNode : TypedNode {
    private System.Array array;
    private long index;

    public ArrayElementValueNode() {
    }

    public System.Array GetArray() {
        return array;
    }

    public void SetArray(System.Array newArray) {
        array = newArray;
    }

    public long GetIndex() {
        return index;
    }

    public void SetIndex(long newIndex) {
        index = newIndex;
    }

    /// <summary>
    /// Reads live from the array on each call rather than caching, so it reflects writes made
    /// elsewhere; the single long index suits one-dimensional arrays.
    /// </summary>
    public override object GetElement() {
        return array.GetValue(index);
    }

    public override void SetElement(object element) {
        array.SetValue(element, index);
    }

    public override int GetTypeCode() => 0;

    /// <summary>
    /// Only another type-code-0 node can be assigned; any other code throws
    /// ArgumentOutOfRangeException after the tag has already been copied. The array reference is
    /// shared, not copied.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        int typeCode = source.GetTypeCode();
        switch (typeCode) {
            case 0: {
                ArrayElementValueNode node = (ArrayElementValueNode)source;
                SetArray(node.GetArray());
                SetIndex(node.GetIndex());
                ValueType(node.ValueType());
                break;
            }
            default: throw new System.ArgumentOutOfRangeException();
        }
        return this;
    }

    public override VariantBase Clone() {
        var copy = new ArrayElementValueNode();
        copy.SetArray(array);
        copy.SetIndex(index);
        copy.ValueType(ValueType());
        copy.Tag(Tag());
        return copy;
    }

    /// <summary>
    /// The cast throws if other is not an ArrayElementValueNode; equality means the same array
    /// instance and the same index, never equal contents.
    /// </summary>
    public override bool Equals(TypedNode other) {
        var node = (ArrayElementValueNode)other;
        return GetIndex() == node.GetIndex() && ReferenceEquals(GetArray(), node.GetArray());
    }
}
