/*
 * Abstract base for sensor readings: a timestamp plus a value comparison that each reading type
 * defines for itself.
 */
namespace FirstFloor.XamlSpy
{
    using global::System;
    using global::System.Runtime.Serialization;

    [DataContract]
    public abstract class SensorReadingInfo
    {
        [DataMember(Name = "t")]
        public DateTimeOffset Timestamp { get; set; }

        public abstract bool HasEqualValue(SensorReadingInfo reading);
    }
}
