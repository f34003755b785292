/*
 * Turns a bound Color into a new SolidColorBrush. Any other value, null included, yields null, and
 * converting back throws NotSupportedException.
 */
using System;
using Windows.UI;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;

namespace FirstFloor.XamlSpy.UI.Converters {
	public class ColorToBrushConverter : IValueConverter {
		/// <summary>
		///   Converts a value. 
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, string language) {
			var valueAsColor = value as Nullable<Color>;

			if (valueAsColor.HasValue) {
				return new SolidColorBrush(valueAsColor.Value);
			}

			return null;
		}

		/// <summary>
		///   Converts a value. 
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, string language) {
			throw new NotSupportedException();
		}
	}
}
