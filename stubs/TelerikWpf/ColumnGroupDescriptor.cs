/*
 * Stand-in for Telerik UI for WPF: a grouping by a grid column.
 */
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls.GridView
{
    public class ColumnGroupDescriptor : GroupDescriptorBase
    {
        public GridViewColumn Column { get; set; }
    }
}
