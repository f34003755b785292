/*
 * Carries one orientation-sensor reading as a quaternion (W, X, Y, Z) plus a 3×3 rotation matrix
 * named by row and column. It compares readings exactly and writes a reading as one
 * space-separated line.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;
    
    [DataContract(Name = "osri")]
    public class OrientationSensorReadingInfo : SensorReadingInfo
    {
        [DataMember(Name = "w")]
        public double QuaternionW { get; set; }
        
        [DataMember(Name = "x")]
        public double QuaternionX { get; set; }
        
        [DataMember(Name = "y")]
        public double QuaternionY { get; set; }
        
        [DataMember(Name = "z")]
        public double QuaternionZ { get; set; }

        /// <summary>
        /// Matrix members use RowColumn naming, so M12 is row 1, column 2; their data-member names
        /// follow the same scheme.
        /// </summary>
        [DataMember(Name = "m11")]
        public double RotationM11 { get; set; }

        [DataMember(Name = "m12")]
        public double RotationM12 { get; set; }

        [DataMember(Name = "m13")]
        public double RotationM13 { get; set; }

        [DataMember(Name = "m21")]
        public double RotationM21 { get; set; }

        [DataMember(Name = "m22")]
        public double RotationM22 { get; set; }

        [DataMember(Name = "m23")]
        public double RotationM23 { get; set; }

        [DataMember(Name = "m31")]
        public double RotationM31 { get; set; }

        [DataMember(Name = "m32")]
        public double RotationM32 { get; set; }

        [DataMember(Name = "m33")]
        public double RotationM33 { get; set; }

        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            var other = reading as OrientationSensorReadingInfo;
            // Equality needs all thirteen doubles to match under ==. A type mismatch or a null
            // reading gives false, and the inherited Timestamp is not compared. A NaN in any
            // member makes a reading unequal even to itself.
            return other != null && other.QuaternionW == this.QuaternionW && other.QuaternionX == this.QuaternionX && other.QuaternionY == this.QuaternionY && other.QuaternionZ == this.QuaternionZ && other.RotationM11 == this.RotationM11 && other.RotationM12 == this.RotationM12 && other.RotationM13 == this.RotationM13 && other.RotationM21 == this.RotationM21 && other.RotationM22 == this.RotationM22 && other.RotationM23 == this.RotationM23 && other.RotationM31 == this.RotationM31 && other.RotationM32 == this.RotationM32 && other.RotationM33 == this.RotationM33;
        }

        public override string ToString()
        {
            // The order is fixed: the four quaternion parts, then the matrix row by row, giving
            // thirteen numbers after the "osr" prefix. Each number is formatted with the current
            // culture.
            return "osr " + 
                this.QuaternionW + " " + this.QuaternionX + " " + this.QuaternionY + " " + this.QuaternionZ + " " + 
                this.RotationM11 + " " + this.RotationM12 + " " + this.RotationM13 + " " +
                this.RotationM21 + " " + this.RotationM22 + " " + this.RotationM23 + " " +
                this.RotationM31 + " " + this.RotationM32 + " " + this.RotationM33;
        }
    }
}
