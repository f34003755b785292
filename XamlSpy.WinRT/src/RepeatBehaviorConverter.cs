using System.Globalization;
using Windows.UI.Xaml.Media.Animation;

/// <summary>
/// Converts a <see cref="string"/> representation to a <see cref="RepeatBehavior"/> value.
/// </summary>
sealed class RepeatBehaviorConverter : ValueConverter<RepeatBehavior>
{
	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override Windows.UI.Xaml.Media.Animation.RepeatBehavior ConvertFrom(string value)
	{
		// Parses the value through a Storyboard instance
		var storyboard = (Storyboard)XamlLoader.LoadXaml("<Storyboard xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' RepeatBehavior='{0}'/>", new object[] { value });
		// The text is placed unescaped inside an attribute, so a quote in the value breaks the
		// markup load.
		return storyboard.RepeatBehavior;
	}

	/// <summary>
	/// Converts the specified value.
	/// </summary>
	public override string ConvertTo(Windows.UI.Xaml.Media.Animation.RepeatBehavior value)
	{
		// The invariant culture keeps the text in a form the markup parser accepts.
		return value.ToString(CultureInfo.InvariantCulture);
	}
}
