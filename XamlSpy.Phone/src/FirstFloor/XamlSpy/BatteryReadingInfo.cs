namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Information about an battery reading event.
    /// </summary>
    [DataContract(Name = "bri")]
    public class BatteryReadingInfo : SensorReadingInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="BatteryReadingInfo" /> class.
        /// </summary>
        public BatteryReadingInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the remaining charge percentage.
        /// </summary>
        /// <value>
        /// The remaining charge percentage.
        /// </value>
        [DataMember(Name = "c")]
        public int RemainingChargePercent { get; set; }

        /// <summary>
        /// Gets or sets the remaining discharge time.
        /// </summary>
        /// <value>
        /// The remaining discharge time.
        /// </value>
        [DataMember(Name = "d")]
        public TimeSpan RemainingDischargeTime { get; set; }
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
            BatteryReadingInfo battery = reading as BatteryReadingInfo;
            return battery != null && battery.RemainingChargePercent == this.RemainingChargePercent && battery.RemainingDischargeTime == this.RemainingDischargeTime;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return "Battery";
        }
        #endregion // Overrides
    }
}
