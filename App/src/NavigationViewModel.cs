/*
 * A MEF-exported view model that lists three settings links by relative URI and preselects the
 * first.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;

[Export]
public sealed class NavigationViewModel : LinkCollectionViewModel
{
    public NavigationViewModel()
    {
        // The settings pages, as they are exported with [Content].
        base.Links.Add(new Link
        {
            DisplayName = "general",
            Source = new Uri("/settings/general", UriKind.Relative)
        });
        base.Links.Add(new Link
        {
            DisplayName = "browser",
            Source = new Uri("/settings/browser", UriKind.Relative)
        });
        base.Links.Add(new Link
        {
            DisplayName = "about",
            Source = new Uri("/settings/about", UriKind.Relative)
        });
        // This preselects /settings/general, so that page shows first. First() would throw on an
        // empty list, but the three adds above rule that out.
        base.SelectedSource = base.Links.First<Link>().Source;
    }
}
