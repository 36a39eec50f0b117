/*
 * Stand-in for Telerik UI for WPF: the base of a grouping: its sort direction.
 */
using System.ComponentModel;

namespace Telerik.Windows.Data
{
    public abstract class GroupDescriptorBase
    {
        public ListSortDirection SortDirection { get; set; }
        public object DisplayContent { get; set; }
    }
}
