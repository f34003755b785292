/*
 * Stand-in for the maker's ModernUI library (FirstFloor.ModernUI), which no registry may serve:
 * only the members that the desktop app and the Visual Studio extension call, written from their
 * callers. This file: view-model bases, links and link groups, commands and the appearance manager.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace FirstFloor.ModernUI.Presentation
{
    /// <summary>Base of objects that notify property changes.</summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>An object with a display name.</summary>
    public class Displayable : NotifyPropertyChanged
    {
        private string displayName;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                if (displayName != value)
                {
                    displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }
    }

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

    /// <summary>Base of commands: Execute runs OnExecute when CanExecute allows it.</summary>
    public abstract class CommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                OnExecute(parameter);
            }
        }

        /// <summary>Asks every command source to query CanExecute again.</summary>
        public void OnCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        protected abstract void OnExecute(object parameter);
    }

    /// <summary>A command that relays to delegates.</summary>
    public class RelayCommand : CommandBase
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute ?? (o => true);
        }

        public override bool CanExecute(object parameter)
        {
            return canExecute(parameter);
        }

        protected override void OnExecute(object parameter)
        {
            execute(parameter);
        }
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
