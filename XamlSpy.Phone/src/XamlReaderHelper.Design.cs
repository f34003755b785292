/*
 * Tells whether the code runs inside a XAML designer.
 */
using System.ComponentModel;
using System.Windows;

internal static partial class XamlReaderHelper
{
	public static bool IsDesignMode()
	{
		return DesignerProperties.GetIsInDesignMode(new DependencyObject());
	}
}
