/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewDataColumn: a bound text column.
 */
namespace Telerik.Windows.Controls
{
    public class GridViewDataColumn : GridViewBoundColumnBase
    {
    }
}
