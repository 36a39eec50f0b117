/*
 * Drives a location lookup dialog. Running a search fills the results from the repository; the
 * list is then scrolled to, and indexed at, the first name starting with the typed text. The
 * chosen location is read from SelectedSearchResult after the dialog closes with Canceled false.
 * Enter either searches or saves, depending on whether the current text was already searched or an
 * item was picked by hand.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.Repository;

using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;


namespace NorroTec.ViewModel
{
    public class LocationSearchViewModel : BaseDialogViewModel, ISearchViewModel<Location>
    {
        #region Fields

        private ISearchView                   _dialog;
        private bool                          _itemManuallySelected;
        /// <summary>
        /// Term of the most recent search. It is compared with SearchText to tell whether the
        /// results still match the box.
        /// </summary>
        private string                        _lastCompletedSearch;
        private ObservableCollection<Location> _searchResults;
        private string                        _searchText;
        /// <summary>
        /// Moved by code when scrolling to a match, while SelectedSearchResult is what Save and
        /// Enter test.
        /// </summary>
        private int                           _selectedResultIndex;
        private Location                       _selectedSearchResult;

        private string _windowTitle = "Lookup Location";

        #endregion

        #region Construction

        /// <summary>
        /// Parent and _dialog are set before the first search so that its scrolling reaches the
        /// view. The SearchText setter runs while there are still no results, so its scroll does
        /// nothing.
        /// </summary>
        public LocationSearchViewModel(ISearchView parent, string searchTerm = "")
        {
            Parent      = parent;
            _dialog     = parent;
            SearchText  = searchTerm;

            if (!string.IsNullOrWhiteSpace(searchTerm))
                ExecuteSearchCommand.Execute(searchTerm);
        }

        #endregion

        #region Properties

        public bool Canceled { get; private set; }


        public override ICommand CloseCommand
        {
            get => GetCommand(nameof(CloseCommand), _close, x => true);
        }


        public ICommand ExecuteSearchCommand
        {
            get => GetCommand(nameof(ExecuteSearchCommand), _executeSearch, x => !string.IsNullOrWhiteSpace(SearchText), nameof(SearchText));
        }


        public override bool IsClosing { get; protected set; }


        /// <summary>
        /// When true, Enter saves even if the text differs from the last search. It is reset
        /// whenever the text or the results change.
        /// </summary>
        public bool ItemManuallySelected
        {
            get => _itemManuallySelected;
            set
            {
                _itemManuallySelected = value;
                NotifyPropertyChanged(nameof(ItemManuallySelected));
                NotifyPropertyChanged(nameof(PrioritizeSaveOverSearch));
            }
        }


        public bool PrioritizeSaveOverSearch
        {
            // Example: after a search for "cli" the user types "clin". The texts differ, so Enter
            // searches again unless an item was picked by hand after typing.
            get => (SelectedSearchResult != null && (SearchText == _lastCompletedSearch || ItemManuallySelected));
        }


        public override ICommand SaveCommand
        {
            get => GetCommand(nameof(SaveCommand), _save, x => SelectedSearchResult != null, nameof(SelectedSearchResult));
        }


        public ICommand SearchBarEnterCommand
        {
            get => GetCommand(nameof(SearchBarEnterCommand), x => {
                if (PrioritizeSaveOverSearch)
                {
                    // With no results there is nothing to save, so Enter does nothing.
                    if (SearchResults.Count == 0)
                        return;

                    SaveCommand.Execute(SelectedSearchResult);
                }
                else
                    ExecuteSearchCommand.Execute(SearchText);
            }, 
            x => true);
        }


        public ObservableCollection<Location> SearchResults
        {
            get => _searchResults;
            set
            {
                // New results reset the index to 0 and scroll to the top; _executeSearch then
                // moves to the first match.
                _searchResults              = value;
                NotifyPropertyChanged(nameof(SearchResults));
                SelectedResultIndex         = 0;
                _scrollResultsToIndex(0);
                ItemManuallySelected        = false;
            }
        }


        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                NotifyPropertyChanged(nameof(SearchText));
                ItemManuallySelected = false;
                // This only moves the index within the current results; typing never queries the
                // repository.
                _scrollToSearchTextMatch();     // shouldn't ever cause the search to complete
            }
        }


        public int SelectedResultIndex
        {
            get => _selectedResultIndex;
            set
            {
                _selectedResultIndex = value;
                NotifyPropertyChanged(nameof(SelectedResultIndex));
            }
        }


        public Location SelectedSearchResult
        {
            get => _selectedSearchResult;
            set
            {
                _selectedSearchResult = value;
                NotifyPropertyChanged(nameof(SelectedSearchResult));
                NotifyPropertyChanged(nameof(PrioritizeSaveOverSearch));
            }
        }


        public string WindowTitle
        {
            get => _windowTitle;
        }
        #endregion

        #region Methods

        private void _close(object obj)
        {
            Canceled = true;
            CloseParent();
        }


        private void _executeSearch(object obj)
        {
            try
            {
                // A string argument, such as the term from Enter or from the constructor,
                // overrides SearchText.
                var searchTerm          = obj as string ?? SearchText;
                _lastCompletedSearch    = searchTerm;

                SearchResults           = ImmunizationRepo.SearchLocations(searchTerm).AsObservable();
                _scrollToSearchTextMatch();
                ItemManuallySelected = false;
            }
            catch (Exception e)
            {
                e.AddData(this);
                MessageService.ErrorMessage(e, "Error during search");
            }
        }


        private void _save(object obj)
        {
            Canceled = false;
            CloseParent();
        }


        private void _scrollResultsToIndex(int index) => _dialog?.ScrollResultsToItemAtIndex(index);


        private void _scrollToSearchTextMatch()
        {
            // Does nothing until there is text and a result list.
            if (string.IsNullOrWhiteSpace(SearchText) || SearchResults == null)
                return;

            var foundMatch = false;
            int i;
            for (i = 0; i < SearchResults.Count; i++)
            {
                var r = SearchResults[i];
                // Only the first match is used. With none, the index stays at 0, where the
                // SearchResults setter left it.
                if (r.Name.StartsWithI(_searchText))
                {
                    foundMatch = true;
                    break;
                }
            }

            if (foundMatch)
            {
                _scrollResultsToIndex(i);
                SelectedResultIndex = i;
            }
        }
        #endregion

    }
}
