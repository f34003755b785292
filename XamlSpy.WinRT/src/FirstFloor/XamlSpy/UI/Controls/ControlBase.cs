/*
 * Base for the tool's own controls. Each instance gets fixed font and alignment defaults and a
 * control template loaded by name; the template comes from a static cache, so each name is loaded
 * only once.
 */
using System.Collections.Generic;

using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace FirstFloor.XamlSpy.UI.Controls {
    /// <summary>
    /// Provides common functionality for controls.
    /// </summary>
    public abstract class ControlBase : Control {
        /// <summary>
        /// Shared by all subclasses and instances and keyed by template name; entries are never
        /// removed.
        /// </summary>
        private static Dictionary<string, ControlTemplate> templateCache = new Dictionary<string, ControlTemplate>();

        /// <summary>
        /// Create a new ControlBase instance.
        /// </summary>
        protected ControlBase(string templateName) {
            this.FontFamily = new FontFamily("Segoe UI");
            this.FontSize = 13;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = VerticalAlignment.Top;
            ControlTemplate template;
            if (!templateCache.TryGetValue(templateName, out template))
            {
                template = XamlLoader.LoadControlTemplate(templateName);
                templateCache[templateName] = template;
            }
            this.Template = template;
            // Applying the template in the base constructor builds the template's parts before any
            // subclass constructor body runs.
            ApplyTemplate();
        }

        internal static DependencyProperty GetDefaultStyleKeyProperty()
        {
            return Control.DefaultStyleKeyProperty;
        }
    }
}
