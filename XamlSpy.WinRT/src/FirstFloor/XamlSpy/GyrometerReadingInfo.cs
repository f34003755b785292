/*
 * Carries one gyrometer reading as three angular-velocity values under short data-contract names.
 * It also compares readings by value and prints a reading as a compact text line.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;

    [DataContract(Name = "gri")]
    public class GyrometerReadingInfo : SensorReadingInfo
    {
        [DataMember(Name = "x")]
        public double AngularVelocityX { get; set; }
        
        [DataMember(Name = "y")]
        public double AngularVelocityY { get; set; }
        
        [DataMember(Name = "z")]
        public double AngularVelocityZ { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            var other = reading as GyrometerReadingInfo;
            // Two readings are equal only when the other is also a gyrometer reading and all three
            // axes match exactly; the inherited Timestamp is not compared.
            return other != null && other.AngularVelocityX == this.AngularVelocityX && other.AngularVelocityY == this.AngularVelocityY && other.AngularVelocityZ == this.AngularVelocityZ;
        }

        public override string ToString()
        {
            return "gr " + this.AngularVelocityX + " " + this.AngularVelocityY + " " + this.AngularVelocityZ;
        }
    }
}
