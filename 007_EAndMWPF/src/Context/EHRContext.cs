/*
 * Reads the current patient and encounter from the host's global context on every property access,
 * and relays the host's encounter-change notice as EncounterChanged. The constructor subscribes to
 * a static event, so Dispose must run to release this instance.
 */
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using System;

namespace EAndMWPF.Context
{
	public class EHRContext : IContextProvider
	{
		public EHRContext()
		{
			RENSAVIO.Common.VueCentric.Events.EventManager.OnEncounterChanged += _eventManager_OnEncounterChanged;
		}

		public event EventHandler EncounterChanged;

		public string DFN => RENSAVIO.Common.VueCentric.Context.Patient.Handle.ToString();
		/// <summary>
		/// With no encounter selected, the IEN is an empty string rather than a handle.
		/// </summary>
		public string EncounterIEN => RENSAVIO.Common.VueCentric.Context.Encounter.IsSelected() ? RENSAVIO.Common.VueCentric.Context.Encounter.Handle.ToString() : "";
		public bool EncounterSelected => RENSAVIO.Common.VueCentric.Context.Encounter.IsSelected();
		public bool PatientSelected => RENSAVIO.Common.VueCentric.Context.Patient.IsSelected();

		public void Dispose()
		{
			RENSAVIO.Common.VueCentric.Events.EventManager.OnEncounterChanged -= _eventManager_OnEncounterChanged;
		}
		void _eventManager_OnEncounterChanged()
		{
			try
			{
				// Subscriber exceptions are reported here rather than passed back into the host's
				// event dispatch.
				EncounterChanged?.Invoke(this, EventArgs.Empty);
			}
			catch(Exception ex)
			{
				MessageService.ErrorMessage("Error in E&M while handling encounter context change", ex);
			}
		}
	}
}
