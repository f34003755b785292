/*
 * Turns the phone's sensor readings into the reading contracts sent to the desktop tool; the
 * gyroscope maps to the gyrometer contract. Anything else gives null.
 */
using FirstFloor.XamlSpy;
using Microsoft.Devices.Sensors;

internal static class SensorReadingConverter {
    public static object ToReadingInfo(object reading) {
        if (reading is AccelerometerReading) {
            var accelerometer = (AccelerometerReading)reading;
            return new AccelerometerReadingInfo { AccelerationX = accelerometer.Acceleration.X, AccelerationY = accelerometer.Acceleration.Y, AccelerationZ = accelerometer.Acceleration.Z, Timestamp = accelerometer.Timestamp };
        }
        if (reading is CompassReading) {
            var compass = (CompassReading)reading;
            return new CompassReadingInfo { HeadingMagneticNorth = compass.MagneticHeading, HeadingTrueNorth = compass.TrueHeading, Timestamp = compass.Timestamp };
        }
        if (reading is GyroscopeReading) {
            var gyroscope = (GyroscopeReading)reading;
            return new GyrometerReadingInfo { AngularVelocityX = gyroscope.RotationRate.X, AngularVelocityY = gyroscope.RotationRate.Y, AngularVelocityZ = gyroscope.RotationRate.Z, Timestamp = gyroscope.Timestamp };
        }
        return null;
    }
}
