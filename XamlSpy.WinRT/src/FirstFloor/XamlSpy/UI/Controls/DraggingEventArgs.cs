/*
 * Event data for one drag step, holding the drag offset it was created with as a Point.
 */
using System;

using Windows.Foundation;

namespace FirstFloor.XamlSpy.UI.Controls {
    /// <summary>
    /// Provides a base class for event that supports dragging.
    /// </summary>
    public class DraggingEventArgs : EventArgs {
        private Point delta;

        /// <summary>
        /// Create a new DraggingEventArgs instance.
        /// </summary>
        public DraggingEventArgs(Point delta) {
            // Delta has only a private setter, so it stays fixed once the args are constructed.
            this.Delta = delta;
        }

        /// <summary>
        /// Gets the delta of the event.
        /// </summary>
        public Point Delta {
            get { return this.delta; }
            private set { this.delta = value; }
        }
    }
}
