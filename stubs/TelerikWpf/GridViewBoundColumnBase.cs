/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewBoundColumnBase: a column
 * showing the value its DataMemberBinding reads from each row's item.
 */
using System.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewBoundColumnBase : GridViewColumn
    {
        public Binding DataMemberBinding { get; set; }
    }
}
