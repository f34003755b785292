namespace FirstFloor.XamlSpy.Xaml
{
    /// <summary>The search of the apps' XAML resources.</summary>
    public static class XamlResourceService
    {
        /// <summary>
        /// Whether resources can be searched: the in-app clients' UI services answer searches of
        /// the visual tree only, so the search offers no resources option.
        /// </summary>
        public static bool IsEnabled
        {
            get { return false; }
        }
    }
}
