/*
 * Serializable inclinometer reading with pitch, roll and yaw in degrees under one-letter member
 * names. HasEqualValue is true only for another InclinometerReadingInfo whose three angles match
 * by double ==, so null, another type or any NaN gives false. ToString returns fixed decoded text.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {

    [DataContract(Name = "iri")]
    public class InclinometerReadingInfo : SensorReadingInfo {

        public InclinometerReadingInfo() {
        }

        [DataMember(Name = "p")]
        public double PitchDegrees { get; set; }

        [DataMember(Name = "r")]
        public double RollDegrees { get; set; }

        [DataMember(Name = "y")]
        public double YawDegrees { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading) {
            InclinometerReadingInfo other = reading as InclinometerReadingInfo;
            return other != null && other.PitchDegrees == this.PitchDegrees && other.RollDegrees == this.RollDegrees && other.YawDegrees == this.YawDegrees;
        }

        public override string ToString() {
            return StringDecoder.Decode(-1650827834);
        }
    }
}
