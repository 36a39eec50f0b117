/*
 * Attribute that stores a Description string fixed at construction and exposes it read-only.
 */
using System;

namespace RENSAVIO.Common.Util
{
  public class TypeDescriptionAttribute : Attribute
  {
    public TypeDescriptionAttribute(string description)
    {
      Description = description;
    }

    public string Description { get; }
  }
}
