/*
 * Stand-in for Telerik UI for WPF: the old and new value of a range control's ValueChanged.
 */
using System;

namespace Telerik.Windows.Controls
{
    public delegate void RadRangeBaseValueChangedEventHandler(object sender, RadRangeBaseValueChangedEventArgs e);

    public class RadRangeBaseValueChangedEventArgs : EventArgs
    {
        public RadRangeBaseValueChangedEventArgs(double? oldValue, double? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double? OldValue { get; }
        public double? NewValue { get; }
    }
}
