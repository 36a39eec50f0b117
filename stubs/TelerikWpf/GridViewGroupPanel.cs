/*
 * Stand-in for Telerik UI for WPF: the panel above the grid that shows its groupings.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewGroupPanel : Control
    {
    }
}
