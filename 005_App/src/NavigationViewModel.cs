using System;
using System.ComponentModel.Composition;
using System.Linq;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;

[Export]
public sealed class NavigationViewModel : LinkCollectionViewModel
{
    /// <summary>
    /// Menu order follows insertion order. The first link added becomes the page shown at start.
    /// </summary>
    public NavigationViewModel()
    {
        base.Links.Add(new Link
        {
            DisplayName = "XAML writer",
            Source = new Uri("/content/XamlWriter.xaml", UriKind.Relative)
        });
        base.Links.Add(new Link
        {
            DisplayName = "instruction reference",
            Source = new Uri("/content/InstructionReference.xaml", UriKind.Relative)
        });
        base.Links.Add(new Link
        {
            DisplayName = "other utilities",
            Source = new Uri("/content/OtherUtilities.xaml", UriKind.Relative)
        });
        // First() would throw on an empty list. Three links are added just above, so it is safe
        // here.
        base.SelectedSource = base.Links.First<Link>().Source;
    }
}
