/*
 * Assembly-level attribute, allowed once per assembly, that stores the component name passed to
 * its constructor.
 */
using System;

namespace RENSAVIO.Common.Util
{
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public class EhrComponentAttribute : Attribute
  {
    public EhrComponentAttribute(string componentName)
    {
      ComponentName = componentName;
    }

    public string ComponentName { get; }
  }
}
