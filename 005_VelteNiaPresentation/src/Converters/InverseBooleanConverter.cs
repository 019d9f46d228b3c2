using System;
using System.Globalization;
using Xamarin.Forms;

namespace VelteNia.Presentation.Converters
{
    /// <summary>
    /// true becomes false and the other way round, both ways; anything that is not true counts as
    /// false.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }
}
