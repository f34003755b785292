/// <summary>
/// Checks two int arrays for equal contents: same reference or both null counts as equal, one null
/// as unequal, otherwise lengths and then each element are compared.
/// </summary>
internal static class ArrayComparer {
    public static bool ArraysEqual(int[] first, int[] second) {
        // Reference equality also covers the case where both are null, so two nulls compare equal
        // before the null checks run.
        if (first == second) {
            return true;
        } else if (first == null || second == null) {
            return false;
        } else if (first.Length != second.Length) {
            return false;
        } else {
            for (int index = 0; index < first.Length; index++) {
                if (first[index] != second[index]) {
                    return false;
                }
            }
        }
        return true;
    }
}
