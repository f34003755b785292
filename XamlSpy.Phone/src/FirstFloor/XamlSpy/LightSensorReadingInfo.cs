namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about an light sensor reading.
    /// </summary>
    [DataContract(Name = "lsri")]
    public class LightSensorReadingInfo : SensorReadingInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightSensorReadingInfo" /> class.
        /// </summary>
        public LightSensorReadingInfo()
        {
        }

        /// <summary>
        /// Gets or sets the illuminance in lux.
        /// </summary>
        /// <value>
        /// The illuminance in lux.
        /// </value>
        [DataMember(Name = "i")]
        public double IlluminanceInLux { get; set; }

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
            LightSensorReadingInfo light = reading as LightSensorReadingInfo;
            return light != null && light.IlluminanceInLux == this.IlluminanceInLux;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "LightSensor";
        }

        #endregion // Overrides
    }
}
