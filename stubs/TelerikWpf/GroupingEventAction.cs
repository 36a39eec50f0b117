/*
 * Stand-in for Telerik UI for WPF: what a Grouped event did.
 */
namespace Telerik.Windows.Controls.GridView
{
    public enum GroupingEventAction
    {
        Sort
    }
}
