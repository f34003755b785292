/*
 * Carries one inclinometer reading as pitch, roll and yaw in degrees, compares readings by value
 * and formats a reading as a space-separated line.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;
    
    [DataContract(Name = "iri")]
    public class InclinometerReadingInfo : SensorReadingInfo
    {
        [DataMember(Name = "p")]
        public double PitchDegrees { get; set; }
        
        [DataMember(Name = "r")]
        public double RollDegrees { get; set; }
        
        [DataMember(Name = "y")]
        public double YawDegrees { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            var other = reading as InclinometerReadingInfo;
            // All three angles are compared with exact double equality; a null reading or a
            // different reading type gives false, and Timestamp is ignored.
            return other != null && other.PitchDegrees == this.PitchDegrees && other.RollDegrees == this.RollDegrees && other.YawDegrees == this.YawDegrees;
        }

        public override string ToString()
        {
            return "ir " + this.PitchDegrees + " " + this.RollDegrees + " " + this.YawDegrees;
        }
    }
}
