/*
 * Turns a Binding into name and value pairs describing its path, converter, mode and element name.
 * PropertyValueCollector uses it to describe a local binding.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FirstFloor.XamlSpy;

internal sealed class BindingDescriber : ReflectionAccessor<Binding> {
    /// <summary>
    /// The binding as markup, e.g. "{Binding Path=Name, Mode=TwoWay}".
    /// </summary>
    public override string FormatValue(Binding binding) {
        var parts = new List<string>();
        foreach(KeyValuePair<string, string> parameter in GetParameters(binding)) {
            parts.Add(parameter.Key + "=" + parameter.Value);
        }
        return parts.Count == 0 ? "{Binding}" : "{Binding " + String.Join(", ", parts) + "}";
    }

    public override IEnumerable<KeyValuePair<string, string>> GetParameters(Binding binding) {
        if(binding.Path != null && String.IsNullOrEmpty(binding.Path.Path) == false) {
            yield return new KeyValuePair<string, string>("Path", binding.Path.Path);
        }
        if(binding.Converter != null) {
            yield return new KeyValuePair<string, string>("Converter", String.Format(
                CultureInfo.InvariantCulture, "new {0}()", binding.Converter.GetType().Name));
            // Culture and parameter are listed only when a converter is set, so without a
            // converter they are left out even if present.
            if(binding.ConverterCulture != null) {
                yield return new KeyValuePair<string, string>("ConverterCulture", binding.ConverterCulture.Name);
            }
            if(binding.ConverterParameter != null) {
                yield return new KeyValuePair<string, string>("ConverterParameter", binding.ConverterParameter.ToString());
            }
        }
        // OneWay is Silverlight's default binding mode, so only other modes are listed.
        if(binding.Mode != BindingMode.OneWay) {
            yield return new KeyValuePair<string, string>("Mode", binding.Mode.ToString());
        }
        if(String.IsNullOrEmpty(binding.ElementName) == false) {
            yield return new KeyValuePair<string, string>("ElementName", binding.ElementName);
        }
    }
}
