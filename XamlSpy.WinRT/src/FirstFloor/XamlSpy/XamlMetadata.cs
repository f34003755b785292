namespace FirstFloor.XamlSpy
{
    using Windows.UI.Xaml;

    /// <summary>
    /// Entry point for the runtime debugging services. Add a XAML namespace mapping
    ///
    ///  xmlns:xsrt="using:FirstFloor.XamlSpy"
    ///
    /// and set the spy service settings on an element:
    ///
    ///  xsrt:XamlMetadata.SpyServiceSettings="..."
    /// </summary>
    public static class XamlMetadata
    {
        static XamlSpyService spyService;

        public static readonly DependencyProperty SourceInfoProperty =
            DependencyProperty.RegisterAttached(StringDecoder.Decode(-1650826851), typeof(string), typeof(XamlMetadata), null);

        /// <summary>
        /// When the property is set, a spy service is started that connects
        /// to the host given by the settings.
        /// </summary>
        public static readonly DependencyProperty SpyServiceSettingsProperty =
            DependencyProperty.RegisterAttached(StringDecoder.Decode(-1650826868), typeof(string), typeof(XamlMetadata), new PropertyMetadata(null, new PropertyChangedCallback(SpyServiceSettingsProperty_PropertyChanged)));

        public static string GetSourceInfo(DependencyObject o)
        {
            return (string)o.GetValue(SourceInfoProperty);
        }

        public static void SetSourceInfo(DependencyObject o, string value)
        {
            o.SetValue(SourceInfoProperty, value);
        }

        /// <summary>
        /// Runs for every element that sets the setting, but only the first valid settings string
        /// starts a service. Later values, including changed ones, are ignored while spyService is
        /// non-null.
        /// </summary>
        static void SpyServiceSettingsProperty_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (Windows.ApplicationModel.DesignMode.DesignModeEnabled)
            {
                return;
            }

            // The service hooks Application events, so an Application instance has to exist before
            // it is constructed.
            if (Application.Current == null)
            {
                new Application();
            }

            ClientRecord info;
            // If parsing fails, nothing starts and spyService stays null, so a later valid value
            // can still start it.
            if ((spyService == null) && ClientRecord.TryParse((string)e.NewValue, out info))
            {
                spyService = new XamlSpyService(Application.Current)
                {
                    RemoteAddress = info.GetAddress(),
                    RemotePort = info.GetPort(),
                    Password = info.GetPassword()
                };
                spyService.StartService();
            }
        }

        /// <summary>
        /// Gets the spy service settings of the given object.
        /// </summary>
        public static string GetSpyServiceSettings(DependencyObject o)
        {
            return (string)o.GetValue(SpyServiceSettingsProperty);
        }

        /// <summary>
        /// Sets the spy service settings of the given object.
        /// </summary>
        public static void SetSpyServiceSettings(DependencyObject o, string value)
        {
            o.SetValue(SpyServiceSettingsProperty, value);
        }
    }
}
