/*
 * Stand-in for Telerik UI for WPF: an on/off switch, WPF's ToggleButton.
 */
using System.Windows.Controls.Primitives;

namespace Telerik.Windows.Controls
{
    public class RadToggleSwitchButton : ToggleButton { }
}
