namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    using System.Windows;

    /// <summary>
    /// Information about an orientation sensor reading.
    /// </summary>
    [DataContract(Name = "osri")]
    public class OrientationSensorReadingInfo : SensorReadingInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="OrientationSensorReadingInfo" /> class.
        /// </summary>
        public OrientationSensorReadingInfo()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the w component of a quaternion orientation.
        /// </summary>
        [DataMember(Name = "w")]
        public double QuaternionW { get; set; }

        /// <summary>
        /// Gets or sets the x component of a quaternion orientation.
        /// </summary>
        [DataMember(Name = "x")]
        public double QuaternionX { get; set; }

        /// <summary>
        /// Gets or sets the y component of a quaternion orientation.
        /// </summary>
        [DataMember(Name = "y")]
        public double QuaternionY { get; set; }

        /// <summary>
        /// Gets or sets the z component of a quaternion orientation.
        /// </summary>
        [DataMember(Name = "z")]
        public double QuaternionZ { get; set; }

        /// <summary>
        /// Gets or sets the first row first column value of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m11")]
        public double RotationM11 { get; set; }

        /// <summary>
        /// Gets or sets the first row second column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m12")]
        public double RotationM12 { get; set; }

        /// <summary>
        /// Gets or sets the first row third column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m13")]
        public double RotationM13 { get; set; }

        /// <summary>
        /// Gets or sets the second row first column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m21")]
        public double RotationM21 { get; set; }

        /// <summary>
        /// Gets or sets the second row second column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m22")]
        public double RotationM22 { get; set; }

        /// <summary>
        /// Gets or sets the second row third column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m23")]
        public double RotationM23 { get; set; }

        /// <summary>
        /// Gets or sets the third row first column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m31")]
        public double RotationM31 { get; set; }

        /// <summary>
        /// Gets or sets the third row second column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m32")]
        public double RotationM32 { get; set; }

        /// <summary>
        /// Gets or sets the third row of the third column of the rotation matrix.
        /// </summary>
        [DataMember(Name = "m33")]
        public double RotationM33 { get; set; }

        #endregion // Public Properties

        #region Overrides

        /// <summary>
        /// Determines whether two readings are equal (and can be discarded).
        /// </summary>
        /// <param name="reading">The reading.</param>
        /// <returns>
        /// True if two readings are equal.
        /// </returns>
        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            OrientationSensorReadingInfo orientation = reading as OrientationSensorReadingInfo;
            return orientation != null && orientation.QuaternionW == this.QuaternionW && orientation.QuaternionX == this.QuaternionX && orientation.QuaternionY == this.QuaternionY && orientation.QuaternionZ == this.QuaternionZ
                && orientation.RotationM11 == this.RotationM11 && orientation.RotationM12 == this.RotationM12 && orientation.RotationM13 == this.RotationM13 && orientation.RotationM21 == this.RotationM21
                && orientation.RotationM22 == this.RotationM22 && orientation.RotationM23 == this.RotationM23 && orientation.RotationM31 == this.RotationM31 && orientation.RotationM32 == this.RotationM32 && orientation.RotationM33 == this.RotationM33;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "OrientationSensor";
        }

        #endregion // Overrides
    }
}
