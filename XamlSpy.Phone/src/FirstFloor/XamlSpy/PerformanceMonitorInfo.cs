namespace FirstFloor.XamlSpy
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents information about a performance monitor.
    /// </summary>
    [DataContract(Name = "pm")]
    public class PerformanceMonitorInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceMonitorInfo" /> class.
        /// </summary>
        public PerformanceMonitorInfo()
        {
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [DataMember(Name = "n")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        [DataMember(Name = "t")]
        public PerformanceMonitorType Type { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        [DataMember(Name = "ti")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the display name of the monitor.
        /// </summary>
        [DataMember(Name = "dn")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember(Name = "d")]
        public string Description { get; set; }
    }
}
