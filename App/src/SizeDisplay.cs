/*
 * A Displayable holding a Size whose display name is formatted from its width and height; the
 * constructor goes through the Size setter so the name is set from the start.
 */
using System.Windows;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Text;

public sealed class SizeDisplay : Displayable {
    System.Windows.Size size;

    public SizeDisplay(int width, int height) {
        Size = new System.Windows.Size(width, height);
    }

    public System.Windows.Size Size {
        get { return size; }
        set {
            // Only a real change raises the property notification and rebuilds DisplayName, so
            // setting the same size again does nothing.
            if (size != value) {
                size = value;
                this.OnPropertyChanged(ResourceStringReader.DecodeString(1753707839));
                base.DisplayName = TextFormatter.Format(ResourceStringReader.DecodeString(1753707810), value.Width, value.Height);
            }
        }
    }
}
