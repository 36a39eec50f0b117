/*
 * Context provider with settable fixed values, defaulting to a selected patient and encounter.
 * EncounterChanged fires only when TriggerEncounterChange is called.
 */
using System;

namespace EAndMWPF.Context
{
	public class DummyDataContextProvider : IContextProvider
	{
#pragma warning disable 67
		public event EventHandler EncounterChanged;
#pragma warning restore 67
		public void Dispose()
		{

		}
		public void TriggerEncounterChange()
		{
			EncounterChanged?.Invoke(this, EventArgs.Empty);
		}

		public string DFN { get; set; } = "123";
		public string EncounterIEN { get; set; } = "456";
		public bool EncounterSelected { get; set; } = true;
		public bool PatientSelected { get; set; } = true;
	}
}
