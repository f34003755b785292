/*
 * Supplies the localized strings for the options page and the license display. Each property looks
 * up its own name in one shared ResourceManager, using the current UI culture at the time of the
 * call. Because the culture is read on every access, a UI culture change applies from the next
 * read on.
 */
using System.Globalization;
using System.Resources;

namespace FirstFloor.XamlSpy.VisualStudio
{
    /// <summary>
    /// The options page's strings, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's namespace-qualified name; otherwise
        /// every lookup throws MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("FirstFloor.XamlSpy.VisualStudio.Resources", typeof(Resources).Assembly);

        private static string Get(string name)
        {
            // A name missing from the resources yields null instead of throwing. Entries missing
            // for the current culture fall back to the neutral resources.
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Each property repeats its key as a string literal, so renaming one without the other
        /// makes that property return null.
        /// </summary>
        internal static string ErrorDecompilerPathInvalidException => Get("ErrorDecompilerPathInvalidException");

        internal static string ErrorInvalidPortRangeException => Get("ErrorInvalidPortRangeException");

        internal static string ErrorLicenseCouldNotBeUpdated => Get("ErrorLicenseCouldNotBeUpdated");

        internal static string ErrorSettingsCouldNotBeSaved => Get("ErrorSettingsCouldNotBeSaved");

        internal static string LicenseExpirationExpirable => Get("LicenseExpirationExpirable");

        internal static string LicenseExpired => Get("LicenseExpired");

        internal static string LicenseLicenseNotFound => Get("LicenseLicenseNotFound");

        internal static string LicenseNoExpirationDate => Get("LicenseNoExpirationDate");

        internal static string LicenseScopeEvaluationEdition => Get("LicenseScopeEvaluationEdition");

        internal static string LicenseScopeNoCompanyName => Get("LicenseScopeNoCompanyName");

        internal static string LicenseScopePaddleStore => Get("LicenseScopePaddleStore");

        internal static string LicenseScopePersonalEdition => Get("LicenseScopePersonalEdition");

        internal static string LicenseScopeProfessionalEdition => Get("LicenseScopeProfessionalEdition");

        internal static string LicenseSettingsEditorFileInvalid => Get("LicenseSettingsEditorFileInvalid");

        internal static string LicenseSettingsEditorFilter => Get("LicenseSettingsEditorFilter");

        internal static string LicenseSettingsEditorTitle => Get("LicenseSettingsEditorTitle");

        internal static string LicenseSpecified => Get("LicenseSpecified");

        internal static string OptionsPageErrorInvalidSelectorName => Get("OptionsPageErrorInvalidSelectorName");

        internal static string OptionsPageErrorInvalidSelectorNameValue => Get("OptionsPageErrorInvalidSelectorNameValue");

        /// <summary>
        /// Shown unchanged in an OK/Cancel prompt. Most error entries are format strings that their
        /// callers fill in with arguments.
        /// </summary>
        internal static string RestartServicePrompt => Get("RestartServicePrompt");
    }
}
