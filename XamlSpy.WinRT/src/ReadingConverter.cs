/*
 * Converts Windows sensor readings into the tool's reading-info objects through extension methods,
 * rounding each numeric value to a fixed precision and copying the reading's timestamp. Every
 * converter returns null when given null. Acceleration, angular velocity, quaternion and
 * rotation-matrix values keep 3 decimals, compass headings and inclinometer angles keep 1, and
 * illuminance is rounded to a whole number. The simple orientation converter differs: it reads the
 * sensor's current orientation directly and stamps the result with the local time of the call.
 */
using System;
using FirstFloor.XamlSpy;
using Windows.Devices.Sensors;

internal static class ReadingConverter
{
    /// <summary>
    /// Values are rounded to 3 decimals so small sensor noise does not change the reported text. A
    /// null reading gives null.
    /// </summary>
    public static AccelerometerReadingInfo ToInfo(this AccelerometerReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new AccelerometerReadingInfo
        {
            AccelerationX = Math.Round(reading.AccelerationX, 3),
            AccelerationY = Math.Round(reading.AccelerationY, 3),
            AccelerationZ = Math.Round(reading.AccelerationZ, 3),
            Timestamp = reading.Timestamp
        };
    }

    /// <summary>
    /// Both headings keep one decimal, so 123.456 becomes 123.5. HeadingTrueNorth is nullable and
    /// stays null when the reading has no true-north value, rather than becoming 0.
    /// </summary>
    public static CompassReadingInfo ToInfo(this CompassReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new CompassReadingInfo
        {
            HeadingMagneticNorth = Math.Round(reading.HeadingMagneticNorth, 1),
            HeadingTrueNorth = (reading.HeadingTrueNorth != null) ? Math.Round((double)reading.HeadingTrueNorth, 1) : (double?)null,
            Timestamp = reading.Timestamp
        };
    }

    public static GyrometerReadingInfo ToInfo(this GyrometerReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new GyrometerReadingInfo
        {
            AngularVelocityX = Math.Round(reading.AngularVelocityX, 3),
            AngularVelocityY = Math.Round(reading.AngularVelocityY, 3),
            AngularVelocityZ = Math.Round(reading.AngularVelocityZ, 3),
            Timestamp = reading.Timestamp
        };
    }

    /// <summary>
    /// Each angle is cast to double and then rounded to one decimal, so 12.34 becomes 12.3.
    /// </summary>
    public static InclinometerReadingInfo ToInfo(this InclinometerReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new InclinometerReadingInfo
        {
            PitchDegrees = Math.Round((double)reading.PitchDegrees, 1),
            RollDegrees = Math.Round((double)reading.RollDegrees, 1),
            YawDegrees = Math.Round((double)reading.YawDegrees, 1),
            Timestamp = reading.Timestamp
        };
    }

    /// <summary>
    /// All 13 values come from the same reading, so the quaternion and the 3 by 3 rotation matrix
    /// describe the same moment. Each value is rounded to 3 decimals, so 0.70712 becomes 0.707.
    /// </summary>
    public static OrientationSensorReadingInfo ToInfo(this OrientationSensorReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new OrientationSensorReadingInfo
        {
            QuaternionW = Math.Round(reading.Quaternion.W, 3),
            QuaternionX = Math.Round(reading.Quaternion.X, 3),
            QuaternionY = Math.Round(reading.Quaternion.Y, 3),
            QuaternionZ = Math.Round(reading.Quaternion.Z, 3),
            RotationM11 = Math.Round(reading.RotationMatrix.M11, 3),
            RotationM12 = Math.Round(reading.RotationMatrix.M12, 3),
            RotationM13 = Math.Round(reading.RotationMatrix.M13, 3),
            RotationM21 = Math.Round(reading.RotationMatrix.M21, 3),
            RotationM22 = Math.Round(reading.RotationMatrix.M22, 3),
            RotationM23 = Math.Round(reading.RotationMatrix.M23, 3),
            RotationM31 = Math.Round(reading.RotationMatrix.M31, 3),
            RotationM32 = Math.Round(reading.RotationMatrix.M32, 3),
            RotationM33 = Math.Round(reading.RotationMatrix.M33, 3),
            Timestamp = reading.Timestamp
        };
    }

    /// <summary>
    /// Illuminance is rounded to 0 decimals. Math.Round sends midpoints to the even neighbour by
    /// default, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    public static LightSensorReadingInfo ToInfo(this LightSensorReading reading)
    {
        if (reading == null)
        {
            return null;
        }

        return new LightSensorReadingInfo
        {
            IlluminanceInLux = Math.Round(reading.IlluminanceInLux, 0),
            Timestamp = reading.Timestamp
        };
    }

    /// <summary>
    /// This takes the sensor, not a reading, because simple orientation has no reading object here.
    /// The timestamp is the local time of the call.
    /// </summary>
    public static SimpleOrientationSensorReadingInfo ToInfo(this SimpleOrientationSensor sensor)
    {
        if (sensor == null)
        {
            return null;
        }

        // The orientation is reported as the enum member's name from ToString, not as its number.
        return new SimpleOrientationSensorReadingInfo
        {
            Orientation = sensor.GetCurrentOrientation().ToString(),
            Timestamp = DateTime.Now,
        };
    }
}
