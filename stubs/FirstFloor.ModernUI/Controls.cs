/*
 * Stand-in for the maker's ModernUI library (see Presentation.cs): the window with its menu, title
 * links and content frame, the frame that loads content by uri, and the message dialog. Their
 * templates are in Themes/Generic.xaml.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Presentation;

namespace FirstFloor.ModernUI.Windows.Controls
{
    /// <summary>A window with a link-group menu, title links and a frame showing ContentSource.</summary>
    public class ModernWindow : Window
    {
        public static readonly DependencyProperty MenuLinkGroupsProperty = DependencyProperty.Register("MenuLinkGroups", typeof(LinkGroupCollection), typeof(ModernWindow));
        public static readonly DependencyProperty TitleLinksProperty = DependencyProperty.Register("TitleLinks", typeof(LinkCollection), typeof(ModernWindow));
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSource", typeof(Uri), typeof(ModernWindow), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The ContentLoader property has no default value in this stub, so it stays null until
        /// set. In ModernUI, the window's ContentLoader defaults to a DefaultContentLoader.
        /// </summary>
        public static readonly DependencyProperty ContentLoaderProperty = DependencyProperty.Register("ContentLoader", typeof(IContentLoader), typeof(ModernWindow));
        /// <summary>
        /// The LinkNavigator property also defaults to null here, while ModernUI defaults it to a
        /// DefaultLinkNavigator. While it is null, OnNavigateLink only sets ContentSource to the
        /// link's uri.
        /// </summary>
        public static readonly DependencyProperty LinkNavigatorProperty = DependencyProperty.Register("LinkNavigator", typeof(ILinkNavigator), typeof(ModernWindow));
        public static readonly DependencyProperty IsMainMenuVisibleProperty = DependencyProperty.Register("IsMainMenuVisible", typeof(bool), typeof(ModernWindow), new PropertyMetadata(true));

        static ModernWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernWindow), new FrameworkPropertyMetadata(typeof(ModernWindow)));
        }

        public ModernWindow()
        {
            MenuLinkGroups = new LinkGroupCollection();
            TitleLinks = new LinkCollection();
            // Links and menu entries raise NavigateLink; the navigator runs commands and switches content.
            CommandBindings.Add(new CommandBinding(LinkCommands.NavigateLink, OnNavigateLink));
        }

        public LinkGroupCollection MenuLinkGroups
        {
            get { return (LinkGroupCollection)GetValue(MenuLinkGroupsProperty); }
            set { SetValue(MenuLinkGroupsProperty, value); }
        }

        public LinkCollection TitleLinks
        {
            get { return (LinkCollection)GetValue(TitleLinksProperty); }
            set { SetValue(TitleLinksProperty, value); }
        }

        public Uri ContentSource
        {
            get { return (Uri)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }

        public IContentLoader ContentLoader
        {
            get { return (IContentLoader)GetValue(ContentLoaderProperty); }
            set { SetValue(ContentLoaderProperty, value); }
        }

        public ILinkNavigator LinkNavigator
        {
            get { return (ILinkNavigator)GetValue(LinkNavigatorProperty); }
            set { SetValue(LinkNavigatorProperty, value); }
        }

        public bool IsMainMenuVisible
        {
            get { return (bool)GetValue(IsMainMenuVisibleProperty); }
            set { SetValue(IsMainMenuVisibleProperty, value); }
        }

        private void OnNavigateLink(object sender, ExecutedRoutedEventArgs e)
        {
            var uri = e.Parameter as Uri ?? new Uri(Convert.ToString(e.Parameter), UriKind.RelativeOrAbsolute);
            if (LinkNavigator != null)
            {
                LinkNavigator.Navigate(uri, e.OriginalSource as FrameworkElement ?? this);
            }
            else
            {
                ContentSource = uri;
            }
        }
    }

    /// <summary>Shows the content that its ContentLoader loads for Source.</summary>
    public class ModernFrame : ContentControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Uri), typeof(ModernFrame), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSourceChanged));
        /// <summary>
        /// This ContentLoader also has a null default here, where ModernUI gives the frame a
        /// DefaultContentLoader. In this stub, a frame left without a loader therefore shows no
        /// content.
        /// </summary>
        public static readonly DependencyProperty ContentLoaderProperty = DependencyProperty.Register("ContentLoader", typeof(IContentLoader), typeof(ModernFrame), new FrameworkPropertyMetadata(null, OnSourceChanged));

        private CancellationTokenSource loading;

        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public IContentLoader ContentLoader
        {
            get { return (IContentLoader)GetValue(ContentLoaderProperty); }
            set { SetValue(ContentLoaderProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ((ModernFrame)o).Load();
        }

        // A newer source cancels the load still running; a failed load shows its message.
        private async void Load()
        {
            // This frame keeps no navigation history and raises no Navigating, Navigated or
            // NavigationFailed events. ModernUI's frame does both.
            loading?.Cancel();
            if (Source == null || ContentLoader == null)
            {
                Content = null;
                return;
            }
            var current = loading = new CancellationTokenSource();
            try
            {
                var content = await ContentLoader.LoadContentAsync(Source, current.Token);
                if (!current.IsCancellationRequested)
                {
                    // A page shown before sits in this frame's Content; release it first.
                    Content = null;
                    Content = content;
                }
            }
            catch (Exception ex)
            {
                if (!current.IsCancellationRequested)
                {
                    Content = new TextBlock { Text = ex.Message, TextWrapping = TextWrapping.Wrap };
                }
            }
        }
    }

    /// <summary>A dialog window with a row of buttons under its content.</summary>
    public class ModernDialog : Window
    {
        public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register("Buttons", typeof(IEnumerable<Button>), typeof(ModernDialog));

        // Set by the button that closed the dialog; callers read it back by reflection.
        private MessageBoxResult messageBoxResult = MessageBoxResult.None;
        private Button okButton, cancelButton, yesButton, noButton;

        static ModernDialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ModernDialog), new FrameworkPropertyMetadata(typeof(ModernDialog)));
        }

        public ModernDialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            if (Application.Current != null && Application.Current.MainWindow != this && Application.Current.MainWindow?.IsLoaded == true)
            {
                Owner = Application.Current.MainWindow;
            }
            Buttons = new[] { CloseButton };
        }

        public IEnumerable<Button> Buttons
        {
            get { return (IEnumerable<Button>)GetValue(ButtonsProperty); }
            set { SetValue(ButtonsProperty, value); }
        }

        public Button OkButton => okButton ?? (okButton = CreateButton("ok", MessageBoxResult.OK, true, false));

        public Button CancelButton => cancelButton ?? (cancelButton = CreateButton("cancel", MessageBoxResult.Cancel, false, true));

        private Button YesButton => yesButton ?? (yesButton = CreateButton("yes", MessageBoxResult.Yes, true, false));

        private Button NoButton => noButton ?? (noButton = CreateButton("no", MessageBoxResult.No, false, false));

        private Button CloseButton => CreateButton("close", MessageBoxResult.None, true, true);

        /// <summary>Shows a modal message with the buttons asked for and returns the one pressed.</summary>
        public static MessageBoxResult ShowMessage(string text, string title, MessageBoxButton button)
        {
            var dialog = new ModernDialog
            {
                Title = title,
                Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap },
                MinHeight = 0,
                MinWidth = 0,
                MaxWidth = 480,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    dialog.Buttons = new[] { dialog.OkButton, dialog.CancelButton };
                    break;
                case MessageBoxButton.YesNo:
                    dialog.Buttons = new[] { dialog.YesButton, dialog.NoButton };
                    break;
                case MessageBoxButton.YesNoCancel:
                    dialog.Buttons = new[] { dialog.YesButton, dialog.NoButton, dialog.CancelButton };
                    break;
                default:
                    dialog.Buttons = new[] { dialog.OkButton };
                    break;
            }
            dialog.ShowDialog();
            return dialog.messageBoxResult;
        }

        private Button CreateButton(string content, MessageBoxResult result, bool isDefault, bool isCancel)
        {
            var button = new Button { Content = content, IsDefault = isDefault, IsCancel = isCancel, MinWidth = 80, Margin = new Thickness(4, 0, 0, 0) };
            button.Click += (o, e) =>
            {
                messageBoxResult = result;
                Close();
            };
            return button;
        }
    }
}
