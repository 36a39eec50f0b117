/*
 * Stand-in for Telerik UI for WPF: a sort of the grid by one column.
 */
using System.ComponentModel;

namespace Telerik.Windows.Controls.GridView
{
    public class ColumnSortDescriptor
    {
        public GridViewColumn Column { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
