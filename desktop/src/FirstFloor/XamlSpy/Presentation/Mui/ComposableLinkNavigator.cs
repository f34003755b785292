/*
 * Follows a link in one of two ways: a uri that matches an exported command runs that command, and
 * any other uri is shown as the content of the link's window. Command uris are matched by their
 * original string, ignoring case. If no window can be found to hold the content, the call throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows;
using FirstFloor.ModernUI.Windows.Controls;
using FirstFloor.XamlSpy.Text;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>
    /// Follows links: a uri exported with [Command] runs that command, any other uri becomes the
    /// content of the window that holds the link.
    /// </summary>
    [Export]
    public sealed class ComposableLinkNavigator : ILinkNavigator
    {
        [ImportMany(CommandAttribute.CommandContract)]
        private IEnumerable<Lazy<ICommand, ICommandMetadata>> Commands { get; set; }

        public void Navigate(Uri uri, FrameworkElement source)
        {
            // Commands are lazy, so only the one that matches is ever created.
            var command = Commands.FirstOrDefault(c => string.Equals(c.Metadata.CommandUri, uri.OriginalString, StringComparison.OrdinalIgnoreCase));
            if (command != null) {
                // A disabled command is skipped silently, but the uri is still treated as handled,
                // so it is never loaded as content.
                if (command.Value.CanExecute(null)) {
                    command.Value.Execute(null);
                }
                return;
            }
            // The source may be the window itself; otherwise the window that contains it is used.
            // Either way it must be a ModernWindow.
            var window = source as ModernWindow ?? Window.GetWindow(source) as ModernWindow;
            if (window == null) {
                throw new ArgumentException(TextFormatter.Format("No window to show {0} in.", uri.OriginalString), nameof(source));
            }
            window.ContentSource = uri;
        }
    }
}
