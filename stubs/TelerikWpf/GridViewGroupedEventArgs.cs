/*
 * Stand-in for Telerik UI for WPF: the arguments of the grid's Grouped event: what happened to the groupings.
 */
using System;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public class GridViewGroupedEventArgs : EventArgs
    {
        public GroupingEventAction Action { get; }
    }
}
