/*
 * Wraps an age-at-visit label together with the event date, so that age values can be shown,
 * compared and sorted. When no label is given but there is a date and a patient is selected, the
 * constructor builds the label from that date and the patient's date of birth. Equality and
 * hashing depend only on the text. Ordering between unequal texts falls back to the event's
 * calendar day.
 */
using System;
using RENSAVIO.Common.Extensions;

using NorroTec.Interface.ViewModel;
using NorroTec.Util;

using RENSAVIO.Common.VueCentric;


namespace NorroTec.ViewModel
{
    public class AgeAtVisitDisplay : IComparable
    {
        /// <summary>
        /// Hash of Text, taken once in the constructor; Equals and CompareTo compare this cached
        /// value instead of the strings.
        /// </summary>
        int _hashCode;

        /// <summary>
        /// Ticks of the event date with the time removed, or 0 when there is no date, so undated
        /// values sort before dated ones.
        /// </summary>
        long _internalCompareField;

        public AgeAtVisitDisplay(string text, DateTime? eventDateTime)
        {
            Text = text ?? "";
            EventDateTime = eventDateTime;
            _internalCompareField = (eventDateTime.HasValue) ? eventDateTime.Value.Date.Ticks : 0;

            if ( string.IsNullOrWhiteSpace(Text) && eventDateTime.HasValue && Context.Patient.IsSelected())
                Text = RpmsDataTools.CalculateAgeDisplay(eventDateTime.Value, Context.Patient.DOB);

            _hashCode = Text.GetHashCode();        // just use text for hash since text will always be calculated now
        }


        public DateTime? EventDateTime { get; private set; }

        public string Text { get; private set; }



        /// <summary>
        /// Equal text hashes give 0 whatever the dates are; otherwise an earlier day gives -1, a
        /// later day gives 1, and the same day orders by text.
        /// </summary>
        public int CompareTo(object obj)
        {
            // The direct cast throws for any other type, and a null argument throws when its hash
            // is read.
            AgeAtVisitDisplay other = (AgeAtVisitDisplay)obj;
            if (_hashCode == other._hashCode)    // hashcode the same so they are the same
                return 0;
            else if (_internalCompareField != other._internalCompareField)   // hashcode different, so base comparison on hosttime
                return (_internalCompareField < other._internalCompareField) ? -1 : 1;
            else
                return string.CompareOrdinal(Text, other.Text);
        }


        public override bool Equals(object obj)
        {
            AgeAtVisitDisplay other = obj as AgeAtVisitDisplay;
            if (other == null)
                return false;
            else
                return _hashCode == other._hashCode;
        }


        public override int GetHashCode()
        {
            return Text.GetHashCode();      // just use text for hash since text will always be calculated now
        }


        public override string ToString()
        {
            return Text;
        }

    }
}
