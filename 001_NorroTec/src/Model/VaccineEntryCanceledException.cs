/*
 * Thrown when the user ends a vaccine entry before its dialog opens.
 */
using System;

namespace NorroTec.Model
{
    public class VaccineEntryCanceledException : Exception
    {
        public VaccineEntryCanceledException(string message) : base(message)
        {
        }
    }
}
