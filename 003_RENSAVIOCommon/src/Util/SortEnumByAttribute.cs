/*
 * Attribute that stores an EnumSortField value given at construction and exposes it through
 * SortBy.
 */
using System;

namespace RENSAVIO.Common.Util
{
  public class SortEnumByAttribute : Attribute
  {
    public SortEnumByAttribute(EnumSortField sortBy)
    {
      SortBy = sortBy;
    }

    public EnumSortField SortBy { get; }
  }
}
