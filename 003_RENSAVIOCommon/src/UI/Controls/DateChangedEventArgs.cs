/*
 * Carries an optional old and new date for a date-change notification; the parameterless
 * constructor leaves both null.
 */
namespace RENSAVIO.Common.UI.Controls
{
    using System;

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs()
        {
        }

        public DateChangedEventArgs(DateTime? oldValue, DateTime? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DateTime? NewValue { get; }
        public DateTime? OldValue { get; }
    }
}
