/*
 * Holds selection display options for transfer and turns the packed integer Color into a brush.
 */
namespace FirstFloor.XamlSpy
{
    using global::System.Runtime.Serialization;
    using global::Windows.UI.Xaml.Media;

    [DataContract(Name = "sels")]
    public class SelectionSettings
    {
        [DataMember(Name = "a")]
        public bool Animate { get; set; }

        [DataMember(Name = "b")]
        public SelectionBorderThickness BorderThickness { get; set; }

        /// <summary>
        /// Color is a single int; ColorFactory.CreateColorFromArgb unpacks it whenever a brush is
        /// requested.
        /// </summary>
        [DataMember(Name = "c")]
        public int Color { get; set; }

        [DataMember(Name = "f")]
        public bool Fill { get; set; }
        
        [DataMember(Name = "s")]
        public bool SelectTemplatedParent { get; set; }

        [DataMember(Name = "t")]
        public bool ShowTooltip { get; set; }

        public SolidColorBrush GetSelectionBrush()
        {
            // Builds a new brush on every call, so callers never share one instance.
            return new SolidColorBrush(ColorFactory.CreateColorFromArgb(this.Color));
        }
    }
}
