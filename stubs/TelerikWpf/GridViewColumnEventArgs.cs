/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewColumnEventArgs: the data of
 * the grid's ColumnReordered event.
 */
using System;

namespace Telerik.Windows.Controls
{
    public class GridViewColumnEventArgs : EventArgs
    {
    }
}
