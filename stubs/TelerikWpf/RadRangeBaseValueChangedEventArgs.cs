/*
 * Stand-in for Telerik UI for WPF: the new value of a range control's ValueChanged.
 */
using System;

namespace Telerik.Windows.Controls
{
    public delegate void RadRangeBaseValueChangedEventHandler(object sender, RadRangeBaseValueChangedEventArgs e);

    public class RadRangeBaseValueChangedEventArgs : EventArgs
    {
        internal RadRangeBaseValueChangedEventArgs(double? newValue)
        {
            NewValue = newValue;
        }

        public double? NewValue { get; }
    }
}
