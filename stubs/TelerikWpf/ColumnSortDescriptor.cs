/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridView.ColumnSortDescriptor: sorts the
 * grid by one column in one direction.
 */
using System.ComponentModel;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class ColumnSortDescriptor : ISortDescriptor
    {
        public GridViewColumn Column { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }
}
