using System;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>A list of links with the one selected, for a page that shows them as a menu.</summary>
    public class LinkCollectionViewModel : NotifyPropertyChanged
    {
        private readonly LinkCollection links = new LinkCollection();
        private Uri selectedSource;

        public LinkCollection Links
        {
            get { return links; }
        }

        public Uri SelectedSource
        {
            get { return selectedSource; }
            set
            {
                if (selectedSource != value) {
                    selectedSource = value;
                    OnPropertyChanged("SelectedSource");
                }
            }
        }
    }
}
