namespace RENSAVIO.Common.Util
{
    /// <summary>
    /// What an enum's members are sorted by in a selector.
    /// </summary>
    public enum EnumSortField { Value, Description, SortOrder }
}
