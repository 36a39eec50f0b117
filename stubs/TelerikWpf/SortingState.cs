/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.SortingState: how a column is sorted.
 */
namespace Telerik.Windows.Controls
{
    public enum SortingState
    {
        None,
        Ascending,
        Descending
    }
}
