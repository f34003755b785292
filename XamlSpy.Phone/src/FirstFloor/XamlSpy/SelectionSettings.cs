namespace FirstFloor.XamlSpy
{
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contains settings for selecting objects in display
    /// </summary>
    [DataContract(Name = "sels")]
    public partial class SelectionSettings
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionSettings" /> class.
        /// </summary>
        public SelectionSettings()
        {
        }

        #endregion // Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether to animate inspection.
        /// </summary>
        [DataMember(Name = "a")]
        public bool Animate { get; set; }

        /// <summary>
        /// Gets or sets the type of border.
        /// </summary>
        [DataMember(Name = "b")]
        public SelectionBorderThickness BorderThickness { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        [DataMember(Name = "c")]
        public int Color { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to fill selection space.
        /// </summary>
        [DataMember(Name = "f")]
        public bool Fill { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to identify as templated parent.
        /// </summary>
        [DataMember(Name = "s")]
        public bool SelectTemplatedParent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show selection tooltip.
        /// </summary>
        [DataMember(Name = "t")]
        public bool ShowTooltip { get; set; }

        #endregion // Public Properties
    }
}
