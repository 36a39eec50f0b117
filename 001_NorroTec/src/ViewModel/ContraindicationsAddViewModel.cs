/*
 * Backs a dialog that records a vaccine contraindication for the selected patient. Reactions load
 * from the repository at construction. The vaccine is chosen through a separate search dialog
 * whose scope comes from the design settings. Save stays disabled until both a vaccine and a
 * reaction are selected. Saving sends the patient handle, both selections' numbers and the
 * encounter date, then closes with Canceled false; any other way of closing leaves it true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.Repository;
using NorroTec.View;

using RENSAVIO.Common;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;


namespace NorroTec.ViewModel
{
    public class ContraindicationsAddViewModel : BaseDialogViewModel
    {
        #region Fields

        private ObservableCollection<string>  _contrain = new ObservableCollection<string>();
        private List<string>                  _contrainList;
        private DesignSettings                _ds;
        private string                        _searchString;
        private Reaction                      _selectedReaction;
        private VaccineSearchResult           _selectedVaccine;

        #endregion

        #region Properties
        /// <summary>
        /// Starts true, so a dialog dismissed without either command reads as cancelled.
        /// </summary>
        public bool Canceled { get; private set; } = true;

        #endregion

        #region Construction

        /// <summary>
        /// ds may be null; vaccine searches then use the All scope.
        /// </summary>
        public ContraindicationsAddViewModel(DesignSettings ds)
        {
            _ds = ds;
            // Load errors are shown but not rethrown, which leaves Reactions null.
            LoadReactions();
        }

        #endregion


        #region Properties

        public override ICommand CloseCommand
        {
            get => GetCommand(nameof(CloseCommand), _close, x => true);
        }


        public ObservableCollection<string> Contrain
        {
            get  => _contrain;
            set
            {
                // ObservableCollection compares by reference, so assigning the same instance
                // raises no notice.
                if (Equals(value, _contrain)) return;
                _contrain = value;
                NotifyPropertyChanged(nameof(Contrain));
            }
        }


        public List<string> ContrainList 
        {
            get => _contrainList;
            set
            {
                _contrainList = value;
                NotifyPropertyChanged(nameof(ContrainList));
            }
        }


        public ICommand VaccineSearchCommand
        {
            get => GetCommand(nameof(VaccineSearchCommand), _executeSearch, x => true);
        }


        public override bool IsClosing { get; protected set; }


        public List<Reaction> Reactions { get; set; }


        public override ICommand SaveCommand
        {
            // Watching both names enables Save as soon as the second selection arrives.
            get => GetCommand(nameof(SaveCommand), _addCommandContraindication, 
                x => SelectedVaccine != null && SelectedReaction != null, 
                nameof(SelectedReaction), nameof(SelectedVaccine));
        }


        public string SearchString
        {
            get  => _searchString;
            set
            {
                _searchString = value;
                NotifyPropertyChanged(nameof(SearchString));
            }
        }


        public Reaction SelectedReaction
        {
            get  => _selectedReaction;
            set
            {
                _selectedReaction = value;
                NotifyPropertyChanged(nameof(SelectedReaction));
            }
        }


        public VaccineSearchResult SelectedVaccine
        {
            get  => _selectedVaccine;
            set
            {
                _selectedVaccine = value;
                NotifyPropertyChanged(nameof(SelectedVaccine));
                // Copies the chosen vaccine's name into the search box so the next search starts
                // from it; clearing the selection empties the box.
                SearchString = value?.Name;
            }
        }
        #endregion

        #region Methods

        public void LoadReactions()
        {
            try
            {
                Reactions = ImmunizationRepo.GetContraindicationsList();
            }
            catch (Exception e)
            {
                e.AddData(this);
                MessageService.ErrorMessage(e, "Error loading reactions");
            }
        }


        private void _addCommandContraindication(object obj)
        {
            try
            {
                // The visit date is empty when no encounter is selected; otherwise it is the
                // encounter's date with the time removed, converted by DateFunctions.
                var visitDate = (!Context.Encounter.IsSelected()) ? "" : DateFunctions.DateToFMDateStr(Context.Encounter.DateTime.Date);
                // The Save predicate keeps both selections non-null when the command is enabled.
                ImmunizationRepo.AddContraindication(Context.Patient.Handle, SelectedVaccine.IEN.ToString(), SelectedReaction.IEN.ToString(), visitDate);
                // Set only after the repository call returns, so a failed save leaves the dialog
                // open and Canceled true.
                Canceled = false;
                CloseParent();
            }
            catch (Exception e)
            {
                e.AddData(this);
                MessageService.ErrorMessage(e, "Error saving contraindication");
            }
        }


        private void _close(object obj)
        {
            Canceled = true;
            CloseParent();
        }

        private void _executeSearch(object obj)
        {
            try
            {
                // Uses the current box text; if the vaccine dialog is cancelled, the previous
                // selection is kept.
                var dialog = VaccineSearchDialog.Present(_ds?.DefaultVaccineSearch ?? VaccineSearchScope.All, _searchString, null);

                if (dialog.Canceled)
                    return;

                SelectedVaccine = dialog.SelectedVaccine;
            }
            catch (Exception e)
            {
                e.AddData(this);
                MessageService.ErrorMessage(e, "Error selecting vaccine");
            }
        }
        #endregion

    }
}
