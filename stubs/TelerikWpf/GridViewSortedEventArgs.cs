/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewSortedEventArgs: the data of
 * the grid's Sorted event.
 */
using System;

namespace Telerik.Windows.Controls
{
    public class GridViewSortedEventArgs : EventArgs
    {
    }
}
