namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base class for any sensor reading info.
    /// </summary>
    [DataContract]
    public abstract class SensorReadingInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorReadingInfo" /> class.
        /// </summary>
        protected SensorReadingInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the timestamp of when sensor was read.
        /// </summary>
        [DataMember(Name = "t")]
        public DateTimeOffset Timestamp { get; set; }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Determines whether two readings are equal (and can be discarded).
        /// </summary>
        /// <param name="reading">The reading.</param>
        /// <returns>True if two readings are equal.</returns>
        public abstract bool HasEqualValue(SensorReadingInfo reading);

        #endregion // Public Methods
    }
}
