/*
 * Builds the main window's view model for the Modern UI shell and exports it through MEF. The
 * constructor sets the title, size, title link and two link groups from decoded resource strings
 * and selects the first group's link. OnPropertyChanged then keeps IsMainMenuVisible in step with
 * the selected source.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy.Presentation;
using FirstFloor.XamlSpy.Presentation.Mui;

[Export]
public sealed class MainWindowViewModel : WindowViewModel {
    private ExplorerViewModel explorer;

    /// <summary>
    /// Sets a 692 by 609 window, one title link, and two link groups whose links reuse the same
    /// decoded URIs, all marked relative.
    /// </summary>
    public MainWindowViewModel() {
        Title = ResourceStringReader.DecodeString(1753705129);
        Width = 692;
        Height = 609;
        TitleLinks.Add(new Link() { DisplayName = ResourceStringReader.DecodeString(1753707871), Source = new System.Uri(ResourceStringReader.DecodeString(1753707854), UriKind.Relative) });
        var firstGroup = new LinkGroup() { DisplayName = ResourceStringReader.DecodeString(1753707902) };
        firstGroup.Links.Add(new Link() { DisplayName = ResourceStringReader.DecodeString(1753707902), Source = new System.Uri(ResourceStringReader.DecodeString(1753707884), UriKind.Relative) });
        var secondGroup = new LinkGroup() { DisplayName = ResourceStringReader.DecodeString(1753707871), GroupName = ResourceStringReader.DecodeString(1753707871) };
        secondGroup.Links.Add(new Link() { DisplayName = ResourceStringReader.DecodeString(1753707795), Source = new System.Uri(ResourceStringReader.DecodeString(1753707854), UriKind.Relative) });
        LinkGroups.Add(firstGroup);
        LinkGroups.Add(secondGroup);
        // Starts on the first link of the first group, which is the page that hides the main menu.
        SelectedSource = firstGroup.Links.First().Source;
    }

    /// <summary>
    /// Filled in by MEF through the Import attribute after construction, so it is null inside the
    /// constructor.
    /// </summary>
    [Import]
    private ExplorerViewModel Explorer {
        get { return explorer; }
        set { explorer = value; }
    }

    protected override void OnPropertyChanged(string propertyName) {
        base.OnPropertyChanged(propertyName);
        // When the changed property matches the decoded name, the menu is shown only if a source
        // is selected and its original string differs from the first group's link URI.
        if (propertyName == ResourceStringReader.DecodeString(1753707778)) {
            IsMainMenuVisible = base.SelectedSource != null && base.SelectedSource.OriginalString != ResourceStringReader.DecodeString(1753707884);
        }
    }
}
