/*
 * Base of the editor panels' view models: validation state, the dialog they sit in (the edit
 * dialog's view model; Parent is its window, the owner of the panels' lookups), Save and seeding
 * from a chosen vaccine.
 */
using NorroTec.Model;

namespace NorroTec.Base
{
    public abstract class VaccineEditPanelViewModelBase : BaseViewModel
    {
        private bool _allFieldsValid;
        private object _dialog;
        private string _validationFailureMessage;

        protected VaccineEditPanelViewModelBase()
        {
        }

        protected VaccineEditPanelViewModelBase(HistoricalImmunization historical)
        {
        }

        protected VaccineEditPanelViewModelBase(VaccineSearchResult searchResult)
        {
        }

        public bool AllFieldsValid
        {
            get => _allFieldsValid;
            protected set
            {
                _allFieldsValid = value;
                NotifyPropertyChanged(nameof(AllFieldsValid));
            }
        }

        public string ValidationFailureMessage
        {
            get => _validationFailureMessage;
            protected set
            {
                _validationFailureMessage = value;
                NotifyPropertyChanged(nameof(ValidationFailureMessage));
            }
        }

        public new object Parent => _dialog is BaseDialogViewModel vm ? vm.Parent : _dialog;

        public void SetParent(object parent) => _dialog = parent;

        public abstract void Save();

        public abstract void InitializeFrom(VaccineSearchResult searchResult, ImmunizationDefaults defaults);

        protected void _closeParent() => (_dialog as BaseDialogViewModel)?.CloseParent();
    }
}
