/*
 * Binding converter that negates a bool in both directions, so two-way bindings round-trip
 * unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENSAVIO.Common.UI.Converters
{
  public class BoolInverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      bool v;
      // Any non-bool, including null, throws InvalidOperationException instead of passing through.
      if (value is bool) v = (bool) value;
      else throw new InvalidOperationException();
      return !v;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      bool v;
      if (value is bool) v = (bool) value;
      else throw new InvalidOperationException();
      return !v;
    }
  }
}
