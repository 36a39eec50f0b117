/*
 * Stand-in for Telerik UI for WPF: a grouping by a member name.
 */
namespace Telerik.Windows.Data
{
    public class GroupDescriptor : GroupDescriptorBase
    {
        public string Member { get; set; }
    }
}
