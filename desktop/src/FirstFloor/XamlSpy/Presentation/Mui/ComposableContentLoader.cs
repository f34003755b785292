/*
 * Resolves a navigation uri to a page by looking through the container's exports under the content
 * contract. The uri's original string is compared without regard to case, and the first export
 * that matches wins. An unknown uri throws instead of returning null.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FirstFloor.ModernUI.Windows;
using FirstFloor.XamlSpy.Text;

namespace FirstFloor.XamlSpy.Presentation.Mui
{
    /// <summary>Loads the page exported with [Content] for a uri from the composition container.</summary>
    [Export]
    public sealed class ComposableContentLoader : IContentLoader
    {
        /// <summary>
        /// Set by composition; LoadContentAsync needs it to be imported first.
        /// </summary>
        [Import]
        private CompositionContainer Container { get; set; }

        public Task<object> LoadContentAsync(Uri uri, CancellationToken cancellationToken)
        {
            var export = Container.GetExports<object, IContentMetadata>(ContentAttribute.ContentContract)
                .FirstOrDefault(e => string.Equals(e.Metadata.ContentUri, uri.OriginalString, StringComparison.OrdinalIgnoreCase));
            if (export == null) {
                throw new ArgumentException(TextFormatter.Format("No content is registered for {0}.", uri.OriginalString), nameof(uri));
            }
            // Creates or reuses the export's instance synchronously and returns it as an already
            // completed task.
            return Task.FromResult(export.Value);
        }
    }
}
