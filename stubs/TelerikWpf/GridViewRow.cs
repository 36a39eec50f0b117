/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridView.GridViewRow: the container of
 * one item in the grid; its DataContext is the item.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : Control
    {
    }
}
