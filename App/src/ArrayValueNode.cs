/*
 * Wraps one element of a possibly multi-dimensional System.Array, addressed by an int[] of
 * indices, as a TypedNode with type code 1. Get and set go through Array.GetValue and SetValue
 * with the whole indices array. Clone and Assign share both the array and the indices array by
 * reference, and Equals uses ArrayComparer to compare indices by content.
 */
using System;

internal sealed class ArrayValueNode : TypedNode {
    private System.Array array;
    private int[] indices;

    public ArrayValueNode() {
    }

    public System.Array GetArray() {
        return array;
    }

    public void SetArray(System.Array newArray) {
        array = newArray;
    }

    public int[] GetIndices() {
        return indices;
    }

    public void SetIndices(int[] newIndices) {
        indices = newIndices;
    }

    /// <summary>
    /// The indices array must have one entry per array dimension; for a 2x3 array, indices {1, 2}
    /// addresses the last element.
    /// </summary>
    public override object GetElement() {
        return GetArray().GetValue(GetIndices());
    }

    public override void SetElement(object element) {
        GetArray().SetValue(element, GetIndices());
    }

    /// <summary>
    /// The clone holds the same indices array instance, so changing its entries later moves both
    /// nodes to the new element.
    /// </summary>
    public override VariantBase Clone() {
        var copy = new ArrayValueNode();
        copy.SetArray(GetArray());
        copy.SetIndices(GetIndices());
        copy.ValueType(ValueType());
        copy.Tag(Tag());
        return copy;
    }

    public override int GetTypeCode() => 1;

    /// <summary>
    /// Accepts only type code 1 and throws ArgumentOutOfRangeException for anything else, after the
    /// tag has been taken from source.
    /// </summary>
    public override VariantBase Assign(VariantBase source) {
        Tag(source.Tag());
        int typeCode = source.GetTypeCode();
        switch (typeCode) {
            case 1: {
                ArrayValueNode node = (ArrayValueNode)source;
                SetArray(node.GetArray());
                SetIndices(node.GetIndices());
                ValueType(node.ValueType());
                break;
            }
            default: throw new ArgumentOutOfRangeException();
        }
        return this;
    }

    /// <summary>
    /// The array must be the same instance, while indices only need equal contents, so {0, 1} and a
    /// separate {0, 1} match.
    /// </summary>
    public override bool Equals(TypedNode other) {
        var node = (ArrayValueNode)other;
        return ReferenceEquals(GetArray(), node.GetArray()) && ArrayComparer.ArraysEqual(GetIndices(), node.GetIndices());
    }
}
