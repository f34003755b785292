/*
 * Stand-in for the Windows Phone sensor API (Microsoft.Devices.Sensors) and the device type
 * (Microsoft.Devices.Environment). There is no sensor hardware here, so the sensors report no
 * readings. Vector3 is System.Numerics' in place of XNA's.
 */
using System;
using System.Numerics;

namespace Microsoft.Devices
{
    public enum DeviceType
    {
        Device = 0,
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
        public T SensorReading { get; }
    }

    /// <summary>
    /// A sensor of the phone. With no sensor hardware here, a started sensor receives no readings:
    /// its current value stays empty and not valid, and CurrentValueChanged is not raised.
    /// </summary>
    public abstract class SensorBase<TSensorReading> where TSensorReading : ISensorReading
    {
        public event EventHandler<SensorReadingEventArgs<TSensorReading>> CurrentValueChanged;

        public TimeSpan TimeBetweenUpdates { get; set; }

        public TSensorReading CurrentValue { get; private set; }

        public bool IsDataValid { get; private set; }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    public struct AccelerometerReading : ISensorReading
    {
        public Vector3 Acceleration { get; }
        public DateTimeOffset Timestamp { get; }
    }

    public struct CompassReading : ISensorReading
    {
        public double MagneticHeading { get; }
        public DateTimeOffset Timestamp { get; }
        public double TrueHeading { get; }
    }

    public struct GyroscopeReading : ISensorReading
    {
        public Vector3 RotationRate { get; }
        public DateTimeOffset Timestamp { get; }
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
