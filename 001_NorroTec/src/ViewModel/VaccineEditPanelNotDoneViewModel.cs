/*
 * Backs a dialog that records a vaccine that was not given or was refused. Its constructors load
 * either an existing HistoricalImmunization for editing or a chosen VaccineSearchResult for a new
 * entry, and both fetch the refusal reasons from ImmunizationRepo. Required-field setters rerun
 * _checkRequiredFields, which publishes ValidationFailureMessage and AllFieldsValid, but only
 * after _initialized is set at the end of construction. The provider search command feeds its pick
 * back through DocumentedBy, and Save passes the view model to RefusalSerializationModel, stores
 * it and closes the parent dialog.
 */
using NorroTec.Base;
using NorroTec.Model;
using NorroTec.Repository;
using NorroTec.View;
using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using VueCentric = RENSAVIO.Common.VueCentric;

namespace NorroTec.ViewModel {
    /// <summary>
    /// ViewModel to add or edit not done/refusals
    /// </summary>
    public class VaccineEditPanelNotDoneViewModel : VaccineEditPanelViewModelBase {

        private string _comments;
        private Provider _documentedBy;
        private string _documentedByName;
        private DateTime? _eventDate;
        /// <summary>
        /// True after constructor has completed initialization, false beforehand
        /// </summary>
        private bool _initialized;
        private bool _isEdit;
        private string _patientIEN;
        private ObservableCollection<RefusalReason> _refusalReasons;
        private RefusalReason _selectedReason;
        private string _vaccine;
        private string _vaccineIEN;


        /// <summary>
        /// Enables validation at once, so a blank panel starts invalid with the missing provider,
        /// event date and reason messages.
        /// </summary>
        public VaccineEditPanelNotDoneViewModel() : base() {
            _initialized = true;
            _checkRequiredFields();
        }


        /// <summary>
        /// Constructor for when editing an existing item
        /// </summary>
        /// <param name="historical"></param>
        public VaccineEditPanelNotDoneViewModel(HistoricalImmunization historical) : 
            base(historical) {

            // Validation stays off while fields are copied in, because _initialized is still
            // false.
            IsEdit = true;

            this.Vaccine = historical.Vaccine;
            // For this record the stored IEN comes from RefusalIEN, not ImmunizationIEN.
            this.VaccineIen = historical.RefusalIEN;

            // The provider IEN must parse as an int to keep the original documenter; blank or
            // non-numeric values fall back to Provider.Current.
            if (!String.IsNullOrEmpty(historical.ProviderIEN) && int.TryParse(historical.ProviderIEN,out int result))
                this.DocumentedBy = new Provider(result,historical.ProviderName);
            else
                this.DocumentedBy = Provider.Current();

            // The record's Location field is what this form shows and edits as Comments.
            this.Comments = historical.Location;
            // The reasons list must be loaded before SelectedReason is matched against it on the
            // next line.
            this.RefusalReasons = ImmunizationRepo.GetRefusalReasons().AsObservable();
            // Matches by exact name against the record's Reaction; no match leaves SelectedReason
            // null, which yields 'No Reason is selected'.
            this.SelectedReason = this.RefusalReasons.FirstOrDefault(x => x.Name == historical.Reaction);
            // Falls back to the visit date when the record has no event date.
            this.EventDate = historical.EventDate ?? historical.VisitDate;
            this.VFileIEN = historical.VFileIEN;
            _initialized = true;

            _checkRequiredFields();
            
        }

        public VaccineEditPanelNotDoneViewModel(VaccineSearchResult selected) : 
            base(selected) {
            //This constructor is for adding new items
            IsEdit = false;
            // Runs before _initialized is set, so the Vaccine change does not validate yet.
            this.InitializeFrom(selected, null);
            DocumentedBy = Provider.Current();

            _initialized = true;

            // Without a selected encounter VisitIEN is left null.
            if (VueCentric.Context.Encounter.IsSelected())
                this.VisitIEN = VueCentric.Context.Encounter.Handle.ToString();

            // No reason is preselected for a new entry, so the validation pass below reports a
            // missing reason.
            this.RefusalReasons = ImmunizationRepo.GetRefusalReasons().AsObservable();

            _checkRequiredFields();
        }










        #region Public Properties
        /// <summary>
        /// Notes from the work-up
        /// </summary>
        public string Comments {
            get => _comments;
            set {
                _comments = value;
                this.NotifyPropertyChanged(nameof(Comments));
            }
        }

        /// <summary>
        /// The selected name for who is documenting the vaccination
        /// </summary>
        public Provider DocumentedBy {
            get => _documentedBy;
            set {
                _documentedBy = value;
                this.NotifyPropertyChanged(nameof(DocumentedBy));
                // Keeps DocumentedByName equal to the provider's name, clearing the 'altered'
                // message; a null provider gives an empty name.
                this.DocumentedByName = _documentedBy?.Name ?? "";
            }
        }

