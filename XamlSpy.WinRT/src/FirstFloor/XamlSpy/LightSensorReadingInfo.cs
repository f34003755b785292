/*
 * Carries one light-sensor illuminance value, compares it exactly with another light reading, and
 * formats it after an "lsr" prefix.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;
    
    [DataContract(Name = "lsri")]
    public class LightSensorReadingInfo : SensorReadingInfo
    {
        [DataMember(Name = "i")]
        public double IlluminanceInLux { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            var other = reading as LightSensorReadingInfo;
            // Timestamp plays no part, so two readings taken at different times can still match.
            return other != null && other.IlluminanceInLux == this.IlluminanceInLux;
        }

        public override string ToString()
        {
            return "lsr " + this.IlluminanceInLux;
        }
    }
}
