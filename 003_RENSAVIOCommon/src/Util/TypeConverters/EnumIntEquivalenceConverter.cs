/*
 * TypeConverter that reports conversion to and from int only, and performs both directions by
 * casting the boxed value to int.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RENSAVIO.Common.Util.TypeConverters
{
  /// <summary>
  /// A type converter that allows assignment from int to enum without a cast
  /// </summary>
  public class EnumIntEquivalenceConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return typeof(int).IsAssignableFrom(sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return typeof(int).IsAssignableFrom(destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      // The cast unboxes, so only a boxed int or an int-backed enum succeeds; anything else,
      // including null, throws.
      return (int) value;
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      return (int) value;
    }
  }
}
