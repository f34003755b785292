using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;

/// <summary>
/// Creates objects from XAML markup, and loads the control templates embedded in this assembly
/// (Themes/{name}.xaml).
/// </summary>
static class XamlLoader
{
	const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

	/// <summary>
	/// Formats the markup with the invariant culture, then loads it.
	/// </summary>
	public static object LoadXaml(string format, object[] args)
	{
		return LoadXaml(string.Format(CultureInfo.InvariantCulture, format, args));
	}

	/// <summary>
	/// Loads markup whose root element may leave out the default XAML namespace.
	/// </summary>
	public static object LoadXaml(string xaml)
	{
		return XamlReader.Load(AddDefaultNamespace(xaml));
	}

	public static ControlTemplate LoadControlTemplate(string name)
	{
		var resourceName = string.Format(CultureInfo.InvariantCulture, "FirstFloor.XamlSpy.Themes.{0}.xaml", name);
		using (var stream = typeof(XamlLoader).GetTypeInfo().Assembly.GetManifestResourceStream(resourceName))
		{
			if (stream == null)
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "No control template '{0}'.", name));
			using (var reader = new StreamReader(stream))
				return (ControlTemplate)LoadXaml(reader.ReadToEnd());
		}
	}

	/// <summary>
	/// Declares the default XAML namespace on the root element when it declares none.
	/// </summary>
	internal static string AddDefaultNamespace(string xaml)
	{
		var start = xaml.IndexOf('<');
		while (start >= 0 && start + 1 < xaml.Length && (xaml[start + 1] == '?' || xaml[start + 1] == '!'))
			start = xaml.IndexOf('<', start + 1);
		if (start < 0)
			return xaml;
		var end = xaml.IndexOf('>', start);
		var tag = end < 0 ? xaml.Substring(start) : xaml.Substring(start, end - start);
		if (tag.Contains("xmlns="))
			return xaml;
		var nameEnd = start + 1;
		while (nameEnd < xaml.Length && !char.IsWhiteSpace(xaml[nameEnd]) && xaml[nameEnd] != '/' && xaml[nameEnd] != '>')
			nameEnd++;
		return xaml.Insert(nameEnd, " xmlns=\"" + PresentationNamespace + "\"");
	}
}
