/*
 * Displays an overlay whose message text and row of command buttons each collapse when empty; the
 * Text and Commands dependency properties feed them. OnApplyTemplate finds the template parts and
 * the Show and Hide storyboards that the change handlers and the Show and Hide methods use. A
 * press anywhere on the screen grid starts the hide animation, and Hidden is raised only when that
 * animation completes.
 */
namespace FirstFloor.XamlSpy.UI.Controls {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI;

    public class MessageControl : ControlBase {
        /// <summary>
        /// Each property change goes straight to an instance handler, which writes into the
        /// template parts.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MessageControl), new PropertyMetadata(null, (d, e) => ((MessageControl)d).OnTextChanged((string)e.NewValue)));
        public static readonly DependencyProperty CommandsProperty = DependencyProperty.Register("Commands", typeof(IEnumerable<RelayCommand>), typeof(MessageControl), new PropertyMetadata(null, (d, e) => ((MessageControl)d).OnCommandsChanged((IEnumerable<RelayCommand>)e.NewValue)));

        public event EventHandler Hidden;
        TextBlock textBlock;
        Windows.UI.Xaml.Media.Animation.Storyboard showStoryboard;
        Windows.UI.Xaml.Media.Animation.Storyboard hideStoryboard;
        ItemsControl commandsItemsControl;

        public MessageControl()
            : base("MessageControl") {
            this.Background = HostedElementBase.DarkBrush;
            this.Foreground = new SolidColorBrush(Colors.White);
        }

        void OnTextChanged(string text) {
            // A null text is shown as an empty string, and the block is collapsed.
            this.textBlock.Text = text ?? string.Empty;

            Boolean visible = !string.IsNullOrEmpty(text);
            this.textBlock.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        void OnCommandsChanged(IEnumerable<RelayCommand> commands) {
            this.commandsItemsControl.ItemsSource = commands;

            // Count() walks the whole sequence, so an empty list and a null both collapse the row:
            // a list of zero commands gives false and hides it, while one command shows it.
            Boolean visible = commands != null && commands.Count() > 0;
            this.commandsItemsControl.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnApplyTemplate() {
            // textBlock is set only at the end of the first template application, so applying the
            // template again throws.
            if (textBlock != null) {
                throw new InvalidOperationException();
            }

            Grid layoutRoot = (Grid)this.GetTemplateChild("LayoutRoot");

            this.showStoryboard = (Windows.UI.Xaml.Media.Animation.Storyboard)layoutRoot.Resources["Show"];
            this.hideStoryboard = (Windows.UI.Xaml.Media.Animation.Storyboard)layoutRoot.Resources["Hide"];
            // Hidden fires from this completion, so listeners hear of it only after the fade-out
            // has ended.
            this.hideStoryboard.Completed += this.OnHideCompleted;

            Grid screenGrid = (Grid)this.GetTemplateChild("ScreenGrid");
            screenGrid.PointerPressed += this.OnScreenPointerPressed;

            textBlock = (TextBlock)GetTemplateChild("Text");
            this.commandsItemsControl = (ItemsControl)GetTemplateChild("Commander");
        }
                
        void OnScreenPointerPressed(object sender, PointerRoutedEventArgs e) {
            this.Hide();
        }

        void OnHideCompleted(object sender, object e) {
            if (this.Hidden != null) {
                Hidden(this, EventArgs.Empty);
            }
        }

        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public IEnumerable<RelayCommand> Commands {
            get { return (IEnumerable<RelayCommand>)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }

        public void Show() {
            // A running fade-out is stopped first so that it cannot override the fade-in.
            this.hideStoryboard.Stop();
            this.showStoryboard.Begin();
        }

        public void Hide() {
            this.hideStoryboard.Begin();
        }
    }
}
