/*
 * Captures a refused immunization from the not-done edit panel and packs it into one '^'-separated
 * request string of eight fields in fixed order, with the refusal type always "IMMUNIZATION".
 */
using System;
using System.Text;
using NorroTec.Interface.Model;
using NorroTec.ViewModel;
using RENSAVIO.Common;

namespace NorroTec.Model
{
    public class RefusalSerializationModel : IRpcSerializationModel
    {
        private const char U = '^';

        public string VFileIEN { get; set; }
        public string RefusalType { get => "IMMUNIZATION"; }
        public string RefusalIEN { get; set; }
        public string PatientIEN { get; set; }
        public DateTime? EventDate { get; set; }
        public string Comments { get; set; }
        public int ProviderIEN { get; set; }
        public int ReasonIEN { get; set; }

        public RefusalSerializationModel()
        {

        }

        /// <summary>
        /// DocumentedBy and SelectedReason are dereferenced, so both must be chosen before this
        /// runs.
        /// </summary>
        public RefusalSerializationModel(VaccineEditPanelNotDoneViewModel vm)
        {
            this.VFileIEN = vm.VFileIEN;
            this.RefusalIEN = vm.VaccineIen;
            this.PatientIEN = vm.PatientIEN;
            this.EventDate = vm.EventDate;
            this.Comments = vm.Comments;
            this.ProviderIEN = vm.DocumentedBy.IEN;
            this.ReasonIEN = vm.SelectedReason.IEN;
        }
 
        /// <summary>
        /// Example with VFileIEN 5, RefusalIEN 20, PatientIEN 100, comment "note", provider 7 and
        /// reason 3: "5^IMMUNIZATION^20^100^date^note^7^3". Null strings append nothing and leave
        /// an empty field.
        /// </summary>
        public string ToRpcString()
        {
            var output = new StringBuilder(100);

            output.Append(VFileIEN); output.Append(U);
            output.Append(RefusalType); output.Append(U);
            output.Append(RefusalIEN); output.Append(U);
            output.Append(PatientIEN); output.Append(U);
            output.Append(_fmDate(EventDate)); output.Append(U);
            output.Append(_clean(Comments)); output.Append(U);
            output.Append(ProviderIEN); output.Append(U);
            output.Append(ReasonIEN);
            return output.ToString();
        }

        /// <summary>
        /// Removing '^' keeps free text from splitting into extra fields.
        /// </summary>
        private string _clean(string input)
        {
            return input?.Replace("^", "");
        }

        /// <summary>
        /// The event date is required, and a missing one throws rather than sending an empty field.
        /// </summary>
        private string _fmDate(DateTime? dt) {
            if (!dt.HasValue)
                throw new ArgumentNullException("Date was null");

            return DateFunctions.DateToFMDate(dt.Value).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
