namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about an accelerometer reading.
    /// </summary>
    [DataContract(Name = "ari")]
    public class AccelerometerReadingInfo : SensorReadingInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AccelerometerReadingInfo" /> class.
        /// </summary>
        public AccelerometerReadingInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the acceleration x axes value.
        /// </summary>
        /// <value>
        /// The acceleration x axes value.
        /// </value>
        [DataMember(Name = "x")]
        public double AccelerationX { get; set; }

        /// <summary>
        /// Gets or sets the acceleration y axes value.
        /// </summary>
        /// <value>
        /// The acceleration y axes value.
        /// </value>
        [DataMember(Name = "y")]
        public double AccelerationY { get; set; }

        /// <summary>
        /// Gets or sets the acceleration z axes value.
        /// </summary>
        /// <value>
        /// The acceleration z axes value.
        /// </value>
        [DataMember(Name = "z")]
        public double AccelerationZ { get; set; }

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
            AccelerometerReadingInfo accel = reading as AccelerometerReadingInfo;
            return accel != null && accel.AccelerationX == this.AccelerationX && accel.AccelerationY == this.AccelerationY && accel.AccelerationZ == this.AccelerationZ;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Accelerometer";
        }

        #endregion // Overrides
    }
}
