/*
 * Stand-in for Telerik UI for WPF: a captioned frame, WPF's GroupBox.
 */
namespace Telerik.Windows.Controls
{
    public class GroupBox : System.Windows.Controls.GroupBox { }
}
