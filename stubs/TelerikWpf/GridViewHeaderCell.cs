/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridView.GridViewHeaderCell: a column's
 * header cell and the grid it belongs to.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewHeaderCell : ContentControl
    {
        public GridViewDataControl ParentDataControl { get; set; }
    }
}
