/*
 * Turns a Color binding value into a new SolidColorBrush for one-way bindings; any other value,
 * including null, gives null, and converting back throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace FirstFloor.XamlSpy.UI.Converters
{
    
    public class ColorToBrushConverter : IValueConverter
    {
        
        public ColorToBrushConverter()
        {
        }
        
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed Color casts to a nullable Color, while any other type gives null instead of
            // throwing.
            Color? color = (value as Color?);
            if ((color != null))
            {
                return new SolidColorBrush(color.Value);
            }
            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
