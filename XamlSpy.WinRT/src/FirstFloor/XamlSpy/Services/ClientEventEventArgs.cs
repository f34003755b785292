/*
 * Event data for an event reported by a remote client. On top of the client id from the base
 * class, it holds the source object's Guid, type and name, the event name, a handled flag and a
 * details string. All values come in through the constructor, and the private setters keep them
 * fixed afterwards.
 */
namespace FirstFloor.XamlSpy.Services
{
    using global::System;

    public class ClientEventEventArgs : ClientIdEventArgs
    {
        Guid sourceId;
        string sourceType;
        string sourceName;
        string eventName;
        bool handled;
        string details;

        /// <summary>
        /// The first argument goes to the base class as ClientId. The other arguments are stored as
        /// given, with no null checks on the strings.
        /// </summary>
        public ClientEventEventArgs(Guid remoteClientId, Guid sourceId, string sourceType, string sourceName, string eventName, bool handled, string details)
            : base(remoteClientId)
        {
            this.SourceId = sourceId;
            this.SourceType = sourceType;
            this.SourceName = sourceName;
            this.EventName = eventName;
            this.Handled = handled;
            this.Details = details;
        }

        public Guid SourceId
        {
            get { return sourceId; }
            private set { sourceId = value; }
        }

        public string SourceType
        {
            get { return sourceType; }
            private set { sourceType = value; }
        }

        public string SourceName
        {
            get { return sourceName; }
            private set { sourceName = value; }
        }

        public string EventName
        {
            get { return eventName; }
            private set { eventName = value; }
        }

        public bool Handled
        {
            get { return handled; }
            private set { handled = value; }
        }

        public string Details
        {
            get { return details; }
            private set { details = value; }
        }
    }
}
