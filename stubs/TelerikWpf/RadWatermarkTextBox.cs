/*
 * Stand-in for Telerik UI for WPF: a text box with a watermark, on WPF's TextBox; the watermark
 * shows as its tooltip.
 */
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadWatermarkTextBox : TextBox
    {
        public object WatermarkContent
        {
            set => ToolTip = value;
        }
    }
}
