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

namespace FirstFloor.XamlSpy.Configuration
{
    /// <summary>Conversions between the WPF colours of the settings and the Windows Forms colours of the options pages.</summary>
    public static class ColorExtensions
    {
        public static System.Drawing.Color ToDrawingColor(this Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static Color ToMediaColor(this System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }

    /// <summary>A yes or no choice, as the options pages offer it.</summary>
    public enum YesNo
    {
        No,
        Yes
    }
}
