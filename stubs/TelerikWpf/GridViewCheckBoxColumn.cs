/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewCheckBoxColumn: a bound
 * check box column.
 */
namespace Telerik.Windows.Controls
{
    public class GridViewCheckBoxColumn : GridViewBoundColumnBase
    {
    }
}
