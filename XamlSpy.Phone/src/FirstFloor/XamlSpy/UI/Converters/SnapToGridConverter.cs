/*
 * Snaps a double position into the middle of its unit cell, then adds an optional double offset
 * from the converter parameter; it works one-way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FirstFloor.XamlSpy.UI.Converters
{
    
    public class SnapToGridConverter : IValueConverter
    {
        
        public SnapToGridConverter()
        {
        }
        
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            Nullable<double> position = (value as Nullable<double>);
            Nullable<double> offset = (parameter as Nullable<double>);
            if ((position != null))
            {
                // The int cast truncates toward zero: 37.8 becomes 37.5, or 13.5 with parameter
                // -24, and -2.7 becomes -1.5. Values that are not doubles give null.
                double snapped = (((int)(position.Value)) + 0.5);
                if ((offset != null))
                {
                    snapped += offset.Value;
                }
                return snapped;
            }
            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
