using Windows.UI.Xaml;

/// <summary>
/// A dependency object without members of its own, which the selection overlay creates and
/// keeps.
/// </summary>
internal sealed class BindingAttacher : DependencyObject
{
	public BindingAttacher()
	{
	}
}
