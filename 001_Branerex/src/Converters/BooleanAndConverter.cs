/*
 * Combines several bound values into one flag: the result is false as soon as any value is a boxed
 * false, otherwise true, and conversion back is unsupported.
 */
using System;
using System.Windows.Data;

namespace Branerex.Converters
{
	internal class BooleanAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            foreach (object value in values)
            {
                // Only a boxed bool false stops the loop; null or non-bool values count as true,
                // so an empty array also yields true.
                if (value is false)
                    return false;
            }
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
