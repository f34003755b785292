/*
 * Reports two performance readings to RPC callers: managed memory in use and a frame rate counted
 * from render callbacks. GetMonitors describes both monitors, and ConsumeNext returns the current
 * value for a monitor name. The frame-rate meter shares state between the Rendering handler, which
 * counts frames, and ConsumeFrameRate, which divides that count by elapsed seconds and then resets
 * it. The handler unsubscribes itself when more than ten seconds pass after the first frame it
 * counted. The next read then restarts the meter, so steady polling keeps it running. RpcService
 * is the base class that holds each service's name.
 */
using System;
using Windows.UI.Xaml.Media;

namespace FirstFloor.XamlSpy.Services {
    public class PerformanceService : RpcService {
        private bool meter_enabled;
        private DateTime meter_start;
        private long meter_counter;

        public PerformanceService()
            : base(StringObfuscator.PerformanceService) {
            // Starting the meter at construction gives the first frame-rate read frames to count.
            this.StartMeter();
        }

        public PerformanceMonitorInfo[] GetMonitors() {
            return new PerformanceMonitorInfo[] {
                new PerformanceMonitorInfo {
                    Name = StringObfuscator.PerformanceMonitor_Memory,
                     Type = PerformanceMonitorType.ByteUsage,
                      Title = StringObfuscator.PerformanceMonitor_Memory_Title,
                       DisplayName = StringObfuscator.PerformanceMonitor_Memory_Name,
                        Description = StringObfuscator.PerformanceMonitor_Memory_Desc,
                },
                new PerformanceMonitorInfo {
                    Name = StringObfuscator.PerformanceMonitor_FrameRate,
                     Type = PerformanceMonitorType.Default,
                      Title = StringObfuscator.PerformanceMonitor_FrameRate_Title,
                       DisplayName = StringObfuscator.PerformanceMonitor_FrameRate_Name,
                        Description = StringObfuscator.PerformanceMonitor_FrameRate_Desc,
                },
            };
        }
        // returns -1 if the next update should be delayed
        public double ConsumeNext(string perfMonName) {
            if (perfMonName == StringObfuscator.PerformanceMonitor_Memory) {
                // Passing false returns the current figure without forcing a collection, so
                // garbage not yet reclaimed is still counted.
                return System.GC.GetTotalMemory(false);
            }
            else if (perfMonName == StringObfuscator.PerformanceMonitor_FrameRate) {
                return this.ConsumeFrameRate();
            }
            else {
                throw new ArgumentException(string.Format(StringObfuscator.SpyException_PerfMeterNameNotFound, perfMonName));
            }
        }

        private double ConsumeFrameRate() {
            // The value stays -1 when the meter was stopped and is only now restarting, or when no
            // time has elapsed.
            double value = -1;
            // start meter if it is stopped
            if (!this.meter_enabled) {
                this.StartMeter();
            }
            else {
                // For example, 30 frames over 0.5 seconds gives 60.
                var delta_ts = (DateTime.Now - this.meter_start).TotalSeconds;
                if (delta_ts > 0) {
                    value = (double)this.meter_counter / delta_ts;
                }
                // Resetting the counter makes the next frame restart meter_start, so each read
                // covers only the frames since the previous read.
                this.meter_counter = 0;
            }
            return value;
        }

        private void StartMeter() {
            this.meter_counter = 0;
            this.meter_enabled = true;
            // meter_enabled is true whenever the handler is subscribed, and this runs only when it
            // is false or at construction, so the handler is never added twice.
            Windows.UI.Xaml.Media.CompositionTarget.Rendering += this.CompositionTarget_Rendering;
        }

        private void CompositionTarget_Rendering(object sender, object e) {
            this.meter_counter++;
            // The first frame after a reset marks the start of the measuring window.
            if (this.meter_counter == 1) {
                this.meter_start = DateTime.Now;
            }
            else {
                var delta_ts = DateTime.Now - this.meter_start;
                // Without a read for over ten seconds, the handler detaches and clears
                // meter_enabled so the next read restarts it.
                if (delta_ts.TotalSeconds > 10) {
                    Windows.UI.Xaml.Media.CompositionTarget.Rendering -= this.CompositionTarget_Rendering;
                    this.meter_enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Base for RPC services; the name must be non-null and is set once by the constructor.
    /// </summary>
    public abstract class RpcService {
        private string service_name;

        protected RpcService(string serviceName) {
            if (serviceName == null) { throw new ArgumentNullException(StringObfuscator.RpcService_ServiceNameCannotBeNull); }
            this.ServiceName = serviceName;
        }

        public string ServiceName {
            get { return service_name; }
            private set { service_name = value; }
        }
    }
}
