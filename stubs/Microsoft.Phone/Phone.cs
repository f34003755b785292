/*
 * Stand-in for the Windows Phone 8 platform pieces the client uses: the application service with
 * its lifecycle events (which no host raises here), the frame and its orientation, and the memory
 * figures, which here are the process's working set.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace Microsoft.Phone.Shell
{
    public sealed class ActivatedEventArgs : EventArgs
    {
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The phone application service; the app lists one in ApplicationLifetimeObjects.
    /// </summary>
    public class PhoneApplicationService : IApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }

        public event EventHandler<ActivatedEventArgs> Activated;

        public event EventHandler<DeactivatedEventArgs> Deactivated;

        public void StartService(ApplicationServiceContext context)
        {
            Current = this;
        }

        public void StopService()
        {
            Current = null;
        }
    }
}

namespace Microsoft.Phone.Controls
{
    [Flags]
    public enum PageOrientation
    {
        None = 0,
        Portrait = 1,
        Landscape = 2,
        PortraitUp = 5,
        PortraitDown = 9,
        LandscapeLeft = 18,
        LandscapeRight = 34,
    }

    public sealed class OrientationChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The app's root frame, which hosts its pages.
    /// </summary>
    public class PhoneApplicationFrame : System.Windows.Controls.Frame
    {
        private PageOrientation orientation = PageOrientation.PortraitUp;

        public event EventHandler<OrientationChangedEventArgs> OrientationChanged;

        public PageOrientation Orientation
        {
            get { return orientation; }
            set
            {
                if (orientation != value) {
                    orientation = value;
                    var handler = OrientationChanged;
                    if (handler != null) {
                        handler(this, new OrientationChangedEventArgs());
                    }
                }
            }
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        public static long ApplicationCurrentMemoryUsage
        {
            get
            {
                using (var process = Process.GetCurrentProcess()) {
                    return process.WorkingSet64;
                }
            }
        }

        public static long ApplicationPeakMemoryUsage
        {
            get
            {
                using (var process = Process.GetCurrentProcess()) {
                    return process.PeakWorkingSet64;
                }
            }
        }
    }
}
