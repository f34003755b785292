// The colour settings as WPF colours, over the text that the settings file stores.
using System.Windows.Media;
using System.Xml.Serialization;

namespace FirstFloor.XamlSpy.Configuration
{
    public partial class MuiSection
    {
        [XmlIgnore]
        public Color AccentColor
        {
            get { return (Color)ColorConverter.ConvertFromString(AccentColorText); }
            set { AccentColorText = value.ToString(); }
        }
    }

    public partial class HighlightSection
    {
        [XmlIgnore]
        public Color Color
        {
            get { return (Color)ColorConverter.ConvertFromString(ColorText); }
            set { ColorText = value.ToString(); }
        }
    }
}
