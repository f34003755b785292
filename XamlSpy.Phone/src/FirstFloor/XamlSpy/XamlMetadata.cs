/*
 * Declares two string attached properties for XAML. SourceInfo is plain storage, read and written
 * through its accessors. Setting SpyServiceSettings on any element is what starts the in-app
 * agent. Its change callback parses the string into connection settings and, the first time
 * parsing succeeds, builds and starts a single XamlSpyService that is kept in a static field for
 * the rest of the process.
 */
namespace FirstFloor.XamlSpy {
    using System;
    using System.Windows;

    /// <summary>
    /// Additional XAML metadata.
    /// </summary>
    public static class XamlMetadata {
        /// <summary>
        /// Identifies the XamlMetadata.SourceInfo attached property.
        /// This field is read-only.
        /// </summary>
        public static readonly DependencyProperty SourceInfoProperty = DependencyProperty.RegisterAttached(
            "SourceInfo", typeof(String), typeof(XamlMetadata), null);

        /// <summary>
        /// Identifies the XamlMetadata.SpyServiceSettings attached property.
        /// This field is read-only.
        /// </summary>
        public static readonly DependencyProperty SpyServiceSettingsProperty = DependencyProperty.RegisterAttached(
            "SpyServiceSettings", typeof(String), typeof(XamlMetadata), new PropertyMetadata(null, SpyServiceSettingsPropertyChanged));

        /// <summary>
        /// Retrieves the value of the SourceInfo attached property for a specified DependencyObject.
        /// </summary>
        /// <param name="o">The object from which the property value is to be retrieved.</param>
        /// <returns>Property value.</returns>
        public static String GetSourceInfo(DependencyObject o) {
            return (String)o.GetValue(SourceInfoProperty);
        }

        /// <summary>
        /// Sets the value of the SourceInfo attached property to a specified DependencyObject.
        /// </summary>
        /// <param name="o">The object where the attached property is being defined.</param>
        /// <param name="value">New value.</param>
        public static void SetSourceInfo(DependencyObject o, String value) {
            o.SetValue(SourceInfoProperty, value);
        }

        /// <summary>
        /// Shared by all elements and never replaced once set, so SpyServiceSettings values applied
        /// later, on this or any other element, are ignored.
        /// </summary>
        private static XamlSpyService spyService;

        private static void SpyServiceSettingsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            // In a designer no service is started, so the property does nothing at design time.
            if(XamlReaderHelper.IsDesignMode()) {
                return;
            }
            // Constructing an Application makes it Application.Current, so the service started
            // below has an application even when the property is set before one exists.
            if(Application.Current == null) {
                new Application();
            }
            ClientRecord settings;
            // A string that fails to parse leaves the field null, so a later valid value on any
            // element can still start the service.
            if(spyService == null && ClientRecord.TryParse((String)e.NewValue, out settings)) {
                spyService = new XamlSpyService {
                    RemoteAddress = settings.GetAddress(),
                    RemotePort = settings.GetPort(),
                    Password = settings.GetPassword()
                };
                // Passes a null context, which StartService does not read.
                spyService.StartService(null);
            }
        }

        /// <summary>
        /// Retrieves the value of the SpyServiceSettings attached property for a specified DependencyObject.
        /// </summary>
        /// <param name="o">The object from which the property value is to be retrieved.</param>
        /// <returns>Property value.</returns>
        public static String GetSpyServiceSettings(DependencyObject o) {
            return (String)o.GetValue(SpyServiceSettingsProperty);
        }

        /// <summary>
        /// Sets the value of the SpyServiceSettings attached property to a specified DependencyObject.
        /// </summary>
        /// <param name="o">The object where the attached property is being defined.</param>
        /// <param name="value">New value.</param>
        public static void SetSpyServiceSettings(DependencyObject o, String value) {
            o.SetValue(SpyServiceSettingsProperty, value);
        }
    }
}
