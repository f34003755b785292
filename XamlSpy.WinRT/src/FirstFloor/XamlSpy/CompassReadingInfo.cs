/*
 * Serializable compass reading with a magnetic heading and an optional true-north heading. For the
 * nullable value, == treats two nulls as equal and a null against a number as unequal, and NaN
 * never matches. ToString returns fixed decoded text.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "cri")]
    public class CompassReadingInfo : SensorReadingInfo {

        public CompassReadingInfo() {
        }

        [DataMember(Name = "mn")]
        public double HeadingMagneticNorth { get; set; }

        [DataMember(Name = "tn")]
        public double? HeadingTrueNorth { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            CompassReadingInfo other = reading as CompassReadingInfo;
            return other != null && other.HeadingMagneticNorth == this.HeadingMagneticNorth && other.HeadingTrueNorth == this.HeadingTrueNorth;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650832129);
        }
    }
}
