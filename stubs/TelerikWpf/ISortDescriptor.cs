/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Data.ISortDescriptor: one sort of a grid.
 */
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    public interface ISortDescriptor
    {
        ListSortDirection SortDirection { get; }
    }
}
