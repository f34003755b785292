/*
 * The options page's rule for the build configuration list, kept free of Visual Studio and WPF
 * types so that it can be compiled and tested on its own.
 */
namespace FirstFloor.XamlSpy.VisualStudio.Shell.Options
{
	using System;
	using System.Globalization;
	using System.Linq;

	public partial class GeneralOptionsPage
	{
		/// <summary>
		/// Blank input falls back to the debug configuration. Otherwise entries are split on ';',
		/// empty entries are dropped and each is trimmed, e.g. " Debug ;;Release" becomes
		/// "Debug;Release".
		/// </summary>
		internal static string ValidateBuildConfiguration(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
			{
				return Constants.Debug;
			}

			return string.Join(Constants.Semicolon, value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => GeneralOptionsPage.SanitizeBuildConfigurationString(x)));
		}

		private static string SanitizeBuildConfigurationString(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Resources.OptionsPageErrorInvalidSelectorName);
			}

			// These characters are rejected, and the whole assignment fails if any one entry
			// contains them.
			if (value.IndexOfAny(new char[] { '<', '>', '&', '"', '*' }) != -1)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resources.OptionsPageErrorInvalidSelectorNameValue, value));
			}

			return value.Trim();
		}
	}
}
