/*
 * Compares two types loosely. By-ref, pointer and array types match when both sides have the same
 * kind and, recursively, matching element types; arrays also need the same rank, so int[] and
 * int[,] differ. Constructed generic types are reduced to their generic definitions, so List<int>
 * matches both List<string> and List<T>.
 */
using System;

internal static class TypeComparer
{
    public static bool TypeMatches(Type left, Type right)
    {
        if (left == right)
        {
            return true;
        }
        // Two nulls already matched in the reference check above, so here exactly one side is
        // null.
        if (left == null || right == null)
        {
            return false;
        }
        if (left.IsByRef)
        {
            return right.IsByRef && TypeComparer.TypeMatches(left.GetElementType(), right.GetElementType());
        }
        if (right.IsByRef)
        {
            return false;
        }
        if (left.IsPointer)
        {
            return right.IsPointer && TypeComparer.TypeMatches(left.GetElementType(), right.GetElementType());
        }
        if (right.IsPointer)
        {
            return false;
        }
        if (left.IsArray)
        {
            return right.IsArray && left.GetArrayRank() == right.GetArrayRank() && TypeComparer.TypeMatches(left.GetElementType(), right.GetElementType());
        }
        if (right.IsArray)
        {
            return false;
        }
        if (left.IsGenericType && !left.IsGenericTypeDefinition)
        {
            left = left.GetGenericTypeDefinition();
        }
        if (right.IsGenericType && !right.IsGenericTypeDefinition)
        {
            right = right.GetGenericTypeDefinition();
        }
        return left == right;
    }
}
