/*
 * The UI thread of the app: Initialize, called on that thread, remembers its synchronization
 * context and thread; Post runs work there (at once where no UI loop was found); UiThread checks
 * that a caller is on it.
 */
using System;
using System.Threading;

internal static class UiDispatcher {
    private static SynchronizationContext context;
    private static int threadId;

    public static void Initialize() {
        if (context == null && SynchronizationContext.Current != null) {
            context = SynchronizationContext.Current;
            threadId = Thread.CurrentThread.ManagedThreadId;
        }
    }

    public static bool CheckAccess() {
        return context == null || Thread.CurrentThread.ManagedThreadId == threadId;
    }

    /// <summary>
    /// Runs work on the UI thread and waits for its result.
    /// </summary>
    public static T Invoke<T>(Func<T> function) {
        var current = context;
        if (CheckAccess()) {
            return function();
        }
        T result = default(T);
        Exception error = null;
        current.Send(state => {
            try {
                result = function();
            } catch (Exception ex) {
                error = ex;
            }
        }, null);
        if (error != null) {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }
        return result;
    }

    public static void Post(Action action) {
        var current = context;
        if (current == null) {
            action();
        } else {
            current.Post(state => action(), null);
        }
    }
}

internal static class UiThread {
    public static void VerifyAccess() {
        if (!UiDispatcher.CheckAccess()) {
            throw new InvalidOperationException("The calling thread is not the UI thread.");
        }
    }
}
