/*
 * Exposes the browser's home page URL and entry-point rewriting flag as bindable settings. Each
 * setter stores a changed value, raises a change notification and passes a compare-and-write pair
 * to UpdateConfig. ApplyConfig copies the stored configuration back through those setters, so
 * loading raises notifications only for values that differ.
 */
using System.ComponentModel.Composition;
using FirstFloor.XamlSpy.Presentation;

/// <summary>
/// The browser settings view model.
/// </summary>
[Export]
public sealed class BrowserSettingsViewModel : SettingsViewModelBase
{
    private string homePageUrl;
    private bool rewriteEntryPoint;

    public BrowserSettingsViewModel()
    {
    }

    /// <summary>
    /// Gets or sets the HomePageUrl property.
    /// </summary>
    public string HomePageUrl
    {
        get { return homePageUrl; }
        set
        {
            if (this.homePageUrl != value)
            {
                this.homePageUrl = value;
                OnPropertyChanged(ResourceStringReader.DecodeString(1753708350));
                // The first lambda tells whether the configuration differs from the new value, and
                // the second writes the value into it.
                UpdateConfig(c => c.Browser.HomePageUrl != value, c => c.Browser.HomePageUrl = value);
            }
        }
    }

    /// <summary>
    /// Gets or sets RewriteEntryPoint property.
    /// </summary>
    public bool RewriteEntryPoint
    {
        get { return rewriteEntryPoint; }
        set
        {
            if (this.rewriteEntryPoint != value)
            {
                this.rewriteEntryPoint = value;
                this.OnPropertyChanged(ResourceStringReader.DecodeString(1753708328));
                this.UpdateConfig(c => c.Browser.RewriteEntrypoint != value, c => c.Browser.RewriteEntrypoint = value);
            }
        }
    }

    public override void ApplyConfig()
    {
        this.HomePageUrl = Config.Browser.HomePageUrl;
        this.RewriteEntryPoint = Config.Browser.RewriteEntrypoint;
    }
}
