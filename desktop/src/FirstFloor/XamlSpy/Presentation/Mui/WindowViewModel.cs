/*
 * Holds bindable main-window state whose setters all go through Set, which raises PropertyChanged
 * only when the value actually changes. State also announces "WindowState", so a binding to either
 * name updates. The two link collections are created once and exposed without setters, so bindings
 * can rely on them staying the same instances.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>
    /// The state of a main window that its XAML binds to: title, size (asked and actual), window
    /// state, menu and title links and the content shown. Changes of State are announced as
    /// "State" and as "WindowState".
    /// </summary>
    public class WindowViewModel : NotifyPropertyChanged
    {
        private readonly LinkCollection titleLinks = new LinkCollection();
        private readonly LinkGroupCollection linkGroups = new LinkGroupCollection();
        private string title;
        /// <summary>
        /// Width and Height are the requested size; ActualWidth and ActualHeight are meant for the
        /// size the window actually has.
        /// </summary>
        private double width, height, actualWidth, actualHeight;
        private WindowState state;
        private Uri selectedSource;
        /// <summary>
        /// The main menu is visible until something sets this to false.
        /// </summary>
        private bool isMainMenuVisible = true;

        public string Title
        {
            get { return title; }
            set { Set(ref title, value, "Title"); }
        }

        public double Width
        {
            get { return width; }
            set { Set(ref width, value, "Width"); }
        }

        public double Height
        {
            get { return height; }
            set { Set(ref height, value, "Height"); }
        }

        public double ActualWidth
        {
            get { return actualWidth; }
            set { Set(ref actualWidth, value, "ActualWidth"); }
        }

        public double ActualHeight
        {
            get { return actualHeight; }
            set { Set(ref actualHeight, value, "ActualHeight"); }
        }

        public WindowState State
        {
            get { return state; }
            set
            {
                // "WindowState" is raised only when State really changed, because Set reports
                // whether it wrote a new value.
                if (Set(ref state, value, "State")) {
                    OnPropertyChanged("WindowState");
                }
            }
        }

        public LinkCollection TitleLinks
        {
            get { return titleLinks; }
        }

        public LinkGroupCollection LinkGroups
        {
            get { return linkGroups; }
        }

        /// <summary>The uri of the content the window shows.</summary>
        public Uri SelectedSource
        {
            get { return selectedSource; }
            set { Set(ref selectedSource, value, "SelectedSource"); }
        }

        public bool IsMainMenuVisible
        {
            get { return isMainMenuVisible; }
            set { Set(ref isMainMenuVisible, value, "IsMainMenuVisible"); }
        }

        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, so equal values such as the same Uri or
        /// the same double raise nothing. Returns whether the field was changed.
        /// </summary>
        private bool Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
