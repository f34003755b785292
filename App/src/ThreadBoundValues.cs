/// <summary>
/// Holds ThreadBoundValue, which records a starting int and the managed id of the thread that
/// created it. Its other fields start at zero and are set elsewhere.
/// </summary>
internal static class ThreadBoundValues {
    internal sealed class ThreadBoundValue : ValueBase2<int>, IValueSource<int>, IStateHolder, IDisposableSource, IReadableSource {
        private int initialValue;
        private int state;
        private int threadId;
        private int depth;
        public int Result;

        [System.Diagnostics.DebuggerHidden]
        public ThreadBoundValue(int value) {
            initialValue = value;
            // The id is taken on the thread running the constructor, not on whatever thread later
            // uses the value.
            threadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
        }
    }
}
