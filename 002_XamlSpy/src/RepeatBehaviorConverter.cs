/*
 * Parses by loading a one-element Storyboard from XAML with the text as its RepeatBehavior
 * attribute and reading the property back, so the XAML parser decides what text is valid.
 * Formatting uses invariant ToString.
 */
using System.Globalization;
using Windows.UI.Xaml.Media.Animation;

internal sealed class RepeatBehaviorConverter : ConverterBase<RepeatBehavior>
{
	public RepeatBehaviorConverter()
	{
	}

	public override RepeatBehavior ParseRepeatBehavior(string text)
	{
		Timeline timeline = (Storyboard)XamlResourceLoader.Load("<Storyboard xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\" RepeatBehavior=\"{0}\" />", new object[]
		{
			text
		});
		return timeline.RepeatBehavior;
	}

	public override string FormatRepeatBehavior(RepeatBehavior repeatBehavior)
	{
		return repeatBehavior.ToString(CultureInfo.InvariantCulture);
	}
}
