/*
 * Drives DownloadQueue against a local TestServer and gathers every completion event in a blocking
 * collection, so a test can wait for results in the order the queue reports them. Each test
 * enqueues URLs with a state object. It then checks that the same object comes back on the
 * matching completion, together with the bytes, the error or the cancelled flag. The cases cover
 * downloads served one after another, a 404, a relative URL that fails, and a flush that cancels
 * the queued request while the queue keeps serving later ones.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using csExWB;
using FirstFloor.XamlSpy.Web;
using Xunit;

namespace Desktop.Tests
{
    public class DownloadQueueTests
    {
        /// <summary>
        /// Minimal IBrowserExternal handed to the browser control as its ObjectForScripting; it
        /// carries only the ExecScriptResult property.
        /// </summary>
        private sealed class External : IBrowserExternal
        {
            public object ExecScriptResult { get; set; }
        }

        /// <summary>
        /// Builds a queue over a fresh browser control and routes every completion into the given
        /// collection. BlockingCollection accepts adds from whatever thread the queue raises the
        /// event on.
        /// </summary>
        private static DownloadQueue Queue(BlockingCollection<DownloadCompletedEventArgs> completed)
        {
            var queue = new DownloadQueue(new cEXWB { ObjectForScripting = new External() });
            queue.AddCompletedHandler((o, e) => completed.Add(e));
            return queue;
        }

        /// <summary>
        /// Waits up to 20 seconds for the next completion and fails the test on timeout, so a lost
        /// event shows up as a failed assertion rather than a hang.
        /// </summary>
        private static DownloadCompletedEventArgs Next(BlockingCollection<DownloadCompletedEventArgs> completed)
        {
            DownloadCompletedEventArgs args;
            Assert.True(completed.TryTake(out args, TimeSpan.FromSeconds(20)));
            return args;
        }

        [Fact]
        public void DownloadsQueuedUrlsInTurnAndHandsBackTheirState()
        {
            var files = new Dictionary<string, byte[]> { { "/app.package", Encoding.UTF8.GetBytes("package") }, { "/part.zip", Encoding.UTF8.GetBytes("part") } };
            using (var server = new TestServer(files)) {
                var completed = new BlockingCollection<DownloadCompletedEventArgs>();
                var queue = Queue(completed);
                object entryPoint = new object(), part = new object();
                // Without a document to run the page's download script in, the queue falls back to its web client.
                queue.Enqueue(server.Root + "app.package", true, entryPoint);
                queue.Enqueue(server.Root + "part.zip", false, part);
                // IsHosted is true for a URL that has been enqueued and not yet completed, and
                // false once its completion has been taken below.
                Assert.True(queue.IsHosted(server.Root + "part.zip"));

                // Completions arrive in enqueue order: app.package first, then part.zip.
                var first = Next(completed);
                Assert.Same(entryPoint, first.UserState);
                Assert.Equal(server.Root + "app.package", first.Url());
                Assert.Equal("package", Encoding.UTF8.GetString(first.Data()));
                var second = Next(completed);
                Assert.Same(part, second.UserState);
                Assert.Equal("part", Encoding.UTF8.GetString(second.Data()));
                Assert.False(queue.IsHosted(server.Root + "part.zip"));
            }
        }

        [Fact]
        public void ReportsAFailedDownloadWithItsState()
        {
            using (var server = new TestServer(new Dictionary<string, byte[]>())) {
                var completed = new BlockingCollection<DownloadCompletedEventArgs>();
                var queue = Queue(completed);
                var state = new object();
                queue.Enqueue(server.Root + "missing.package", true, state);

                var failed = Next(completed);
                Assert.Same(state, failed.UserState);
                // A 404 from the server arrives as a WebException in Error.
                Assert.IsType<WebException>(failed.Error);
                // Asking a failed completion for its Data throws TargetInvocationException rather
                // than returning empty bytes.
                Assert.Throws<System.Reflection.TargetInvocationException>(() => failed.Data());
            }
        }

        [Fact]
        public void ReportsARelativeUrlAsFailedAndTheQueueGoesOn()
        {
            using (var server = new TestServer(new Dictionary<string, byte[]> { { "/b.package", Encoding.UTF8.GetBytes("b") } })) {
                var completed = new BlockingCollection<DownloadCompletedEventArgs>();
                var queue = Queue(completed);
                var state = new object();
                // The URL has no scheme or host. The queue reports it as a WebException failure
                // instead of throwing from Enqueue, and it still accepts later requests.
                queue.Enqueue("a.package", false, state);

                var failed = Next(completed);
                Assert.Same(state, failed.UserState);
                Assert.IsType<WebException>(failed.Error);

                var next = new object();
                queue.Enqueue(server.Root + "b.package", true, next);
                Assert.Equal("b", Encoding.UTF8.GetString(Next(completed).Data()));
            }
        }

        [Fact]
        public void FlushReportsEveryQueuedRequestAsCancelledAndTheQueueGoesOn()
        {
            using (var server = new TestServer(new Dictionary<string, byte[]> { { "/b.package", Encoding.UTF8.GetBytes("b") } })) {
                var completed = new BlockingCollection<DownloadCompletedEventArgs>();
                var queue = Queue(completed);
                var state = new object();
                queue.Enqueue(server.Root + "a.package", true, state);
                // a.package is not among the served files, yet its only completion is a
                // cancellation, not a 404 error.
                queue.FlushCompleted();

                var flushed = Next(completed);
                Assert.True(flushed.Cancelled);
                Assert.Same(state, flushed.UserState);
                Assert.False(queue.PendingNavigate(server.Root + "a.package"));

                // The flushed request was loading; once its download ends, a later request is served.
                var next = new object();
                queue.Enqueue(server.Root + "b.package", true, next);
                // Only one completion is taken here and it carries the new state. So the end of
                // the flushed request's download raises no second event for it.
                var served = Next(completed);
                Assert.Same(next, served.UserState);
                Assert.Equal("b", Encoding.UTF8.GetString(served.Data()));
            }
        }
    }
}
