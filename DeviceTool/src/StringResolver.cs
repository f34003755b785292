/*
 * Maps integer ids to strings through a lock-guarded cache, calling ResolveString on a miss. The
 * cache is an open-addressing table whose size is a power of two, indexed by id & (length - 1)
 * with linear probing that wraps to slot zero. It doubles once more than half its slots are
 * filled, so an empty slot always remains to end a probe.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

internal static partial class StringResolver
{
    private static readonly StringCache cache;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        // A request for 10 strings doubles to 20, so the table starts with 32 slots.
        cache = new StringCache(10);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string GetString(int id)
    {
        string t0;
        // On a miss, ResolveString is called while the lock is still held.
        lock(cache) {
            t0 = cache.Find(id);
            if (t0 == null) {
                return ResolveString(id);
            }
        }
        return t0;
    }

    // The strings stay hidden: an id resolves to "_" and its number, which is cached.
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string ResolveString(int id)
    {
        var text = "_" + id.ToString(CultureInfo.InvariantCulture);
        cache.Store(id, text);
        return text;
    }

    internal sealed class StringCache
    {
        private Bucket[] buckets;
        private int count;

        public StringCache()
        {
            buckets = new Bucket[16];
        }

        public StringCache(int numStrings)
        {
            var num = 16;
            numStrings <<= 1;
            // Stops at the first power of two at least twice the requested count; if num overflows
            // to a negative value, 16 slots are used instead.
            while (num < numStrings && num > 0) {
                num <<= 1;
            }
            if (num < 0) {
                num = 16;
            }
            buckets = new Bucket[num];
        }

        public int GetCount()
        {
            return count;
        }

        private void Grow()
        {
            var externalTable = buckets;
            var length = externalTable.Length;
            var num2 = length << 1;
            // If doubling would overflow, the table is kept unchanged.
            if (num2 <= 0) {
                return;
            }
            var array = new Bucket[num2];
            var num3 = 0;
            var index = 0;
            while (index < length) {
                var text = externalTable[index].Text;
                if (text != null) {
                    var l = externalTable[index].Hash;
                    // Each entry is reinserted at its hash masked to the new size, probing forward
                    // past occupied slots; count is then recomputed from the copied entries.
                    var num6 = l & (num2 - 1);
                    while (true) {
                        if (array[num6].Text == null) {
                            array[num6].Text = text;
                            array[num6].Hash = l;
                            num3++;
                            break;
                        }
                        num6++;
                        if (num6 >= num2) {
                            num6 = 0;
                        }
                    }
                }
                index++;
            }
            buckets = array;
            count = num3;
        }

        public string Find(int id)
        {
            var array = buckets;
            var length = array.Length;
            var num2 = id & (length - 1);
            string text = null;
            while (true) {
                // Empty slots hold Hash 0, so an id of 0 stops at the first empty slot and returns
                // null.
                if (array[num2].Hash == id) {
                    text = array[num2].Text;
                    break;
                }
                if (array[num2].Text == null) {
                    break;
                }
                num2++;
                if (num2 >= length) {
                    num2 = 0;
                }
            }
            return text;
        }

        public void Store(int id, string s)
        {
            int slot;
            var array = buckets;
            var length = array.Length;
            var flag = false;
            var num = length >> 1;
            slot = id & (length - 1);
            while (true) {
                var num2 = array[slot].Hash;
                flag = (array[slot].Text == null);
                // A known id has its text replaced without changing count, and a new id takes the
                // first empty slot; with 32 slots, the 17th new entry pushes count past 16 and
                // triggers Grow.
                if (num2 == id || flag) {
                    array[slot].Text = s;
                    if (flag) {
                        array[slot].Hash = id;
                        count++;
                        if (count > num) {
                            Grow();
                        }
                        return;
                    }
                    return;
                }
                slot++;
                if (slot >= length) {
                    slot = 0;
                }
            }
        }

        internal struct Bucket
        {
            public int Hash;

            public string Text;
        }
    }
}
