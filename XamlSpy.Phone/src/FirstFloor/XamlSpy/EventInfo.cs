namespace FirstFloor.XamlSpy
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents information about an event hook.
    /// </summary>
    [DataContract(Name = "ei")]
    public class EventInfo
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="EventInfo"/> class.
        /// </summary>
        public EventInfo()
        {
        }
        #endregion // Constructors

        #region Public Properties
        /// <summary>
        /// Gets or sets full name of the event.
        /// </summary>
        /// <value>
        /// The event full name.
        /// </value>
        [DataMember(Name = "n")]
        public string FullEventName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this event is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        [DataMember(Name = "e")]
        public bool Enabled { get; set; }

        #endregion // Public Properties
    }
}
