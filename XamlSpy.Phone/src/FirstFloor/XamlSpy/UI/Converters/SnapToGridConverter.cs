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
        
        /// <summary>
        /// Truncates toward zero then adds 0.5 to land on a pixel centre, plus an optional double
        /// offset: 12.7 with -24 gives 12.5 - 24 = -11.5; -3.7 gives -2.5.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            Nullable<double> from = (value as Nullable<double>);
            // A parameter that is not a double is ignored.
            Nullable<double> to = (parameter as Nullable<double>);
            if ((from != null))
            {
                double rt = (((int)(from.Value)) + 0.5);
                if ((to != null))
                {
                    rt += to.Value;
                }
                return rt;
            }
            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
