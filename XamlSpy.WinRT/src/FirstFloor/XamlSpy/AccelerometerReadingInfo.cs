/*
 * Serializable accelerometer reading with acceleration on three axes under one-letter member
 * names. HasEqualValue is true only for another AccelerometerReadingInfo whose X, Y and Z match by
 * double ==, so null, another reading type or a NaN on either side gives false. ToString returns
 * fixed decoded text.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "ari")]
    public class AccelerometerReadingInfo : SensorReadingInfo {

        public AccelerometerReadingInfo() {
        }

        [DataMember(Name = "x")]
        public double AccelerationX { get; set; }

        [DataMember(Name = "y")]
        public double AccelerationY { get; set; }

        [DataMember(Name = "z")]
        public double AccelerationZ { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            AccelerometerReadingInfo other = reading as AccelerometerReadingInfo;
            return other != null && other.AccelerationX == this.AccelerationX && other.AccelerationY == this.AccelerationY && other.AccelerationZ == this.AccelerationZ;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650831950);
        }
    }
}
