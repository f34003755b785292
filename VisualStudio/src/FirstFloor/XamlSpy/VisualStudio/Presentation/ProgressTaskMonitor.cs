/*
 * Progress handle for one operation. It forwards reports, tagged with its display name, to the
 * shared ProgressViewModel and exposes a cancellation token that the view model can trigger.
 * Disposing it unregisters it from the view model once.
 */
using System;
using System.Threading;
using FirstFloor.XamlSpy.Presentation;

namespace FirstFloor.XamlSpy.VisualStudio.Presentation
{
    public class ProgressTaskMonitor : ITaskMonitor, IDisposable
    {
        private readonly ProgressViewModel progressViewModel;
        private bool isDisposed;
        private readonly string displayName;
        private readonly CancellationTokenSource cancellationSource = new CancellationTokenSource();

        public ProgressTaskMonitor(ProgressViewModel progressViewModel, string displayName)
        {
            this.progressViewModel = progressViewModel;
            this.displayName = displayName;
        }

        /// <summary>
        /// Internal so that only the view model's cancel-all path signals cancellation, while the
        /// operation itself observes cancellation through Token.
        /// </summary>
        internal CancellationTokenSource GetCancellationSource()
        {
            return this.cancellationSource;
        }

        public CancellationToken Token
        {
            get { return this.cancellationSource.Token; }
        }

        public void ReportProgress(double? progress, string message, params object[] args)
        {
            // Reports after Dispose are dropped, so a late report cannot set the busy state again
            // after RemoveMonitor has cleared it.
            if (!this.isDisposed)
            {
                this.progressViewModel.ReportProgressInternal(progress, this.displayName, message, args);
            }
        }

        public void Dispose()
        {
            if (!this.isDisposed)
            {
                // The flag is set before the removal, which makes a second Dispose call a no-op.
                this.isDisposed = true;
                this.progressViewModel.RemoveMonitor(this);
            }
        }
    }
}
