/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Data.SortDescriptorCollection: a grid's sorts,
 * the first one primary.
 */
using System.Collections.ObjectModel;

namespace Telerik.Windows.Data
{
    public class SortDescriptorCollection : ObservableCollection<ISortDescriptor>
    {
    }
}
