/*
 * Stand-in for Telerik UI for WPF: the arguments of a column event (ColumnReordered).
 */
using System;

namespace Telerik.Windows.Controls
{
    public class GridViewColumnEventArgs : EventArgs
    {
        public GridViewColumn Column { get; set; }
    }
}
