/*
 * Stand-in for Telerik UI for WPF: a list box, WPF's ListBox.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadListBox : ListBox { }
}
