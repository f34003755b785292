using System;
using System.Collections.Concurrent;
using System.Threading;

/// <summary>
/// A thread that runs what is posted to it one at a time, as a host's UI thread does: the
/// explorer is created and used on it, so its continuations and events come there too.
/// </summary>
internal sealed class HostUiThread : SynchronizationContext, IDisposable {
    private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
    private readonly Thread thread;

    public HostUiThread() {
        thread = new Thread(() => {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable()) {
                action();
            }
        }) { IsBackground = true };
        thread.Start();
    }

    /// <summary>Queues the callback; once disposed, the thread runs nothing more, as a closed window's.</summary>
    public override void Post(SendOrPostCallback d, object state) {
        if (!queue.IsAddingCompleted) {
            queue.Add(() => d(state));
        }
    }

    public T Invoke<T>(Func<T> function) {
        T result = default(T);
        Exception error = null;
        using (var done = new ManualResetEventSlim()) {
            queue.Add(() => {
                try { result = function(); }
                catch (Exception ex) { error = ex; }
                finally { done.Set(); }
            });
            done.Wait();
        }
        if (error != null) {
            throw error;
        }
        return result;
    }

    public void Invoke(Action action) {
        Invoke(() => { action(); return 0; });
    }

    /// <summary>Polls the condition on this thread until it holds, for at most five seconds.</summary>
    public bool WaitFor(Func<bool> condition) {
        return Desktop.WaitFor(() => Invoke(condition));
    }

    public void Dispose() {
        queue.CompleteAdding();
    }
}
