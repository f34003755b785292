namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about an inclinometer reading.
    /// </summary>
    [DataContract(Name = "iri")]
    public class InclinometerReadingInfo : SensorReadingInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InclinometerReadingInfo" /> class.
        /// </summary>
        public InclinometerReadingInfo()
        {
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the pitch degrees.
        /// </summary>
        /// <value>
        /// The pitch degrees.
        /// </value>
        [DataMember(Name = "p")]
        public double PitchDegrees { get; set; }

        /// <summary>
        /// Gets or sets the roll degrees.
        /// </summary>
        /// <value>
        /// The roll degrees.
        /// </value>
        [DataMember(Name = "r")]
        public double RollDegrees { get; set; }

        /// <summary>
        /// Gets or sets the yaw degrees.
        /// </summary>
        /// <value>
        /// The yaw degrees.
        /// </value>
        [DataMember(Name = "y")]
        public double YawDegrees { get; set; }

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
            InclinometerReadingInfo inclinometer = reading as InclinometerReadingInfo;
            return inclinometer != null && inclinometer.PitchDegrees == this.PitchDegrees && inclinometer.RollDegrees == this.RollDegrees && inclinometer.YawDegrees == this.YawDegrees;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Inclinometer";
        }

        #endregion // Overrides
    }
}
