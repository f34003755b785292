/*
 * Turns a WinRT Binding into markup-like text. GetBindingSettings yields name/value pairs only for
 * the settings it finds set, in a fixed order: Path, Converter with its language and parameter,
 * Mode, ElementName. ConvertTo joins those pairs behind "{Binding ".
 */
using System.Collections;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using System;
using System.Globalization;
using Windows.UI.Xaml.Media;

sealed class BindingDescriber : global::ValueConverter<global::Windows.UI.Xaml.Data.Binding>
{
    public static IEnumerable<KeyValuePair<string, string>> GetBindingSettings(global::Windows.UI.Xaml.Data.Binding binding)
    {
        if (binding.Path != null && !string.IsNullOrEmpty(binding.Path.Path))
            yield return new KeyValuePair<string, string>("Path", binding.Path.Path);

        // ConverterLanguage and ConverterParameter are listed only when a converter is set, even
        // if they have values.
        if (binding.Converter != null)
        {
            // Only the converter's short type name is shown, without its namespace.
            yield return new KeyValuePair<string, string>("Converter", string.Format(CultureInfo.InvariantCulture, "{0}", binding.Converter.GetType().Name));

            if (!string.IsNullOrEmpty(binding.ConverterLanguage))
                yield return new KeyValuePair<string, string>("ConverterLanguage", binding.ConverterLanguage);

            if (binding.ConverterParameter != null)
                yield return new KeyValuePair<string, string>("ConverterParameter", binding.ConverterParameter.ToString());
        }

        // Mode is left out when it is OneWay; a TwoWay binding adds Mode=TwoWay.
        if (binding.Mode != global::Windows.UI.Xaml.Data.BindingMode.OneWay)
            yield return new KeyValuePair<string, string>("Mode", binding.Mode.ToString());

        if (!string.IsNullOrEmpty(binding.ElementName))
            yield return new KeyValuePair<string, string>("ElementName", binding.ElementName);

        yield break;
    }

    /// <summary>
    /// Describes a binding in markup form, e.g. "{Binding Path=Name, Mode=TwoWay}".
    /// </summary>
    public override string ConvertTo(global::Windows.UI.Xaml.Data.Binding binding)
    {
        var settings = System.Linq.Enumerable.Select(GetBindingSettings(binding), s => s.Key + "=" + s.Value);
        // A binding with none of these settings and a OneWay mode gives an empty join, so the
        // result is "{Binding }".
        return "{Binding " + string.Join(", ", settings) + "}";
    }
}
