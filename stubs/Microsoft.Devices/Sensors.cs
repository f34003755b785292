/*
 * Stand-in for the Windows Phone sensor API (Microsoft.Devices.Sensors) and the device type
 * (Microsoft.Devices.Environment). There is no sensor hardware here: a sensor reports what the
 * device side hands to SensorBase<T>.ReportReading, to every started sensor of that kind, the
 * way the phone's driver raises CurrentValueChanged. Vector3 is System.Numerics' in place of XNA's.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Microsoft.Devices
{
    public enum DeviceType
    {
        Device = 0,
        Emulator = 1,
    }

    public static class Environment
    {
        /// <summary>
        /// The app runs on this machine, which stands for the device.
        /// </summary>
        public static DeviceType DeviceType
        {
            get { return DeviceType.Device; }
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    public interface ISensorReading
    {
        DateTimeOffset Timestamp { get; }
    }

    public sealed class SensorReadingEventArgs<T> : EventArgs where T : ISensorReading
    {
        public T SensorReading { get; set; }
    }

    public abstract class SensorBase<TSensorReading> : IDisposable where TSensorReading : ISensorReading
    {
        private static readonly List<SensorBase<TSensorReading>> started = new List<SensorBase<TSensorReading>>();
        private TSensorReading currentValue;
        private bool isDataValid;

        public event EventHandler<SensorReadingEventArgs<TSensorReading>> CurrentValueChanged;

        public TimeSpan TimeBetweenUpdates { get; set; }

        public TSensorReading CurrentValue
        {
            get { return currentValue; }
        }

        public bool IsDataValid
        {
            get { return isDataValid; }
        }

        public void Start()
        {
            lock (started) {
                if (!started.Contains(this)) {
                    started.Add(this);
                }
            }
        }

        public void Stop()
        {
            lock (started) {
                started.Remove(this);
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// The device side: hands a new reading to every started sensor of this kind.
        /// </summary>
        public static void ReportReading(TSensorReading reading)
        {
            SensorBase<TSensorReading>[] sensors;
            lock (started) {
                sensors = started.ToArray();
            }
            foreach (var sensor in sensors) {
                sensor.currentValue = reading;
                sensor.isDataValid = true;
                var handler = sensor.CurrentValueChanged;
                if (handler != null) {
                    handler(sensor, new SensorReadingEventArgs<TSensorReading> { SensorReading = reading });
                }
            }
        }
    }

    public struct AccelerometerReading : ISensorReading
    {
        public Vector3 Acceleration { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public struct CompassReading : ISensorReading
    {
        public double HeadingAccuracy { get; set; }
        public double MagneticHeading { get; set; }
        public Vector3 MagnetometerReading { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public double TrueHeading { get; set; }
    }

    public struct GyroscopeReading : ISensorReading
    {
        public Vector3 RotationRate { get; set; }
        public DateTimeOffset Timestamp { get; set; }
    }

    public sealed class Accelerometer : SensorBase<AccelerometerReading>
    {
        public static bool IsSupported
        {
            get { return true; }
        }
    }

    public sealed class Compass : SensorBase<CompassReading>
    {
        public static bool IsSupported
        {
            get { return true; }
        }
    }

    public sealed class Gyroscope : SensorBase<GyroscopeReading>
    {
        public static bool IsSupported
        {
            get { return true; }
        }
    }
}
