/*
 * Base for the client's own controls: font and alignment defaults and a control template loaded
 * by name from the embedded resource FirstFloor.XamlSpy.Resources.{name}.xaml, each name once.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace FirstFloor.XamlSpy.UI.Controls {
    public abstract class ControlBase : Control {
        private static readonly Dictionary<string, ControlTemplate> templateCache = new Dictionary<string, ControlTemplate>();

        protected ControlBase(string templateName) {
            this.FontFamily = new FontFamily("Segoe WP");
            this.FontSize = 13;
            this.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            this.VerticalContentAlignment = VerticalAlignment.Top;
            ControlTemplate template;
            if (!templateCache.TryGetValue(templateName, out template)) {
                using (var stream = typeof(ControlBase).Assembly.GetManifestResourceStream("FirstFloor.XamlSpy.Resources." + templateName + ".xaml")) {
                    template = (ControlTemplate)XamlReader.Load(stream);
                }
                templateCache[templateName] = template;
            }
            this.Template = template;
            // The template's parts exist before the subclass constructor body runs.
            ApplyTemplate();
        }
    }

    /// <summary>
    /// One drag step: the offset from where the drag started.
    /// </summary>
    public class DraggingEventArgs : System.EventArgs {
        public DraggingEventArgs(Point delta) {
            this.Delta = delta;
        }

        public Point Delta { get; private set; }
    }
}
