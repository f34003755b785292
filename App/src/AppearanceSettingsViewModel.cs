/*
 * Exposes appearance and behaviour settings as bindable properties backed by a shared config
 * object. Each setter ignores an unchanged value, stores the new one, raises PropertyChanged and
 * then hands UpdateConfig two lambdas: a test of whether the config differs from the new value,
 * and the assignment that makes it match. ApplyConfig works in the other direction and pulls every
 * stored value through those same setters, so refreshing from config needs no second write path.
 * Themes, FontSizes, AccentColors and HighlightBorderThicknesses supply the choice lists that the
 * selected values come from.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using FirstFloor.ModernUI;
using FirstFloor.ModernUI.Presentation;
using FirstFloor.XamlSpy;
using FirstFloor.XamlSpy.Configuration;
using FirstFloor.XamlSpy.Presentation;

/// <summary>
/// Represents a view model for the appearance settings.
/// </summary>
[Export]
public sealed partial class AppearanceSettingsViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Backing fields for the bound properties. Each is written only by its own setter, which
    /// compares against it before doing any other work.
    /// </summary>
    private Color accentColor;
    private Link selectedThemeLink;
    private string selectedFontSize;
    private bool checkForUpdates;
    private bool autoCollapseAll;
    private bool autoSelectTemplatedParent;
    private bool showNoAppsMessage;
    private bool highlightAnimate;
    private bool highlightFill;
    private bool highlightTooltip;
    private string highlightBorderThickness;
    /// <summary>
    /// Holds the two theme links built in the constructor. ApplyConfig matches the stored theme
    /// against these by DisplayName.
    /// </summary>
    private LinkCollection themes = new LinkCollection();
    /// <summary>
    /// Nine fixed accent choices. Color.FromRgb gives each one full opacity.
    /// </summary>
    private Color[] accentPalette = new[] {
                    Color.FromRgb(0x33, 0x99, 0xff), 
                    Color.FromRgb(0x00, 0xab, 0xa9), 
                    Color.FromRgb(0x33, 0x99, 0x33), 
                    Color.FromRgb(0x8c, 0xbf, 0x26), 
                    Color.FromRgb(0xf0, 0x96, 0x09), 
                    Color.FromRgb(0xff, 0x45, 0x00), 
                    Color.FromRgb(0xe5, 0x14, 0x00), 
                    Color.FromRgb(0xff, 0x00, 0x97), 
                    Color.FromRgb(0xa2, 0x00, 0xff)
                };

    /// <summary>
    /// Initializes a new instance of the <see cref="AppearanceSettingsViewModel"/> class.
    /// </summary>
    public AppearanceSettingsViewModel()
    {
        // we'll just populate the themes collection here
        themes.Add(new Link { DisplayName = "dark", Source = AppearanceManager.DarkThemeSource });
        // The display names double as the stored theme value: SelectedTheme writes DisplayName
        // into Mui.Theme, and ApplyConfig looks a link up by it.
        themes.Add(new Link { DisplayName = "light", Source = AppearanceManager.LightThemeSource });
    }

    /// <summary>
    /// Gets the available themes.
    /// </summary>
    public LinkCollection Themes
    {
        get { return themes; }
    }

    /// <summary>
    /// Gets the available font sizes.
    /// </summary>
    public string[] FontSizes
    {
        get
        {
            // Builds a new array on every read. Only "small" means anything to SelectedFontSize;
            // every other string is treated as large.
            return new[] { "small", "large" };
        }
    }

    /// <summary>
    /// Gets the available accent colors.
    /// </summary>
    public Color[] AccentColors
    {
        // Returns the palette array itself, so a caller that writes into it changes the list for
        // every later reader.
        get { return this.accentPalette; }
    }

    /// <summary>
    /// Gets or sets the selected theme.
    /// </summary>
    /// <value>
    /// The selected theme.
    /// </value>
    public Link SelectedTheme
    {
        get { return selectedThemeLink; }
        set
        {
            // An unchanged value returns early, so nothing is raised and nothing reaches
            // UpdateConfig.
            if (selectedThemeLink != value)
            {
                selectedThemeLink = value;
                OnPropertyChanged("SelectedTheme");

                // A null selection is written to config as "light", for example when ApplyConfig
                // finds no link named after the stored theme.
                var displayName = value != null ? value.DisplayName : "light";

                // The first lambda tests whether the config's theme differs from the new name, and
                // the second assigns it; both go to UpdateConfig.
                UpdateConfig(x => x.Mui.Theme != displayName,
                    x => x.Mui.Theme = displayName);
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected font size.
    /// </summary>
    /// <value>
    /// The selected font size.
    /// </value>
    public string SelectedFontSize
    {
        get { return selectedFontSize; }
        set
        {
            if (selectedFontSize != value)
            {
                selectedFontSize = value;
                OnPropertyChanged("SelectedFontSize");
                // Maps the string to a flag: "small" gives true, and any other value, including
                // null or "large", gives false.
                UpdateConfig(x => x.Mui.UseSmallFont != (value == "small"),
                    x => x.Mui.UseSmallFont = value == "small");
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected accent color.
    /// </summary>
    /// <value>
    /// The selected accent color.
    /// </value>
    public Color SelectedAccentColor
    {
        get { return accentColor; }
        set
        {
            if (accentColor != value)
            {
                accentColor = value;
                OnPropertyChanged("SelectedAccentColor");
                UpdateConfig(x => x.Mui.AccentColor != value,
                    x => x.Mui.AccentColor = value);
            }
        }
    }


    /// <summary>
    /// The remaining setters follow the same compare, store, notify, update order, each writing to
    /// its own config section (General, Highlight or Explorer).
    /// </summary>
    public bool CheckForUpdates
    {
        get { return this.checkForUpdates; }
        set
        {
            if (checkForUpdates != value)
            {
                checkForUpdates = value;
                OnPropertyChanged("CheckForUpdates");
                UpdateConfig(o => o.General.CheckForUpdates != value,
                    o => o.General.CheckForUpdates = value);
            }
        }
    }

    public bool HighlightAnimate
    {
        get { return highlightAnimate; }
        set
        {
            if (this.highlightAnimate != value)
            {
                this.highlightAnimate = value;
                OnPropertyChanged("HighlightAnimate");
                UpdateConfig(o => o.Highlight.Animate != value,
                    o => o.Highlight.Animate = value);
            }
        }
    }

    public bool HighlightFill
    {
        get { return highlightFill; }
        set
        {
            if (this.highlightFill != value)
            {
                this.highlightFill = value;
                OnPropertyChanged("HighlightFill");
                UpdateConfig(o => o.Highlight.Fill != value,
                    o => o.Highlight.Fill = value);
            }

        }
    }

    public bool HighlightTooltip
    {
        get { return highlightTooltip; }
        set
        {
            if (this.highlightTooltip != value)
            {
                this.highlightTooltip = value;
                OnPropertyChanged("HighlightTooltip");
                UpdateConfig(o => o.Highlight.Tooltip != value,
                    o => o.Highlight.Tooltip = value);
            }

        }
    }

    /// <summary>
    /// Lists the SelectionBorderThickness member names in lower case, recomputed on each
    /// enumeration. These are the strings that HighlightBorderThickness is meant to receive.
    /// </summary>
    public System.Collections.Generic.IEnumerable<string> HighlightBorderThicknesses
    {
        get
        {
            foreach (var name in Enum.GetNames(typeof(SelectionBorderThickness)))
            {
                yield return name.ToLowerInvariant();
            }
        }
    }

    public string HighlightBorderThickness
    {
        get { return this.highlightBorderThickness; }
        set
        {
            if (this.highlightBorderThickness != value)
            {
                this.highlightBorderThickness = value;
                OnPropertyChanged("HighlightBorderThickness");
                // Parsing ignores case, so the lowercased names from HighlightBorderThicknesses
                // and from ApplyConfig map back to their members. A name outside the enum makes
                // Enum.Parse throw.
                var thickness = (SelectionBorderThickness)Enum.Parse(typeof(SelectionBorderThickness), value, true);
                UpdateConfig(o => o.Highlight.BorderThickness != thickness,
                    o => o.Highlight.BorderThickness = thickness);
            }

        }
    }

    public bool AutoCollapseAll
    {
        get { return this.autoCollapseAll; }
        set
        {
            if (this.autoCollapseAll != value)
            {
                this.autoCollapseAll = value;
                OnPropertyChanged("AutoCollapseAll");
                UpdateConfig(o => o.Explorer.AutoCollapseAll != value,
                    o => o.Explorer.AutoCollapseAll = value);
            }

        }
    }

    public bool AutoSelectTemplatedParent
    {
        get { return this.autoSelectTemplatedParent; }
        set
        {
            if (this.autoSelectTemplatedParent != value)
            {
                this.autoSelectTemplatedParent = value;
                OnPropertyChanged("AutoSelectTemplatedParent");
                UpdateConfig(o => o.Explorer.AutoSelectTemplatedParent != value,
                    o => o.Explorer.AutoSelectTemplatedParent = value);
            }

        }
    }

    public bool ShowNoAppsMessage
    {
        get { return this.showNoAppsMessage; }
        set
        {
            if (this.showNoAppsMessage != value)
            {
                this.showNoAppsMessage = value;
                OnPropertyChanged("ShowNoAppsMessage");
                UpdateConfig(o => o.Explorer.ShowNoAppsMessage != value,
                    o => o.Explorer.ShowNoAppsMessage = value);
            }

        }
    }

    /// <summary>
    /// Copies every stored setting into the view model through the public setters. Each change
    /// therefore raises PropertyChanged and reaches UpdateConfig carrying a value the config
    /// already holds.
    /// </summary>
    public override void ApplyConfig()
    {
            CheckForUpdates = Config.General.CheckForUpdates;
            HighlightAnimate = Config.Highlight.Animate;
            // Lowercased so that it matches an entry of HighlightBorderThicknesses. The setter
            // parses it back without regard to case.
            HighlightBorderThickness = Config.Highlight.BorderThickness.ToString().ToLowerInvariant();
            HighlightFill = Config.Highlight.Fill;
            HighlightTooltip = Config.Highlight.Tooltip;
            AutoCollapseAll = Config.Explorer.AutoCollapseAll;
            AutoSelectTemplatedParent = Config.Explorer.AutoSelectTemplatedParent;
            ShowNoAppsMessage = Config.Explorer.ShowNoAppsMessage;

            SelectedAccentColor = Config.Mui.AccentColor;
            // Example: UseSmallFont true gives "small", which the setter turns back into true.
            SelectedFontSize = Config.Mui.UseSmallFont ? "small": "large";
            // FirstOrDefault yields null when the stored theme is neither "dark" nor "light". The
            // setter then acts only if a theme was selected before, because a null-to-null
            // assignment is ignored.
            SelectedTheme = Themes.FirstOrDefault(t => t.DisplayName == Config.Mui.Theme );
    }
}
