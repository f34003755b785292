namespace FirstFloor.XamlSpy.Services {
    using System;
    
    
    /// <summary>
    /// Provides data for the event fired when server fires a RPC event.
    /// </summary>
    public class ClientEventEventArgs : ClientIdEventArgs {
        
        /// <summary>
        /// Each field is written once, from the constructor, so an instance is immutable after
        /// creation and can be shared across handlers.
        /// </summary>
        private System.Guid sourceId;
        
        private string sourceType;
        
        private string sourceName;
        
        private string eventName;
        
        private bool handled;
        
        private string details;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientEventEventArgs"/> class.
        /// </summary>
        /// <param name="remoteClientId">The remote client id.</param>
        /// <param name="sourceId">The source id.</param>
        /// <param name="sourceType">The source type.</param>
        /// <param name="sourceName">The source name.</param>
        /// <param name="eventName">name of the fired event.</param>
        /// <param name="handled">Indicates if the event has been handled</param>
        /// <param name="details">The details.</param>
        public ClientEventEventArgs(System.Guid remoteClientId, System.Guid sourceId, string sourceType, string sourceName, string eventName, bool handled, string details) : 
                base(remoteClientId) {
            // Every value is stored exactly as passed; null strings are kept as null and no
            // argument is checked.
            this.SetSourceId(sourceId);
            this.SetSourceType(sourceType);
            this.SetSourceName(sourceName);
            this.SetEventName(eventName);
            // Handled only reports what the remote side said; setting it here changes nothing on
            // the remote client.
            this.SetHandled(handled);
            this.SetDetails(details);
        }
        
        /// <summary>
        /// Gets the target source id of fired event.
        /// </summary>
        /// <value>The source id.</value>
        public System.Guid SourceId {
            get {
                return this.sourceId;
            }
        }
        
        /// <summary>
        /// The private setters keep the public surface read-only while allowing the constructor to
        /// assign through one path.
        /// </summary>
        private void SetSourceId(System.Guid value) {
            this.sourceId = value;
        }
        
        /// <summary>
        /// Gets the target source type of fired event.
        /// </summary>
        /// <value>The source type.</value>
        public string SourceType {
            get {
                return this.sourceType;
            }
        }
        
        private void SetSourceType(string value) {
            this.sourceType = value;
        }
        
        /// <summary>
        /// Gets the target source name of fired event.
        /// </summary>
        /// <value>The name of the source.</value>
        public string SourceName {
            get {
                return this.sourceName;
            }
        }
        
        private void SetSourceName(string value) {
            this.sourceName = value;
        }
        
        /// <summary>
        /// Gets the name of the fired event.
        /// </summary>
        /// <value>The name of the event.</value>
        public string EventName {
            get {
                return this.eventName;
            }
        }
        
        private void SetEventName(string value) {
            this.eventName = value;
        }
        
        /// <summary>
        /// Gets whether the an event handler is responsible for processing the <see cref="EventName"/>.
        /// </summary>
        /// <value><c>true</c> if handled; otherwise, <c>false</c>.</value>
        public bool Handled {
            // This value is fixed at construction, so a handler cannot mark the event handled
            // through these args.
            get {
                return this.handled;
            }
        }
        
        private void SetHandled(bool value) {
            this.handled = value;
        }
        
        /// <summary>
        /// Gets additional details regarding the raised event.
        /// </summary>
        /// <value>The details.</value>
        public string Details {
            // May be null when the remote side sends no details.
            get {
                return this.details;
            }
        }
        
        private void SetDetails(string value) {
            this.details = value;
        }
    }
}
