namespace FirstFloor.XamlSpy
{
    using System.Windows.Media;

    /// <summary>
    /// The brush of the selection settings, apart from the contract so that it can be used without a UI.
    /// </summary>
    public partial class SelectionSettings
    {
        #region Public Methods

        /// <summary>
        /// Returns a brush from the selected color.
        /// </summary>
        /// <returns>The selection brush.</returns>
        public SolidColorBrush GetSelectionBrush()
        {
            return new SolidColorBrush(this.Color.ToColor());
        }

        #endregion // Public Methods
    }
}
