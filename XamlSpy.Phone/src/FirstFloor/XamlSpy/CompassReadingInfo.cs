namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about a compass reading.
    /// </summary>
    [DataContract(Name = "cri")]
    public class CompassReadingInfo : SensorReadingInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CompassReadingInfo" /> class.
        /// </summary>
        public CompassReadingInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the heading in degrees for the magnetic north pole.
        /// </summary>
        [DataMember(Name = "mn")]
        public double HeadingMagneticNorth { get; set; }

        /// <summary>
        /// Gets or sets the heading in degrees for the true north pole.
        /// </summary>
        [DataMember(Name = "tn")]
        public double? HeadingTrueNorth { get; set; }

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
            CompassReadingInfo compass = reading as CompassReadingInfo;
            return compass != null && compass.HeadingMagneticNorth == this.HeadingMagneticNorth && compass.HeadingTrueNorth == this.HeadingTrueNorth;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Compass";
        }

        #endregion // Overrides
    }
}
