using System.Linq;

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

        /// <summary>Checking or clearing the node checks or clears the enabled nodes under it.</summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                SetOwnChecked(value);
                if (value != null) {
                    foreach (var node in GetNodes().OfType<CheckedIconNode>().Where(n => n.IsEnabled)) {
                        node.IsChecked = value;
                    }
                }
            }
        }

        /// <summary>Sets the node's own check box alone, as a state derived from the nodes under it.</summary>
        protected void SetOwnChecked(bool? value)
        {
            if (isChecked != value) {
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }
    }
}
