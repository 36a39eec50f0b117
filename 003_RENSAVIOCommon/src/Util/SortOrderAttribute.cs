/*
 * Attribute that stores an unsigned Index fixed by its constructor.
 */
using System;

namespace RENSAVIO.Common.Util
{
  public class SortOrderAttribute : Attribute
  {
    public SortOrderAttribute(uint index)
    {
      Index = index;
    }

    public uint Index { get; }
  }
}
