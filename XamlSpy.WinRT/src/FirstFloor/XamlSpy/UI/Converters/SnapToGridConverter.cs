/*
 * Snaps a double position to a whole number plus 0.5 with an optional offset; non-double values
 * give null.
 */
namespace FirstFloor.XamlSpy.UI.Converters
{
    using System;
    using Windows.UI.Xaml.Data;

    public class SnapToGridConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            double? position = value as double?;
            double? offset = parameter as double?;

            if (position != null)
            {
                // The int cast truncates toward zero: 12.7 gives 12.5, -3.2 gives -2.5. Only a
                // boxed double parameter adds an offset; a string one is ignored.
                double result = ((int)position + 0.5);

                if (offset != null)
                {
                    result += (double)offset;
                }

                return result;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotSupportedException();
        }
    }
}
