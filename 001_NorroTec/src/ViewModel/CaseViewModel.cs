/*
 * Holds one patient's immunization case record for an edit dialog. It is built from text lines
 * supplied by the caller, edited through bound properties that revalidate on every change, and
 * written back as a caret-delimited string when saved. The case manager is chosen through a
 * provider search dialog. The inactivation fields apply only while the register is inactive. Save
 * is enabled only while IsValid holds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Input;

using NorroTec.Base;
using NorroTec.Interface.Model;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.View;

using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;


namespace NorroTec.ViewModel
{
    public class CaseViewModel : BaseDialogViewModel, IRpcSerializationModel
    {
        #region Fields

        private Provider  _caseManager;
        private string    _caseManagerName;
        private string    _forecastInfluPneumo;
        private DateTime? _inactivateDate;
        private string    _inactiveReason;
        /// <summary>
        /// Until this is true, _validateData returns at once, so setters called while the line
        /// constructor fills the record do not validate a half-built record.
        /// </summary>
        private bool      _initialized;
        private bool      _isRegisterActive;
        private bool      _isValid;
        private string    _motherHBsAGStatus;
        private string    _moveToElsewhere;
        private string    _otherInfo;
        private string    _parentGuardian;
        private string    _validationMessage;

        #endregion

        #region Properties

        /// <summary>
        /// The position of each entry is the code that ToRpcString sends, so the order matters:
        /// "Influenza" is sent as 1 and "Disregard Risk Factors" as 4.
        /// </summary>
        public string[] ForecastInfluPneumoOptions { get; } = new[] {
            "Normal",
            "Influenza",
            "Pneumococcal",
            "Both, Influ & Pneumo",
            "Disregard Risk Factors"
        };


        /// <summary>
        /// Only the first letter is sent, lowercased (for example "Deceased" gives "d"), so the
        /// first letters must stay distinct.
        /// </summary>
        public string[] InactiveReasonOptions { get; } = new[] {
            "Moved Elsewhere",
            "Treatment Elsewhere",
            "Deceased",
            "Previously Inactivated",
            "Never Activated",
            "Ineligible, non-Ben"
        };


        /// <summary>
        /// Sent as the first letter uppercased: P, N or U.
        /// </summary>
        public string[] MotherHBsAGOptions { get; } = new[] {
            "Positive",
            "Negative",
            "Unknown"
        };


        #endregion

        #region Construction
        public CaseViewModel()
        {
            _initialized = true;   // don't fire change events during construction
        }


        /// <summary>
        /// Uses elements 0 (inactivation date), 3 (guardian), 4 and 5 (case manager name and
        /// number), 6 (mother status), 8 (moved-to place), 10 (other info), 12 (forecast) and 14
        /// (inactive reason). Fields are mostly written directly, which bypasses notification.
        /// </summary>
        public CaseViewModel(List<string> lines)
        {
            if (lines.Count < 15)
                throw new ArgumentException("Incorrect number of lines to build a CaseRecord.");

            _parentGuardian = lines[3];
            _otherInfo      = lines[10];

            // Element 0 parsing as an abbreviated month, day and year means inactive. Any other
            // text, including blank, means active, and the date is seeded with today's host date
            // so that a later switch to inactive starts from today.
            if (DateTime.TryParseExact(lines[0], "MMM dd, yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime iDate))
            {
                _isRegisterActive   = false;
                _inactivateDate     = iDate;
                _moveToElsewhere    = lines[8];
                _inactiveReason     = lines[14];
            }
            else 
            {
                _isRegisterActive   = true;
                _inactivateDate     = Context.HostDateTime.Date;
            }

            // Goes through the property setter, which also fills CaseManagerName; validation is
            // skipped there because _initialized is still false.
            if (!string.IsNullOrWhiteSpace(lines[4]) && int.TryParse(lines[5], out int ien))
                CaseManager = new Provider(ien, lines[4]);

            _forecastInfluPneumo    = lines[12];
            _motherHBsAGStatus      = lines[6].ProperCase();

            _initialized = true;    // now can fire change events
            _validateData();
        }
        #endregion



        #region INotifyPropertyChanged

        public Provider CaseManager
        {
            get => _caseManager;
            set
            {
                _caseManager = value;
                NotifyPropertyChanged(nameof(CaseManager));
                // A null manager gives an empty name, which is also the text the search dialog is
                // then seeded with.
                CaseManagerName = _caseManager?.Name ?? "";
                _validateData();
            }
        }


        public string CaseManagerName
        {
            get => _caseManagerName;
            set
            {
                _caseManagerName = value;
                NotifyPropertyChanged(nameof(CaseManagerName));
            }
        }


        public override ICommand CloseCommand
        {
            get => GetCommand(nameof(CloseCommand), _close, x => true);
        }


        public string ForecastInfluPneumo
        {
            get => _forecastInfluPneumo;
            set
            {
                _forecastInfluPneumo = value;
                NotifyPropertyChanged(nameof(ForecastInfluPneumo));
                _validateData();
            }
        }


        public DateTime? InactivateDate
        {
            // While the register is active the date is reported as null, but the field keeps it,
            // so switching to inactive shows it again.
            get => (IsRegisterActive) ? (DateTime?)null : _inactivateDate;
            set
            {
                _inactivateDate = value;
                NotifyPropertyChanged(nameof(InactivateDate));
                _validateData();
            }
        }


        public string InactiveReason
        {
            get => _inactiveReason;
            set
            {
                _inactiveReason = value;
                NotifyPropertyChanged(nameof(InactiveReason));
                _validateData();
            }
        }


        public override bool IsClosing { get; protected set; }


        public bool IsRegisterActive
        {
            get => _isRegisterActive;
            set
            {
                _isRegisterActive = value;
                NotifyPropertyChanged(nameof(IsRegisterActive));
                // Raised as well because the getter of InactivateDate depends on this flag.
                NotifyPropertyChanged(nameof(InactivateDate));

                // Reactivating clears the reason and the moved-to text through their setters; the
                // inactivation date is kept.
                if (_isRegisterActive)
                {
                    InactiveReason    = string.Empty;
                    MoveToElsewhere   = string.Empty;
                }

                _validateData();
            }
        }


        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                NotifyPropertyChanged(nameof(IsValid));
            }
        }


        public string MotherHBsAGStatus
        {
            get => _motherHBsAGStatus;
            set
            {
                _motherHBsAGStatus = value;
                NotifyPropertyChanged(nameof(MotherHBsAGStatus));
                _validateData();
            }
        }


        public string MoveToElsewhere
        {
            get => _moveToElsewhere;
            set
            {
                _moveToElsewhere = value;
                NotifyPropertyChanged(nameof(MoveToElsewhere));
                _validateData();
            }
        }


        public string OtherInfo
        {
            get => _otherInfo;
            set
            {
                _otherInfo = value;
                NotifyPropertyChanged(nameof(OtherInfo));
                _validateData();
            }
        }


        public string ParentGuardian
        {
            get => _parentGuardian;
            set
            {
                _parentGuardian = value;
                NotifyPropertyChanged(nameof(ParentGuardian));
                _validateData();
            }
        }


        public override ICommand SaveCommand
        {
            // Watching IsValid makes the relay raise CanExecuteChanged every time validation
            // changes it.
            get => GetCommand(nameof(SaveCommand), _save, x => IsValid, nameof(IsValid));
        }


        public ICommand SearchCaseManagerCommand
        {
            get => GetCommand(nameof(SearchCaseManagerCommand), _searchCaseManager, x => true);
        }


        public string ValidationMessage
        {
            get => _validationMessage;
            set
            {
                _validationMessage = value;
                NotifyPropertyChanged(nameof(ValidationMessage));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The field order is: patient handle, case manager number, guardian, other info, active
        /// flag ("1" or empty), inactivation date, reason letter, moved-to text, forecast index and
        /// mother status letter. For example, an active record with "Pneumococcal" and "Negative"
        /// ends in "1^^^^2^N".
        /// </summary>
        public string ToRpcString()
        {
            var delimiter = '^';            // repeated constantly in appending logic

            StringBuilder sb = new StringBuilder(150);

            sb.Append(Context.Patient.Handle);
            // A null case manager leaves this field empty, but its delimiter is still written so
            // the later positions hold.
            sb.Append(delimiter).Append(CaseManager?.IEN);

            sb.Append(delimiter).Append(_clean(ParentGuardian));
            sb.Append(delimiter).Append(_clean(OtherInfo));
            sb.Append(delimiter).Append(IsRegisterActive ? "1" : "");

            if ( !IsRegisterActive )
            {
                // The date is formatted as month/day/year with the invariant culture.
                sb.Append(delimiter).Append(InactivateDate?.ToString("M/d/yyyy", CultureInfo.InvariantCulture));
                sb.Append(delimiter).Append(_firstChar(InactiveReason).ToLower());
                sb.Append(delimiter).Append(_clean(MoveToElsewhere));
            }
            else
                sb.Append("^^^");

            sb.Append(delimiter).Append(_getForecastInfluPneumoIndex());
            sb.Append(delimiter).Append(_firstChar(MotherHBsAGStatus).ToUpper());   // send first character

            return sb.ToString();
        }


        /// <summary>
        /// Removes carets so that free text cannot shift fields; null becomes empty.
        /// </summary>
        private string _clean(string input)
        {
            return input?.Replace("^", "").Trim() ?? "";
        }


        private void _close(object obj)
        {
            IsClosing = true;
            CloseParent();
        }


        private string _firstChar(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";
            else
                return input.Substring(0, 1);
        }


        /// <summary>
        /// Returns the option's index as text, or empty when the value is null or not in the list.
        /// </summary>
        private string _getForecastInfluPneumoIndex()
        {
            for (int i = 0; i < ForecastInfluPneumoOptions.Length; i++)
                if (ForecastInfluPneumo == ForecastInfluPneumoOptions[i])
                    return i.ToString();

            return "";
        }

        private void _save(object obj)
        {
            // IsClosing false marks this close as a save, unlike _close.
            IsClosing = false;

            try
            {
                ImmunizationRepo.SaveCaseRecord(this);
                CloseParent();
            }
            catch (Exception e)
            {
                // On failure the dialog stays open, and this view model is attached to the
                // exception for the error report.
                e.AddData("CaseViewModel", this);
                MessageService.ErrorMessage(e, "Error saving case record");
            }
        }


        /// <summary>
        /// The search is seeded with the current name and runs before the modal dialog opens.
        /// AttachTo must come first so that result scrolling reaches the dialog. A cancel, or no
        /// selection, keeps the current case manager.
        /// </summary>
        private void _searchCaseManager(object obj)
        {
            CaseManagerSearchViewModel  model = new CaseManagerSearchViewModel(CaseManagerName);
            ProviderSearchDialog        dialog = new ProviderSearchDialog(null, model);
            model.AttachTo(dialog);
            model.ExecuteSearchCommand.Execute(null);
            dialog.ShowDialog();

            if (!dialog.Canceled && dialog.SelectedProvider != null)
                CaseManager = dialog.SelectedProvider;
        }


        /// <summary>
        /// Only the guardian and other-info fields are checked, and an empty guardian passes. A
        /// trimmed guardian of two characters fails. The caret message can come from both fields
        /// but is shown once through Distinct. The message is null when the record is valid.
        /// </summary>
        private void _validateData()
        {
            if (!_initialized)
                return;

            var errors = new List<string>();

            if (!string.IsNullOrWhiteSpace(ParentGuardian))
            {
                var n = ParentGuardian.Trim();
                if (n.Length < 3)
                    errors.Add("Parent/Guardian field must have at least three characters.");

                if (n.Contains("^"))
                    errors.Add("'^' is not allowed in entered text.");
            }

            if (!string.IsNullOrWhiteSpace(OtherInfo))
            {
                if (OtherInfo.Contains("^"))
                    errors.Add("'^' is not allowed in entered text.");
            }

            IsValid = errors.Count == 0;
            ValidationMessage = (errors.Count == 0) ? null : string.Join(Environment.NewLine, errors.Distinct());
        }

        #endregion

    }
}
