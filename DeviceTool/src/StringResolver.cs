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
        string text;
        // On a miss, ResolveString is called while the lock is still held.
        lock(cache) {
            text = cache.Find(id);
            if (text == null) {
                return ResolveString(id);
            }
        }
        return text;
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
            var size = 16;
            numStrings <<= 1;
            // Stops at the first power of two at least twice the requested count; if size overflows
            // to a negative value, 16 slots are used instead.
            while (size < numStrings && size > 0) {
                size <<= 1;
            }
            if (size < 0) {
                size = 16;
            }
            buckets = new Bucket[size];
        }

        public int GetCount()
        {
            return count;
        }

        private void Grow()
        {
            var oldBuckets = buckets;
            var length = oldBuckets.Length;
            var newLength = length << 1;
            // If doubling would overflow, the table is kept unchanged.
            if (newLength <= 0) {
                return;
            }
            var newBuckets = new Bucket[newLength];
            var newCount = 0;
            var index = 0;
            while (index < length) {
                var text = oldBuckets[index].Text;
                if (text != null) {
                    var hash = oldBuckets[index].Hash;
                    // Each entry is reinserted at its hash masked to the new size, probing forward
                    // past occupied slots; count is then recomputed from the copied entries.
                    var slot = hash & (newLength - 1);
                    while (true) {
                        if (newBuckets[slot].Text == null) {
                            newBuckets[slot].Text = text;
                            newBuckets[slot].Hash = hash;
                            newCount++;
                            break;
                        }
                        slot++;
                        if (slot >= newLength) {
                            slot = 0;
                        }
                    }
                }
                index++;
            }
            buckets = newBuckets;
            count = newCount;
        }

        public string Find(int id)
        {
            var table = buckets;
            var length = table.Length;
            var slot = id & (length - 1);
            string text = null;
            while (true) {
                // Empty slots hold Hash 0, so an id of 0 stops at the first empty slot and returns
                // null.
                if (table[slot].Hash == id) {
                    text = table[slot].Text;
                    break;
                }
                if (table[slot].Text == null) {
                    break;
                }
                slot++;
                if (slot >= length) {
                    slot = 0;
                }
            }
            return text;
        }

        public void Store(int id, string s)
        {
            int slot;
            var table = buckets;
            var length = table.Length;
            var isEmpty = false;
            var half = length >> 1;
            slot = id & (length - 1);
            while (true) {
                var hash = table[slot].Hash;
                isEmpty = (table[slot].Text == null);
                // A known id has its text replaced without changing count, and a new id takes the
                // first empty slot; with 32 slots, the 17th new entry pushes count past 16 and
                // triggers Grow.
                if (hash == id || isEmpty) {
                    table[slot].Text = s;
                    if (isEmpty) {
                        table[slot].Hash = id;
                        count++;
                        if (count > half) {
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
