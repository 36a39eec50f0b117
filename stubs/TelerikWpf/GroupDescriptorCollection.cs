/*
 * Stand-in for Telerik UI for WPF: the grid's groupings, a collection that reports its changes.
 */
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public class GroupDescriptorCollection : ObservableCollection<GroupDescriptorBase>
    {
    }
}
