/*
 * Stand-in for the maker's ModernUI library (FirstFloor.ModernUI), which no registry may serve:
 * only the members that the desktop app and the Visual Studio extension call, written from their
 * callers. This file: links and link groups and the appearance manager (Commands.cs: view-model
 * bases and commands).
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace FirstFloor.ModernUI.Presentation
{
    /// <summary>A named link to a content source.</summary>
    public class Link : Displayable
    {
        private Uri source;

        public Uri Source
        {
            get { return source; }
            set
            {
                if (source != value)
                {
                    source = value;
                    OnPropertyChanged("Source");
                }
            }
        }
    }

    public class LinkCollection : ObservableCollection<Link>
    {
    }

    /// <summary>A named group of links; groups sharing a GroupName are shown as alternatives.</summary>
    public class LinkGroup : Displayable
    {
        private string groupName;
        private readonly LinkCollection links = new LinkCollection();

        public string GroupName
        {
            get { return groupName; }
            set
            {
                if (groupName != value)
                {
                    groupName = value;
                    OnPropertyChanged("GroupName");
                }
            }
        }

        public LinkCollection Links
        {
            get { return links; }
        }
    }

    public class LinkGroupCollection : ObservableCollection<LinkGroup>
    {
    }

    public enum FontSize
    {
        Large,
        Small
    }

    /// <summary>
    /// Applies theme, accent colour and font size to the application's resources, where the
    /// ModernUI templates find them as dynamic resources.
    /// </summary>
    public class AppearanceManager : NotifyPropertyChanged
    {
        public static readonly Uri DarkThemeSource = new Uri("/FirstFloor.ModernUI;component/Assets/ModernUI.Dark.xaml", UriKind.Relative);
        public static readonly Uri LightThemeSource = new Uri("/FirstFloor.ModernUI;component/Assets/ModernUI.Light.xaml", UriKind.Relative);

        private static AppearanceManager current;
        private ResourceDictionary theme;

        public static AppearanceManager Current
        {
            get { return current ?? (current = new AppearanceManager()); }
        }

        /// <summary>The source of the theme dictionary merged into the application resources.</summary>
        public Uri ThemeSource
        {
            get { return theme?.Source; }
            set
            {
                var dictionaries = Application.Current.Resources.MergedDictionaries;
                if (theme != null)
                {
                    dictionaries.Remove(theme);
                }
                theme = value == null ? null : new ResourceDictionary { Source = value };
                if (theme != null)
                {
                    dictionaries.Add(theme);
                }
                OnPropertyChanged("ThemeSource");
            }
        }

        public Color AccentColor
        {
            get
            {
                var color = Application.Current.Resources["AccentColor"];
                return color is Color ? (Color)color : Colors.SteelBlue;
            }
            set
            {
                Application.Current.Resources["AccentColor"] = value;
                Application.Current.Resources["Accent"] = new SolidColorBrush(value);
                OnPropertyChanged("AccentColor");
            }
        }

        public FontSize FontSize
        {
            get
            {
                var size = Application.Current.Resources["DefaultFontSize"];
                return size is double && (double)size < 13 ? FontSize.Small : FontSize.Large;
            }
            set
            {
                Application.Current.Resources["DefaultFontSize"] = value == FontSize.Small ? 12d : 14d;
                OnPropertyChanged("FontSize");
            }
        }
    }
}
