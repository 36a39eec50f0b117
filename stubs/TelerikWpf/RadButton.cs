/*
 * Stand-in for Telerik UI for WPF: a push button, WPF's Button.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button { }
}
