/*
 * Immutable holder of two values whose equality and hash code combine both items through the
 * default equality comparers. Two pairs with equal items therefore compare equal and hash alike,
 * which lets a pair serve as a dictionary or set key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair<T0, T1> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 item1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 item2;

    [DebuggerHidden]
    public Pair(T0 first, T1 second) {
        this.item1 = first;
        this.item2 = second;
    }

    public T0 Item1() {
        return this.item1;
    }

    public T1 Item2() {
        return this.item2;
    }

    [DebuggerHidden]
    public override bool Equals(object obj) {
        Pair<T0, T1> other = obj as Pair<T0, T1>;
        // The as cast yields null for any other type, including a Pair with different type
        // arguments, so those compare unequal. Null items are handed to the comparers.
        return other != null && EqualityComparer<T0>.Default.Equals(this.item1, other.item1) && EqualityComparer<T1>.Default.Equals(this.item2, other.item2);
    }

    [DebuggerHidden]
    public override int GetHashCode() {
        // The first item's hash is added to a seed and multiplied before the second is added, so
        // swapping the two items usually changes the result.
        return (((81965104 + EqualityComparer<T0>.Default.GetHashCode(this.item1)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(this.item2));
    }

    [DebuggerHidden]
    public override string ToString() {
        // A null item's ToString is skipped by the null-conditional operator, and string.Format
        // renders the resulting null argument as an empty string.
        return string.Format(null, StringTable.Get(1248515232), new object[] { this.item1?.ToString(), this.item2?.ToString() });
    }
}
