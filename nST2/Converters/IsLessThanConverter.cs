/*
 * WPF binding converter that reports whether a bound int or double is below an integer threshold
 * passed as the converter parameter.
 */
using System;
using System.Windows.Data;

namespace nST2.Converters
{
    [ValueConversion(typeof(Double), typeof(Boolean))]
    public class IsLessThanConverter : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must be a string holding an integer: any other type or text throws.
            // For example, value 3.5 with "4" gives true.
            int rowMaxSize = int.Parse((string)parameter);

            if (value is double actualSize)
                return actualSize < rowMaxSize;

            if (value is int actualInt)
                return actualInt < rowMaxSize;

            // Any other value type, including null, gives false.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
