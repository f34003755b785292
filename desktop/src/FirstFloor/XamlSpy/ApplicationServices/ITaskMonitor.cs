using System;
using System.Threading;

namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>Reports the progress of a running task and carries its cancellation; disposing ends it.</summary>
    public interface ITaskMonitor : IDisposable
    {
        CancellationToken Token { get; }

        void ReportProgress(double? progress, string message, params object[] args);
    }
}
