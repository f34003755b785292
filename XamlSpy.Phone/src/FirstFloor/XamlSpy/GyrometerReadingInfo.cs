namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about a gyrometer reading.
    /// </summary>
    [DataContract(Name = "gri")]
    public class GyrometerReadingInfo : SensorReadingInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GyrometerReadingInfo" /> class.
        /// </summary>
        public GyrometerReadingInfo()
        {
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the angular velocity x.
        /// </summary>
        /// <value>
        /// The angular velocity x.
        /// </value>
        [DataMember(Name = "x")]
        public double AngularVelocityX { get; set; }

        /// <summary>
        /// Gets or sets the angular velocity y.
        /// </summary>
        /// <value>
        /// The angular velocity y.
        /// </value>
        [DataMember(Name = "y")]
        public double AngularVelocityY { get; set; }

        /// <summary>
        /// Gets or sets the angular velocity z.
        /// </summary>
        /// <value>
        /// The angular velocity z.
        /// </value>
        [DataMember(Name = "z")]
        public double AngularVelocityZ { get; set; }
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
            GyrometerReadingInfo gyro = reading as GyrometerReadingInfo;
            return gyro != null && gyro.AngularVelocityX == this.AngularVelocityX && gyro.AngularVelocityY == this.AngularVelocityY && gyro.AngularVelocityZ == this.AngularVelocityZ;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Gyrometer";
        }

        #endregion // Overrides
    }
}
