/*
 * Holds one ruler marker's position, label text and display settings, and raises PropertyChanged
 * whenever a settable property takes a new value, so bound ruler visuals can follow it. The
 * internal constructor fixes the linked marker, line stretching and canvas embedding for the
 * marker's whole life. Position, text, alignment, visibilities and colors can change afterwards
 * through the public setters. Event subscription is lock-free, so handlers can be added or removed
 * from several threads without one being lost.
 */
namespace FirstFloor.XamlSpy.UI {
    using System.Windows;
    using System;
    using System.Windows.Media;
    using System.ComponentModel;

    /// <summary>
    /// Describes position of a marker on the ruler and the associated label text.
    /// </summary>
    public class RulerMarker : INotifyPropertyChanged {
        private PropertyChangedEventHandler propertyChanged;
        private double position;
        private string text;
        private HorizontalAlignment textAlignment;
        private Visibility textVisibility;
        private Visibility lineVisibility;
        private Color background;
        private Color foreground;
        private RulerMarker linkedMarker;
        private bool stretchLine;
        private bool embed;

        /// <summary>
        /// Only code in this assembly can create markers, and the three structural values passed
        /// here never change later because their setters are private. Text starts centered and
        /// visible. LineVisibility keeps the enum default, Visibility.Visible, Position starts at 0
        /// and Text starts null.
        /// </summary>
        internal RulerMarker(RulerMarker linkedMarker, bool stretchLine, bool embed) {
            this.LinkedMarker = linkedMarker;
            this.StretchLine = stretchLine;
            this.Embed = embed;
            this.Background = ThemeResources.WhiteColor;
            this.Foreground = ThemeResources.BlackColor;
            this.TextAlignment = HorizontalAlignment.Center;
            this.TextVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Raised when a property is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            // Lock-free add: it builds a combined delegate from a snapshot and stores it only if
            // the field still holds that snapshot. If another thread changed the field in between,
            // CompareExchange returns the newer value and the loop retries with it, so no
            // subscription is lost.
            add {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, combined, previous);
                }while ((object)current != (object)previous);}
            // Mirror of add. Removing a handler that was never added leaves the list unchanged,
            // because Delegate.Remove then returns the same delegate and the exchange succeeds on
            // the first pass.
            remove {
                PropertyChangedEventHandler current = this.propertyChanged;
                PropertyChangedEventHandler previous;
                do {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, combined, previous);
                }while ((object)current != (object)previous);}
        }

        /// <summary>
        /// Raises the event with the given property name, which must match the property exactly for
        /// bindings to refresh. Does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName) {
            if(this.propertyChanged != null) {
                this.propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Linked marker (a marker on the opposite ruler which this marker refers to)
        /// </summary>
        public RulerMarker LinkedMarker {
            get {
                return this.linkedMarker;
            }
            private set {
                this.linkedMarker = value;
            }
        }

        /// <summary>
        /// True if the line extends to the opposite ruler, false otherwise
        /// </summary>
        public Boolean StretchLine {
            get {
                return this.stretchLine;
            }
            private set {
                this.stretchLine = value;
            }
        }

        /// <summary>
        /// True if this marker points to an element that is embedded in a canvas,false otherwise
        /// </summary>
        public Boolean Embed {
            get {
                return this.embed;
            }
            private set {
                this.embed = value;
            }
        }

        /// <summary>
        /// Marker position in absolute (screen-related) coordinates.
        /// </summary>
        public double Position {
            get {
                return this.position;
            }
            // Like every public setter here, it raises PropertyChanged only when the value really
            // differs. For example, setting 12.5 twice in a row raises one event, not two.
            set {
                if(this.position != value) {
                    this.position = value;
                    this.OnPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Marker label text.
        /// </summary>
        public string Text {
            get {
                return this.text;
            }
            set {
                // Strings are compared by value, so assigning an equal but separate string raises
                // no event, while going from null to an empty string does raise one.
                if(this.text != value) {
                    this.text = value;
                    this.OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Text alignment for this marker.
        /// </summary>
        public HorizontalAlignment TextAlignment {
            get {
                return this.textAlignment;
            }
            set {
                if(this.textAlignment != value) {
                    this.textAlignment = value;
                    this.OnPropertyChanged("TextAlignment");
                }
            }
        }

        /// <summary>
        /// Text visibility for this marker.
        /// </summary>
        public Visibility TextVisibility {
            get {
                return this.textVisibility;
            }
            set {
                if(this.textVisibility != value) {
                    this.textVisibility = value;
                    this.OnPropertyChanged("TextVisibility");
                }
            }
        }

        /// <summary>
        /// Line visibility for this marker.
        /// </summary>
        public Visibility LineVisibility {
            get {
                return this.lineVisibility;
            }
            set {
                if(this.lineVisibility != value) {
                    this.lineVisibility = value;
                    this.OnPropertyChanged("LineVisibility");
                }
            }
        }

        /// <summary>
        /// Text background color for this marker.
        /// </summary>
        public Color Background {
            get {
                return this.background;
            }
            set {
                // Color is a struct compared channel by channel, so an equal color built anew
                // raises no event.
                if(this.background != value) {
                    this.background = value;
                    this.OnPropertyChanged("Background");
                }
            }
        }

        /// <summary>
        /// Text foreground color for this marker.
        /// </summary>
        public Color Foreground {
            get {
                return this.foreground;
            }
            set {
                if(this.foreground != value) {
                    this.foreground = value;
                    this.OnPropertyChanged("Foreground");
                }
            }
        }
    }
}
