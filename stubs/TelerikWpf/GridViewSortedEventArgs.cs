/*
 * Stand-in for Telerik UI for WPF: the arguments of the grid's Sorted event.
 */
using System;

namespace Telerik.Windows.Controls
{
    public class GridViewSortedEventArgs : EventArgs
    {
        public GridViewColumn Column { get; set; }
    }
}
