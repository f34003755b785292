/*
 * Holds the bindable state of one ruler marker. Position, text, alignment, visibility and colours
 * raise PropertyChanged only when a set changes the stored value, while LinkedMarker, StretchLine
 * and Embed are fixed by the internal constructor through private setters. New markers take their
 * colours from RulerOverlay and get centred, visible text, while line visibility keeps the enum
 * default, which is Visible.
 */
namespace FirstFloor.XamlSpy.UI
{
    using System.ComponentModel;
    using Windows.UI;
    using Windows.UI.Xaml;

    public class RulerMarker : INotifyPropertyChanged
    {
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
        /// The observable setters run their change checks here, but no handler can be attached yet,
        /// so nothing is notified.
        /// </summary>
        internal RulerMarker(RulerMarker linkedMarker, bool stretchLine, bool embed)
        {
            this.LinkedMarker = linkedMarker;
            this.StretchLine = stretchLine;
            this.Embed = embed;
            this.Background = RulerOverlay.HighlightColor;
            this.Foreground = RulerOverlay.BackdropColor;
            this.TextAlignment = HorizontalAlignment.Center;
            this.TextVisibility = Visibility.Visible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run synchronously on the caller's thread, and the name passed must match the
        /// property's name for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Whatever the constructor received, possibly null, is kept unchanged; the link is not
        /// made mutual here.
        /// </summary>
        public RulerMarker LinkedMarker
        {
            get { return this.linkedMarker; }
            private set { this.linkedMarker = value; }
        }

        public bool StretchLine
        {
            get { return this.stretchLine; }
            private set { this.stretchLine = value; }
        }

        public bool Embed
        {
            get { return this.embed; }
            private set { this.embed = value; }
        }
        
        public double Position
        {
            get
            {
                return this.position;
            }

            set
            {
                // Exact double comparison: any difference, however tiny, notifies, and because NaN
                // never equals itself, assigning NaN notifies every time.
                if (this.position != value)
                {
                    this.position = value;
                    OnPropertyChanged("Position");
                }
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }

            set
            {
                // String inequality compares content, so assigning an equal string from another
                // instance raises nothing; null and empty count as different.
                if (this.text != value)
                {
                    this.text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        public HorizontalAlignment TextAlignment
        {
            get
            {
                return this.textAlignment;
            }

            set
            {
                // Enum values compare by underlying number, so assigning the current alignment
                // again is silent.
                if (this.textAlignment != value)
                {
                    this.textAlignment = value;
                    OnPropertyChanged("TextAlignment");
                }
            }
        }

        public Visibility TextVisibility
        {
            get
            {
                return this.textVisibility;
            }

            set
            {
                if (this.textVisibility != value)
                {
                    this.textVisibility = value;
                    OnPropertyChanged("TextVisibility");
                }
            }
        }

        public Visibility LineVisibility
        {
            get
            {
                return this.lineVisibility;
            }

            set
            {
                if (this.lineVisibility != value)
                {
                    this.lineVisibility = value;
                    OnPropertyChanged("LineVisibility");
                }
            }
        }

        public Color Background
        {
            get
            {
                return this.background;
            }

            set
            {
                // Color equality compares all four channels, so changing only alpha still
                // notifies.
                if (this.background != value)
                {
                    this.background = value;
                    OnPropertyChanged("Background");
                }
            }
        }

        public Color Foreground
        {
            get
            {
                return this.foreground;
            }

            set
            {
                if (this.foreground != value)
                {
                    this.foreground = value;
                    OnPropertyChanged("Foreground");
                }
            }
        }
    }
}
