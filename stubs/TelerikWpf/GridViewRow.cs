/*
 * Stand-in for Telerik UI for WPF: a grid row (the target of row styles).
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : Control
    {
    }
}