        /// <summary>
        /// The text that is visible on the name combobox; changing this should clear the selection
        /// </summary>
        public string DocumentedByName {
            get => _documentedByName;
            set {
                // Typing in the box makes this differ from DocumentedBy.Name, which fails
                // validation until a provider is picked again.
                _documentedByName = value;
                this.NotifyPropertyChanged(nameof(DocumentedByName));
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// Visit or event date being documented, as opposed to the date it was entered
        /// </summary>
        public DateTime? EventDate {
            get => _eventDate;
            set {
                _eventDate = value;
                this.NotifyPropertyChanged(nameof(EventDate));
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// True if this was initialized from an existing historical record
        /// </summary>
        public bool IsEdit {
            get => _isEdit;
            set {
                _isEdit = value;

                this.NotifyPropertyChanged(nameof(IsEdit));
            }
        }


        /// <summary>
        /// Falls back to the current patient's handle when no IEN is held.
        /// </summary>
        public string PatientIEN => _patientIEN ?? VueCentric.Context.Patient.Handle.ToString();

        /// <summary>
        /// Search for a new person to document a vaccine
        /// </summary>
        public ICommand SearchForDocumentedByPerson => GetCommand(nameof(SearchForDocumentedByPerson),
                                                                  _searchForDocumentedByPerson,
                                                                  x => true);

        /// <summary>
        /// List of reasons
        /// </summary>
        public ObservableCollection<RefusalReason> RefusalReasons {
            get => _refusalReasons;
            set {
                _refusalReasons = value;
                this.NotifyPropertyChanged(nameof(RefusalReasons));
            }
        }


        public RefusalReason SelectedReason {
            get => _selectedReason;
            set {
                _selectedReason = value; 
                this.NotifyPropertyChanged(nameof(SelectedReason));
                // The reason is required, so each change revalidates.
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// Name of selected vaccine
        /// </summary>
        public string Vaccine {
            get => _vaccine;
            set {
                _vaccine = value;

                this.NotifyPropertyChanged(nameof(Vaccine));
                _checkRequiredFields();
            }
        }

        /// <summary>
        /// IEN of the vaccine in the V IMMUNIZATION file if editing an existing one
        /// </summary>
        public string VaccineIen {
            get => _vaccineIEN;
            set {
                _vaccineIEN = value;
                this.NotifyPropertyChanged(nameof(VaccineIen));
            }
        }

        /// <summary>
        /// The IEN of the historical immunization being edited
        /// </summary>
        public string VFileIEN { get; set; }

        public string VisitIEN { get; set; }

        #endregion Public Properties





        #region Public Functions
        public override void InitializeFrom(VaccineSearchResult searchResult, ImmunizationDefaults defaults) {
            this.Vaccine = searchResult.Name;
            this.VaccineIen = searchResult.IEN;
        }

        /// <summary>
        /// The parent dialog closes only when the save completes; on failure the view model is
        /// attached to the exception and it is rethrown, leaving the dialog open.
        /// </summary>
        public override void Save() {
            try {
                var serializer = new RefusalSerializationModel(this);

                ImmunizationRepo.Save(serializer);

                _closeParent();
            }
            catch (Exception e) {
                e.AddObject(this);
                throw;
            }
        }
        #endregion Public Functions

        #region Private Methods
        /// <summary>
        /// Unlike the historical form there is no location check; the required set is provider,
        /// event date and reason.
        /// </summary>
        private void _checkRequiredFields() {
            if (!_initialized)
                return;

            List<string> messages = new List<string>();
            // A null provider and a name mismatch are alternatives, so at most one provider
            // message is added.
            if (DocumentedBy == null)
                messages.Add("No Documented By person is selected");
            else if(DocumentedBy.Name != DocumentedByName)
                    messages.Add("Documented By has been altered");
                

            if (!EventDate.HasValue)
                messages.Add("No Event Date selected");

            if (SelectedReason == null)
                messages.Add("No Reason is selected");

            // An empty list becomes null and AllFieldsValid is true only then; for example, a
            // missing date and reason produce two lines and false.
            ValidationFailureMessage = messages.Count == 0 ? null : String.Join(Environment.NewLine, messages);

            AllFieldsValid = ValidationFailureMessage == null;
        }


        private void _searchForDocumentedByPerson(object obj) {
            try {
                // Opens seeded with the typed text; cancelling keeps the current provider.
                ProviderSearchDialog lookup = new ProviderSearchDialog(this.DocumentedByName, this.Parent as BaseDialogView);

                lookup.ShowDialog();

                if (lookup.Canceled)
                    return;

                // The setter refreshes DocumentedByName and revalidates.
                this.DocumentedBy = lookup.SelectedProvider;

            }
            catch (Exception e) {
                // Errors are reported to the user with the typed name attached, not rethrown.
                e.AddData(nameof(DocumentedByName), DocumentedByName);
                MessageService.ErrorMessage(e, "Error during search");
            }
        }

        #endregion Private Methods

        
    }

    
}
