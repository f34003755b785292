using Windows.UI.Xaml;

/// <summary>
/// The 003 rendition of 002's DynamicPropertyHost, as the selection overlay uses it: constructed
/// only.
/// </summary>
internal sealed class BindingAttacher : DependencyObject
{
	public BindingAttacher()
	{
	}
}
