/*
 * Plain referral record for a tab view, mostly auto-properties with no change notification. The
 * Email and FaxNumber setters keep HasEmail and HasFaxNumber in step with their values.
 */
using System;

namespace CDACommon.ViewModel
{
    public class ReferralTabViewModel
    {
        public int DocumentId { get; set; }
        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                // Null or empty gives false: Email = "" sets HasEmail false, while Email = "x"
                // sets it true. HasEmail can also be set on its own until Email is set again.
                HasEmail = !string.IsNullOrEmpty(_email);
            }
        }
        private string _faxNumber;
        public string FaxNumber
        {
            get => _faxNumber;
            set
            {
                _faxNumber = value;
                // Reads the property just assigned, so it tests the same value as _faxNumber.
                HasFaxNumber = !string.IsNullOrEmpty(FaxNumber);
            }
        }
        public bool HasEmail { get; set; }
        public bool HasFaxNumber { get; set; }
        public string ReferenceDetail { get; set; }
        public string ReferenceNumber { get; set; }
        public string ReferralIen { get; set; }
        public bool Select { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public string Vendor { get; set; }
        public string VisitDate { get; set; }
        public string VisitDescriptor { get; set; }
        public int VisitId { get; set; }
        public string VisitLocation { get; set; }
        public string VisitStatus { get; set; }
        public string VisitString { get; set; }
        public string VisitTime { get; set; }
    }
}
