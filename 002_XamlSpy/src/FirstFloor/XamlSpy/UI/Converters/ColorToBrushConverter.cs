/*
 * Converts a boxed Color into a new SolidColorBrush for one-way binding; any other value,
 * including null, becomes null, and converting back is unsupported.
 */
namespace FirstFloor.XamlSpy.UI.Converters
{
    using System;
    using Windows.UI;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Media;

    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // A null value fails this test, so the cast below never meets an empty nullable.
            if (value is Color?)
            {
                Color? c = (Color?)value;
                return new SolidColorBrush((Color)c);
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
