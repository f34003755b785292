/*
 * Shows a message text and a row of commands inside a templated control, collapsing either part
 * when it is empty. OnApplyTemplate caches the template's text block, command list and show and
 * hide storyboards, wires the container and hide storyboard to handlers, and shows the Text and
 * Commands set before it. The Text and Commands change handlers and Show and Hide then act on those
 * cached parts. Hide, called directly or by pressing the container, plays the hide animation, and
 * its completion raises Hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace FirstFloor.XamlSpy.UI.Controls {
    /// <summary>
    /// Presents a message.
    /// </summary>
    public class MessageControl : ControlBase {
        /// <summary>
        /// Raised when the hide storyboard completes, which is after the animation ends rather than
        /// at the moment Hide is called.
        /// </summary>
        public event EventHandler Hidden;

        private TextBlock textBlock;
        private Storyboard show;
        private Storyboard hide;
        private ItemsControl commands;

        public MessageControl() {
			this.Background = ElementBase.DarkBrush;
            this.Foreground = new SolidColorBrush(Colors.White);
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(MessageControl), new PropertyMetadata(null, OnTextChanged));
        public string Text {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((MessageControl)d).OnTextChanged((string)e.NewValue);
        }

        /// <summary>
        /// A null text is shown as empty, and both null and empty collapse the text block so it
        /// takes no space. Before the template is applied there is no text block yet, and
        /// OnApplyTemplate shows the text.
        /// </summary>
        private void OnTextChanged(string text) {
            if (this.textBlock == null) {
                return;
            }
            this.textBlock.Text = text ?? string.Empty;
            bool hasText = !string.IsNullOrEmpty(text);
            this.textBlock.Visibility = hasText ? Visibility.Visible : Visibility.Collapsed;
        }


        public static readonly DependencyProperty CommandsProperty = DependencyProperty.Register("Commands", typeof(IEnumerable<RelayCommand>), typeof(MessageControl), new PropertyMetadata(null, OnCommandsChanged));
        public IEnumerable<RelayCommand> Commands {
            get { return (IEnumerable<RelayCommand>)GetValue(CommandsProperty); }
            set { SetValue(CommandsProperty, value); }
        }

        private static void OnCommandsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((MessageControl)d).OnCommandsChanged((IEnumerable<RelayCommand>)e.NewValue);
        }

        /// <summary>
        /// Count() walks the sequence to test for items; an empty sequence collapses the command
        /// row just like null. Before the template is applied there is no command list yet, and
        /// OnApplyTemplate shows the commands.
        /// </summary>
        private void OnCommandsChanged(IEnumerable<RelayCommand> values) {
            if (this.commands == null) {
                return;
            }
            this.commands.ItemsSource = values;
            bool hasCommands = values != null && values.Count() > 0;
            this.commands.Visibility = hasCommands ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override void OnApplyTemplate() {
            // A non-null textBlock means the template was already applied, so a second application
            // is rejected instead of rewiring the cached parts.
            if (this.textBlock != null) {
                throw new InvalidOperationException("Template update not supported.");
            }
            
            var grid = (Grid)GetTemplateChild("grid");
            show = (Storyboard)grid.Resources["showAnimation"];
            hide = (Storyboard)grid.Resources["hideAnimation"];
            // This subscription is the only source of the Hidden event.
            this.hide.Completed += OnCompleted;

            var container = (Grid)GetTemplateChild("Container");
            // Pressing anywhere on the container dismisses the message.
            container.PointerPressed += OnClick;

            this.textBlock = (TextBlock)GetTemplateChild("TextBlock");
            this.commands = (ItemsControl)GetTemplateChild("commands");
            OnTextChanged(this.Text);
            OnCommandsChanged(this.Commands);
        }

        private void OnClick(object sender, Windows.UI.Xaml.Input.PointerRoutedEventArgs e) {
            this.Hide();
        }

        private void OnCompleted(object sender, object e) {
            if (this.Hidden != null) {
                this.Hidden(this, EventArgs.Empty);
            }
        }

        public void Show() {
            // Stops a hide in progress so it does not run alongside the show animation.
            this.hide.Stop();
            this.show.Begin();
        }

        public void Hide() {
            this.hide.Begin();
        }
    }
}
