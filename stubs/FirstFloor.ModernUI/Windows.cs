/*
 * Stand-in for the maker's ModernUI library (see Presentation.cs): the content loading and link
 * navigation contracts that the windows and frames use.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace FirstFloor.ModernUI.Windows
{
    /// <summary>Loads the content that a frame shows for a uri.</summary>
    public interface IContentLoader
    {
        Task<object> LoadContentAsync(Uri uri, CancellationToken cancellationToken);
    }

    /// <summary>Follows a link, a content uri or a command uri, from a source element.</summary>
    public interface ILinkNavigator
    {
        void Navigate(Uri uri, FrameworkElement source);
    }

    /// <summary>The routed command that links and menu entries raise with their uri as parameter.</summary>
    public static class LinkCommands
    {
        public static RoutedUICommand NavigateLink { get; } = new RoutedUICommand("navigate link", "NavigateLink", typeof(LinkCommands));
    }
}
