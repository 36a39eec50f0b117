/*
 * Drives a provider lookup dialog: the user types search text, a lookup fills an observable result
 * list, the list scrolls to the first name that starts with the text, and the chosen provider is
 * handed back when the dialog closes. SearchText, SearchResults, SelectedSearchResult and
 * ItemManuallySelected are linked through their setters, each resetting or re-notifying the
 * others. PrioritizeSaveOverSearch reads them to decide whether Enter saves or searches again.
 * Canceled tells the caller which way the dialog closed, and subclasses change only what
 * _performLookup queries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Extensions;
using NorroTec.Interface.View;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.Repository;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;

namespace NorroTec.ViewModel
{
    /// <summary>
    /// View model for the provider search pane
    /// </summary>
    public class ProviderSearchViewModel : BaseDialogViewModel, ISearchViewModel<Provider>
    {
        #region Construction

        /// <summary>
        /// Initialize a new <see cref="ProviderSearchViewModel"/> with a search string
        /// </summary>
        /// <param name="parent">view initializing this viewmodel</param>
        /// <param name="searchTerm">search string</param>
        public ProviderSearchViewModel(ISearchView parent, string searchTerm = "")
        {
            Parent = parent;
            // _dialog is assigned before SearchText so the setter and the initial search can
            // scroll the view; while SearchResults is still null, the SearchText setter's scroll
            // returns at once.
            _dialog = (ISearchView)parent;
            SearchText = searchTerm;
            // A non-blank starting term is searched at once, so the dialog opens already showing
            // results; a blank or whitespace term leaves the list empty until the user searches.
            if (!string.IsNullOrWhiteSpace(searchTerm))
                ExecuteSearchCommand.Execute(searchTerm);
        }

        /// <summary>
        /// Preserve the no-arg constructor for derived classes
        /// </summary>
        protected ProviderSearchViewModel()
        {
        }

        #endregion //Construction

        #region Properties
        /// <summary>
        /// Whether or not the user canceled the value selection
        /// </summary>
        public bool Canceled { get; protected set; }
        /// <summary>
        /// Command for closing the search window
        /// </summary>
        public override ICommand CloseCommand
        {
            get { return GetCommand("CloseCommand", _close, x => true); }
        }

        /// <summary>
        /// Command for executing a search when the text box is updated
        /// </summary>
        public ICommand ExecuteSearchCommand
        {
            // Searching is unavailable while SearchText is null, empty or whitespace.
            get { return GetCommand("ExecuteSearchCommand", _executeSearch, x => !string.IsNullOrWhiteSpace(SearchText), "SearchText"); }
        }

        // There is no change of ItemManualSelected with IsClosing, doesn't warrant notifying
        public override bool IsClosing { get; protected set; }

        /// <summary>
        /// Indicates whether or not the <see cref="SelectedSearchResult"/> was explicitly set
        /// </summary>
        public bool ItemManuallySelected
        {
            get { return _itemManuallySelected; }
            set
            {
                _itemManuallySelected = value;
                NotifyPropertyChanged("ItemManuallySelected");
                NotifyPropertyChanged("PrioritizeSaveOverSearch");
            }
        }

        /// <summary>
        /// Indicates that if the user presses enter on the search bar
        /// that the result should be saved, as opposed to having a new search performed
        /// </summary>
        public bool PrioritizeSaveOverSearch
        {
            // Example: after searching "smi" with a result selected, Enter saves while the text is
            // still "smi". Typing "smit" differs from the last completed search and clears
            // ItemManuallySelected, so Enter searches again instead.
            get { return SelectedSearchResult != null && (SearchText == _lastCompletedSearch || ItemManuallySelected); }
        }

        /// <summary>
        /// Command for saving the selected Search Result back to the caller
        /// </summary>
        public override ICommand SaveCommand
        {
            get { return GetCommand("SaveCommand", _save, x => SelectedSearchResult != null, "SelectedSearchResult"); }
        }
        public ICommand SearchBarEnterCommand
        {
            get
            {
                return GetCommand("SearchBarEnterCommand",
                    x =>
                    {
                        if (PrioritizeSaveOverSearch)
                        {
                            // With no results there is nothing to return, so Enter does nothing
                            // rather than closing the dialog.
                            if (SearchResults.Count == 0)
                                return; // Can't save anything
                            SaveCommand.Execute(SelectedSearchResult);
                        }
                        else
                            ExecuteSearchCommand.Execute(SearchText);
                    },
                    x => { return true; });
            }
        }

        /// <summary>
        /// Results of a successful search
        /// </summary>
        public ObservableCollection<Provider> SearchResults
        {
            get { return _searchResults; }
            set
            {
                _searchResults = value;
                NotifyPropertyChanged("SearchResults");
                // New results always start at the top with the manual-selection flag cleared;
                // _executeSearch applies any better match afterwards.
                SelectedResultIndex = 0;
                _scrollResultsToIndex(0);
                ItemManuallySelected = false;
            }
        }

        /// <summary>
        /// The user's selected string to search for
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                NotifyPropertyChanged("SearchText");
                // Editing the text undoes an explicit pick, so PrioritizeSaveOverSearch falls back
                // to comparing the text with the last completed search.
                ItemManuallySelected = false;
                _scrollToSearchTextMatch();

            }
        }

        /// <summary>
        /// Currently selected index of the search result list
        /// </summary>
        public int SelectedResultIndex
        {
            get { return _selectedResultIndex; }
            set
            {
                _selectedResultIndex = value;
                NotifyPropertyChanged("SelectedResultIndex");
            }
        }

        /// <summary>
        /// Currently selected search result
        /// </summary>
        public Provider SelectedSearchResult
        {
            get { return _selectedSearchResult; }
            set
            {
                _selectedSearchResult = value;
                NotifyPropertyChanged("SelectedSearchResult");
                NotifyPropertyChanged("PrioritizeSaveOverSearch");
            }
        }

        /// <summary>
        /// Window Title Text
        /// </summary>
        public string WindowTitle
        {
            get { return _windowTitle; }
        }


        #endregion

        #region Methods

        protected void _close(object obj)
        {
            // Canceled is how the caller tells closing apart from saving; _save clears it on the
            // other path.
            Canceled = true;
            CloseParent();
        }

        protected virtual void _executeSearch(object obj)
        {
            // A string command parameter takes precedence; otherwise the current SearchText is
            // used. The term is recorded as the last completed search so PrioritizeSaveOverSearch
            // can compare against it.
            var term = obj as string ?? SearchText;
            _lastCompletedSearch = term;
            SearchResults = _performLookup(term).AsObservable();
            // Runs after the SearchResults setter has reset the selection to index 0, and moves it
            // to the first name that starts with SearchText.
            _scrollToSearchTextMatch();
            ItemManuallySelected = false;
        }

        /// <summary>
        /// Any lookup failure is shown to the user with the search text attached. An empty list is
        /// returned so the result collection is replaced rather than left stale or null.
        /// </summary>
        protected virtual List<Provider> _performLookup(string searchText)
        {
            try
            {
                return ImmunizationRepo.SearchProviders(searchText);
            }
            catch (Exception e)
            {
                e.AddData("searchText", searchText);
                MessageService.ErrorMessage(e, "Error during search");
            }
            return new List<Provider>();
        }

        protected void _save(object obj)
        {
            Canceled = false;
            CloseParent();

        }

        protected void _scrollResultsToIndex(int index)
        {
            _dialog?.ScrollResultsToItemAtIndex(index);
        }

        protected void _scrollToSearchTextMatch()
        {
            // There is nothing to match while the text is blank or before any search has run.
            if (string.IsNullOrWhiteSpace(SearchText) || SearchResults == null)
                return;

            var foundMatch = false;
            int searchResultIndex;
            // Scroll to closest match
            for (searchResultIndex = 0; searchResultIndex < SearchResults.Count; searchResultIndex++)
            {
                var model = SearchResults[searchResultIndex];
                if (model.Name.StartsWithI(_searchText))
                {
                    foundMatch = true;
                    break;
                }
            }

            if (foundMatch)
            {
                _scrollResultsToIndex(searchResultIndex);
                SelectedResultIndex = searchResultIndex;
            }
        }
        #endregion //Methods

        #region Backing Fields

        protected ISearchView _dialog;
        protected bool _itemManuallySelected;
        protected string _lastCompletedSearch;
        protected ObservableCollection<Provider> _searchResults;
        protected string _searchText;
        protected int _selectedResultIndex;
        protected Provider _selectedSearchResult;
        /// <summary>
        /// The title is fixed, because WindowTitle has no setter.
        /// </summary>
        protected string _windowTitle = "Lookup Provider";

        #endregion //Backing Fields
    }
}
