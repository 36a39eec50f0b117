/*
 * The history grid's indicator cell: a mark when the row exists only in an outside registry (its
 * Registry is set), nothing otherwise.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace NorroTec.Converters
{
    public class OutsideRegistryIndicatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => string.IsNullOrWhiteSpace(value as string) ? "" : "*";

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
