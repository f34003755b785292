/*
 * Carries an orientation sensor reading as a data contract under the short member names shown, and
 * lets callers compare two readings by their Orientation value alone.
 */
using System.Runtime.Serialization;

namespace FirstFloor.XamlSpy {
    /// <summary>
    /// Data structure for the orientation data.
    /// </summary>
    [DataContract(Name = "sosri")]
    public class SimpleOrientationSensorReadingInfo : SensorReadingInfo
    {
        /// <summary>
        /// Create a new <see cref="SimpleOrientationSensorReadingInfo"/> instance.
        /// </summary>
        public SimpleOrientationSensorReadingInfo()
        {
        }

        /// <summary>
        /// Gets or sets a value representing the orientation state.
        /// </summary>
        [DataMember(Name = "o")]
        public string Orientation { get; set; }

        /// <summary>
        /// Determines whether a reading has equal value.
        /// </summary>
        /// <param name="reading">Other reading.</param>
        /// <returns>True if the readings have equal value.</returns>
        public override bool HasEqualValue(SensorReadingInfo reading)
        {
            // Returns false for null or for a reading of any other SensorReadingInfo type.
            // Matching readings compare their Orientation strings by value, and two null
            // orientations count as equal.
            SimpleOrientationSensorReadingInfo r = reading as SimpleOrientationSensorReadingInfo;
            return r != null &&
                r.Orientation == this.Orientation;
        }

        /// <summary>
        /// Returns a text for this reading.
        /// </summary>
        public override string ToString()
        {
            return "sosr " + this.Orientation;
        }
    }
}
