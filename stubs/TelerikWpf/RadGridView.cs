/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.RadGridView: the grid control; its
 * members are those of GridViewDataControl.
 */
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class RadGridView : GridViewDataControl
    {
    }
}
