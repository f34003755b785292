/*
 * Serializable gyrometer reading with angular velocity on three axes under one-letter member
 * names. HasEqualValue is true only for another GyrometerReadingInfo whose X, Y and Z match by
 * double ==, so null, another reading type or a NaN on either side gives false. ToString returns
 * fixed decoded text, not the values.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "gri")]
    public class GyrometerReadingInfo : SensorReadingInfo {

        public GyrometerReadingInfo() {
        }

        [DataMember(Name = "x")]
        public double AngularVelocityX { get; set; }

        [DataMember(Name = "y")]
        public double AngularVelocityY { get; set; }

        [DataMember(Name = "z")]
        public double AngularVelocityZ { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            GyrometerReadingInfo other = reading as GyrometerReadingInfo;
            return other != null && other.AngularVelocityX == this.AngularVelocityX && other.AngularVelocityY == this.AngularVelocityY && other.AngularVelocityZ == this.AngularVelocityZ;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650834545);
        }
    }
}
