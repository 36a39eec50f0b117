/*
 * Turns a given or historical vaccination from its edit panel into one '^'-separated request
 * string of twenty fields in fixed order. Each constructor copies what its panel offers; fields
 * the historical panel lacks stay null, false or empty and go out as empty fields or 0. Both
 * constructors attach the panel and the partly filled model to any exception before rethrowing it.
 */
using System;
using System.Text;
using NorroTec.Interface.Model;
using NorroTec.ViewModel;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model
{
    public class VaccinationSerializationModel : IRpcSerializationModel
    {
        private const char U = '^';

        public VaccinationSerializationModel(VaccineEditPanelCurrentViewModel vm)
		{
            try {
                this.VisitIEN = vm.VisitIEN;
                this.IsHistorical = false;
                this.PatientIEN = vm.PatientIEN;
                this.ImmIEN = vm.VaccineIen;
                // A blank VFileIEN becomes null, which ToRpcString writes as an empty field.
                this.VFileIEN = string.IsNullOrWhiteSpace(vm.VFileIEN) ? null : vm.VFileIEN;
                // AdministeredBy is dereferenced, so a null one throws and goes through the catch
                // below.
                this.ProviderIEN = vm.AdministeredBy.IEN.ToString();
                this.LocationIEN = vm.LocationIEN;

                this.OtherLocationName = vm.OtherLocationName;

                this.ImmDate = vm.GivenDateTime;
                this.LotIEN = vm.Lot?.IEN;
                this.VISDate = vm.VacInfoSheet;
                this.InjectionSiteText = vm.InjectionSite;
                this.VolumeMl = vm.Volume;
                this.WasCounseled = vm.Counseled;
                this.VfcEligibility = vm.VacEligibility?.Name;
                this.AdminNotes = vm.AdminNotes;
                this.VISPresented = vm.VisPresented;
                this.OrderingProviderIEN = vm.OrderingProvider?.IEN.ToString();

                // A reaction or dose override that is null or has IEN 0 counts as none, so its
                // field stays empty.
                this.Reaction = (vm.SelectedReaction?.IEN ?? 0) == 0 ? null : vm.SelectedReaction;
                this.DoseOverride = (vm.SelectedDoseOverride?.IEN ?? 0) == 0 ? null : vm.SelectedDoseOverride;

            }
            catch (Exception ex) {
                // Attaching both objects keeps the input and the fields copied so far with the
                // error, and the bare throw keeps the original stack trace.
                ex.AddObject(vm);
                ex.AddObject(this);
                throw;
            }
		}

		public VaccinationSerializationModel(VaccineEditPanelHistoricalViewModel vm)
        {
            try {
                this.VisitIEN = vm.VisitIEN;
                this.IsHistorical = true;
                this.PatientIEN = vm.PatientIEN;
                this.ImmIEN = vm.VaccineIen;
                this.VFileIEN = vm.VFileIEN;
                this.ProviderIEN = vm.DocumentedBy.IEN.ToString();

                // For a Garralin location the selected location's IEN and name are sent; otherwise
                // the IEN field is empty and the typed outside name goes in OtherLocationName.
                this.LocationIEN = vm.IsGarralinLocation ? vm.SelectedLocation?.IEN.ToString() : "";

                this.OtherLocationName = vm.IsGarralinLocation ? vm.SelectedLocationName : vm.OutsideLocationName;

                this.ImmDate = vm.EventDate;
                this.AdminNotes = vm.AdminNotes;
            }
            catch (Exception ex) {
                ex.AddObject(vm);
                ex.AddObject(this);
                throw;
            }
		}

        public string AdminNotes { get; set; }
        public DoseOverride DoseOverride { get; set; }

        /// <summary>
        /// In the historical dialog, this is the event date.
        /// </summary>
        public DateTime? ImmDate { get; set; }

        public string ImmIEN { get; set; }
        public string InjectionSiteText { get; set; }
        public bool IsHistorical { get; set; }
        public string LocationIEN { get; set; }

        public string LotIEN { get; set; }
        public string OrderingProviderIEN { get; set; }
        public string OtherLocationName { get; set; }
        public string PatientIEN { get; set; }
        public string ProviderIEN { get; set; }
        public Reaction Reaction { get; set; }
        public string VfcEligibility { get; set; }
        public string VFileIEN { get; set; }
        public DateTime? VISDate { get; set; }
        public string VisitIEN { get; set; }

        public DateTime? VISPresented { get; set; }
        public double? VolumeMl { get; set; }
        public bool WasCounseled { get; set; }

		/// <summary>
		/// Field order: VisitIEN, historical flag 1/0, PatientIEN, ImmIEN, VFileIEN, ProviderIEN,
		/// LocationIEN, other location name, ImmDate, LotIEN, reaction, VIS date, dose override,
		/// injection site, volume, counseled 1/0, eligibility, notes, VIS presented, ordering
		/// provider. Null values append nothing, so every field keeps its place.
		/// </summary>
		public string ToRpcString()
		{
			var output = new StringBuilder(200);

			output.Append(VisitIEN);
			output.Append(U);
			output.Append(this.IsHistorical ? 1 : 0);
			output.Append(U);
			output.Append(PatientIEN);
			output.Append(U);
			output.Append(ImmIEN);
			output.Append(U);
			output.Append(VFileIEN);
			output.Append(U);
			output.Append(ProviderIEN);
			output.Append(U);
			output.Append(LocationIEN);
			output.Append(U);
			output.Append(_clean(OtherLocationName));
			output.Append(U);
			output.Append(_format(ImmDate));
			output.Append(U);
			output.Append(LotIEN);
			output.Append(U);
			output.Append(Reaction?.IEN.ToString() ?? "");
			output.Append(U);
			output.Append(_formatDateOnly(VISDate));
			output.Append(U);
			output.Append(this.DoseOverride?.IEN);
			output.Append(U);
			output.Append(InjectionSiteText);
			output.Append(U);
			// Up to two decimals with no trailing zeros, e.g. 0.5 gives "0.5" and 1.0 gives "1".
			output.Append(this.VolumeMl?.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) ?? "");
			output.Append(U);
			output.Append(this.WasCounseled ? 1 : 0);
			output.Append(U);
			output.Append(_clean(VfcEligibility));
			output.Append(U);
			output.Append(_clean(this.AdminNotes));
			output.Append(U);
            output.Append(_formatDateOnly(this.VISPresented));
			output.Append(U);
			output.Append(this.OrderingProviderIEN);

			return output.ToString();
		}

		/// <summary>
		/// Dropping '^' keeps free text from adding fields.
		/// </summary>
		private string _clean(string input) {
			return input?.Replace("^", "");
		}

		private string _format(DateTime? dt) {
			return !dt.HasValue ? "" : DateFunctions.DateToFMDate(dt.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		/// <summary>
		/// Only the date part is sent, so VIS dates go out without a time while ImmDate keeps its
		/// time.
		/// </summary>
		private string _formatDateOnly(DateTime? dt) {
			return !dt.HasValue ? "" : DateFunctions.DateToFMDate(dt.Value.Date).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
