/*
 * Reports two monitors by name: managed memory in bytes and a frame rate. The frame rate comes
 * from counting CompositionTarget.Rendering callbacks, which is subscribed at construction. Each
 * frame-rate read divides the frame count by the seconds since the first counted frame, then
 * resets the count.
 */
using System;
using FirstFloor.XamlSpy.SL.RpcServices;
using Windows.UI.Xaml.Media;
using Windows.Storage;

namespace FirstFloor.XamlSpy.Services {
	/// <summary>
	/// Provides performance monitors for the application.
	/// </summary>
	public class PerformanceService : RpcService {
		#region Implementation
		/// <summary>
		/// Creates a new instance of the PerformanceService.
		/// </summary>
		public PerformanceService() : base("Performance") {
			InitializeFrameMonitor();
		}
		/// <summary>
		/// Returns the available performance monitors.
		/// </summary>
		/// <returns>PerformanceMonitorInfo[].</returns>
		public PerformanceMonitorInfo[] GetMonitors() {
			return new PerformanceMonitorInfo[] {
				new PerformanceMonitorInfo() {
					Name = "Memory",
					Type = PerformanceMonitorType.ByteUsage,
					Title = "Memory",
					DisplayName = "memory",
					Description = "Investigate your application's memory usage to help find memory leaks. "
						+"By providing insight into how memory is utilized by your application, Total Memory helps you "
						+"detect excessive memory usage and optimize the allocation of resources."
				},
				new PerformanceMonitorInfo() {
					Name = "Framerate",
					Type = PerformanceMonitorType.Default,
					Title = "Frames per second",
					DisplayName = "framerate",
					Description = "Frame Rate (fps) measurements (useful while in PAL/HTML mode) let you view "
						+"your application's performance in terms of the number of updates per second."
				},
			};
		}
		/// <summary>
		/// Returns the next value of the performance monitor with the specified name.
		/// </summary>
		/// <param name="perfMonName"></param>
		/// <returns>The measured value.</returns>
		public double ConsumeNext(string perfMonName) {
			if (perfMonName=="Memory") {
				return GC.GetTotalMemory(false);
			} else if (perfMonName=="Framerate") {
				return ComputeFrameRate();
			}
			throw new ArgumentException(string.Format("Performance monitor \"{0}\" was not found.", perfMonName));
		}

		double ComputeFrameRate() {
			var result = -1.0;
			// After rendering stopped being counted, this read only re-subscribes and returns -1;
			// a later read gives a real rate.
			if (!fpsEnabled) {
				InitializeFrameMonitor();
			} else {
				var secondsSinceFrameTarget = (DateTime.Now - lastTargetDate).TotalSeconds;
				// Guards against dividing by zero. For example, 120 frames with the first one 2
				// seconds ago gives 60.
				if (secondsSinceFrameTarget > 0) {
					result = frameCounter / secondsSinceFrameTarget;
				}
				// With the count at zero, the next rendered frame restarts the window by stamping
				// lastTargetDate.
				frameCounter = 0;
			}
			return result;
		}

		long frameCounter;
		bool fpsEnabled;
		DateTime lastTargetDate;

		void InitializeFrameMonitor() {
			frameCounter = 0;
			fpsEnabled = true;
			CompositionTarget.Rendering += OnRendering;
		}

		void OnRendering(object sender, object e) {
			// Post-increment tests the old count, so only the first frame after a reset sets the
			// window start.
			if (frameCounter++ == 0) lastTargetDate = DateTime.Now;
			// A window older than 10 seconds means no read reset the counter, so the handler
			// detaches until ComputeFrameRate subscribes again.
			if ((DateTime.Now - lastTargetDate).TotalSeconds > 10) {
				CompositionTarget.Rendering -= OnRendering;
				fpsEnabled = false;
			}
		}
		#endregion
	}
}
