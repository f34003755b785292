using System;

namespace FirstFloor.XamlSpy.Presentation.Search
{
    /// <summary>Where a search of the connected apps looks.</summary>
    [Flags]
    public enum SearchOptions
    {
        None = 0,
        /// <summary>The files of the app's package.</summary>
        Package = 1,
        /// <summary>The files of the app's storage.</summary>
        Storage = 2,
        /// <summary>The elements of the app's visual tree.</summary>
        UI = 4,
        /// <summary>The XAML resources of the app's elements.</summary>
        Resources = 8
    }
}
