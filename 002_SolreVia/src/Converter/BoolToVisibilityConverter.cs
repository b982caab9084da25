/*
 * WPF value converter that turns a bool-like value into Visible or Collapsed, inverted when
 * IsReverse is set. Converting back is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SolreVia.Converter
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public BoolToVisibilityConverter()
        {
            this.IsReverse = false;
        }

        public bool IsReverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)

        {
            Boolean result = false;

            // The value is parsed from its ToString text, so both a true bool and the string
            // "true" count as true. Null and unparsable text such as "yes" count as false:
            // Collapsed, or Visible when IsReverse is set.
            if (value != null)

                Boolean.TryParse(value.ToString(), out result);
            if (IsReverse)
            {
                result = !result;
            }
            return result ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)

        {

            throw new NotSupportedException();

        }
    }
}
