/*
 * The current patient and encounter as the E&M view model sees them, and the notice that the
 * encounter changed. EHRContext reads them from the host, DummyDataContextProvider holds fixed
 * values.
 */
using System;

namespace EAndMWPF.Context
{
    public interface IContextProvider : IDisposable
    {
        event EventHandler EncounterChanged;
        string DFN { get; }
        string EncounterIEN { get; }
        bool EncounterSelected { get; }
        bool PatientSelected { get; }
    }
}
