/*
 * Marker attribute with no data, allowed once per class and not inherited.
 */
using System;

namespace RENSAVIO.Common.Util
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
  public class SingleInstanceAttribute : Attribute
  {
  }
}
