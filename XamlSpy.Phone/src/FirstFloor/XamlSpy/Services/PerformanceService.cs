/*
 * Reports four performance counters to a remote client under the service name "Performance":
 * managed heap size, current and peak application memory from DeviceStatus, and an estimated frame
 * rate. GetMonitors describes the counters, and ConsumeNext returns one reading per counter name.
 * The frame rate comes from counting CompositionTarget.Rendering events, which the constructor
 * starts listening to. Each frame-rate reading resets the count, so the next reading covers only
 * the frames rendered since then.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using Windows.Storage;
using Windows.ApplicationModel;
using Microsoft.Phone.Info;

namespace FirstFloor.XamlSpy.Services
{
    public class PerformanceService : RpcService 
    {
        public PerformanceService()
            : base("Performance")
        {
            StartMonitoringFrameRate();
        }

        public PerformanceMonitorInfo[] GetMonitors()
        {
            return new PerformanceMonitorInfo[]
            {
                new PerformanceMonitorInfo()
                {
                    Name = "SampleVendor.SampleApp_GarbageCollector_TotalMemory",
                    Type = PerformanceMonitorType.ByteUsage,
                    Title = "GCMemory",
                    DisplayName = "Managed Memory",
                    Description = "Actual memory in bytes, currently allocated on managed heap."
                },

                new PerformanceMonitorInfo()
                {
                    Name = "SampleVendor.SampleApp_DeviceStatus_ApplicationCurrentMemoryUsage",
                    Type = PerformanceMonitorType.ByteUsage,
                    Title = "CurrentMemory",
                    DisplayName = "Current Memory Usage",
                    Description = "Total memory usage (in bytes) for a running XAML application including native part."
                },

                new PerformanceMonitorInfo()
                {
                    Name = "SampleVendor.SampleApp_DeviceStatus_ApplicationPeakMemoryUsage",
                    Type = PerformanceMonitorType.ByteUsage,
                    Title = "PeakMemory",
                    DisplayName = "Peak Memory Usage",
                    Description = "Peak memory usage (in bytes) for a running XAML application."
                },

                new PerformanceMonitorInfo()
                {
                    Name = "SampleVendor.SampleApp_XamlSpy_Framerate",
                    Type = PerformanceMonitorType.Default,
                    Title = "FrameRate",
                    DisplayName = "Frame Rate (FPS)",
                    Description = "Approximated CLR Rendering performance, in Frames Per Second (FPS)"
                }
            };
        }

        /// <summary>
        /// Names must match those published by GetMonitors exactly; any other name throws
        /// ArgumentException.
        /// </summary>
        public double ConsumeNext(string perfMonName)
        {
            if (perfMonName == "SampleVendor.SampleApp_GarbageCollector_TotalMemory")
                return GC.GetTotalMemory(false);

            if (perfMonName == "SampleVendor.SampleApp_XamlSpy_Framerate") 
            {
                return GetFramerate();
            }

                

            if (perfMonName == "SampleVendor.SampleApp_DeviceStatus_ApplicationCurrentMemoryUsage")
                return (Double)DeviceStatus.ApplicationCurrentMemoryUsage;

            if (perfMonName == "SampleVendor.SampleApp_DeviceStatus_ApplicationPeakMemoryUsage")
                return (Double)DeviceStatus.ApplicationPeakMemoryUsage;

            throw new ArgumentException(String.Format("Unknown performance monitor name '{0}'.", perfMonName));
        }

        private double GetFramerate()
        {
            // A value of -1 means no reading. It is returned when counting had stopped; counting
            // then restarts, so a later call can yield a rate.
            double value = -1;

            if (!_fps_ok) 
            {
                StartMonitoringFrameRate();
            } 
            else 
            {
                // The rate is frames counted divided by seconds since the window's first frame;
                // for example, 45 frames over 1.5 s gives 30 FPS. Clearing the count makes the
                // next rendered frame start a new window.
                double delta = (System.DateTime.Now - _first_frame).TotalSeconds;
                if (delta > 0) 
                {
                    value = _rendered_frames / delta;
                }

                _rendered_frames = 0;
            }

            return value;
        }

        /// <summary>
        /// These fields are shared between GetFramerate and the Rendering handler. They record
        /// whether the handler is attached, when the current window's first frame arrived, and how
        /// many frames were counted in it.
        /// </summary>
        private bool _fps_ok;
        private DateTime _first_frame;
        private long _rendered_frames;

        private void StartMonitoringFrameRate()
        {
            _rendered_frames = 0;
            _fps_ok = true;

            System.Windows.Media.CompositionTarget.Rendering += UpdateFramerate;
        }

        private void UpdateFramerate(object sender, EventArgs e)
        {
            ++ _rendered_frames;

            // The first frame of a window only stamps the window's start time.
            if (_rendered_frames == 1)
            {
                _first_frame = DateTime.Now;
                return;
            }
            else if ((DateTime.Now - _first_frame).TotalSeconds > 10) 
            {
                // no need to spent time/CPU after 10 secs
                System.Windows.Media.CompositionTarget.Rendering -= UpdateFramerate;
                // When a window runs past 10 seconds without a reading resetting it, the handler
                // detaches. GetFramerate then sees this flag, returns -1 and reattaches the
                // handler.
                _fps_ok = false;
            }
        }
    }
}
