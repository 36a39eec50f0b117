/*
 * Stand-in for Telerik UI for WPF's Telerik.Windows.Controls.GridViewLength: a column width in pixels.
 */
namespace Telerik.Windows.Controls
{
    public struct GridViewLength
    {
        private readonly double _value;

        public GridViewLength(double value)
        {
            _value = value;
        }
    }
}
