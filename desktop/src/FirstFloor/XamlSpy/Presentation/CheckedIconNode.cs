namespace FirstFloor.XamlSpy.Presentation
{
    /// <summary>A node with a check box; null shows it undetermined.</summary>
    public class CheckedIconNode : Node
    {
        private bool? isChecked;

        /// <param name="owner">The view model that shows the node.</param>
        /// <param name="isChecked">The state the check box starts in.</param>
        public CheckedIconNode(IHierarchicalViewModel owner, bool isChecked)
            : base(owner)
        {
            this.isChecked = isChecked;
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value) {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }
    }
}
