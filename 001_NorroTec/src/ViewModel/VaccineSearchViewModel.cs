/*
 * Backs the vaccine search dialog. The first search loads the whole vaccine list once, sorted by
 * ten-character short name, and later searches only filter it on the client through a collection
 * view. Typing and scope changes therefore make no server call, apart from a one-time lot lookup.
 * The scope picks the view's filter, the search text narrows it further, and after each change the
 * best match is selected and scrolled into view through the parent dialog. Save or Enter closes
 * with a selection; Close sets Canceled.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.Repository;
using RENSAVIO.Common.Extensions;

namespace NorroTec.ViewModel
{
    public class VaccineSearchViewModel : BaseDialogViewModel, ISearchViewModel<VaccineSearchResult>
    {
        /// <summary>
        /// The lot lookup runs at most once per dialog, and it only sets HasLot flags on the list
        /// already loaded.
        /// </summary>
        private bool _activeWithLotSearchPerformed = false;

        /// <summary>
        /// Set by each executed search, so the search command stays enabled after the text is
        /// cleared.
        /// </summary>
        private string _lastCompletedSearch;
        private ISearchView _parentDlg;
        private VaccineSearchScope _scope;
        private ObservableCollection<VaccineSearchResult> _searchResults;
        private string _searchText;
        private int _selectedResultIndex;
        private VaccineSearchResult _selectedSearchResult;

        /// <summary>
        /// No server call is made here; data loads on the first executed search.
        /// </summary>
        public VaccineSearchViewModel(ISearchView parent, string searchTerm = "", VaccineSearchScope scope = VaccineSearchScope.ActiveWithLotNumber)
        {
            Parent = parent;
            _parentDlg = parent;
            _scope = scope;
            _searchText = searchTerm;
        }

        public bool Canceled { get; private set; }

        public override ICommand CloseCommand
        {
            get
            {
                return GetCommand(nameof(CloseCommand), x =>
                {
                    Canceled = true;
                    CloseParent();
                });
            }
        }

        public ICommand ExecuteSearchCommand
        {
            get
            {
                // A string parameter overrides the text box value, which is how the Scope setter
                // passes its text. Order matters: the data load creates the view, the filter is
                // then set on that view, and scrolling reads the filtered rows.
                return GetCommand(nameof(ExecuteSearchCommand), x =>
               {
                   var searchString = x as string ?? SearchText;

                   _lastCompletedSearch = searchString;
                   _loadVaccineData();
                   _resetSearchScopeFilter();
                   _scrollToSearchTextMatch();
               }, x => !string.IsNullOrWhiteSpace(SearchText) || !string.IsNullOrEmpty(_lastCompletedSearch), nameof(SearchText));
            }
        }

        public override bool IsClosing { get; protected set; }

        public bool ItemManuallySelected
        {
            get 
            {
                return true;
            }
            set { }
        }

        public bool PrioritizeSaveOverSearch { get; } = true;

        public override ICommand SaveCommand
        {
            get
            {
                return GetCommand(nameof(SaveCommand), x => {
                    Canceled = false;
                    CloseParent();
                }, x => SelectedSearchResult != null, nameof(SelectedSearchResult));
            }
        }

        public VaccineSearchScope Scope
        {
            get => _scope;
            set
            {
                // Setting the same scope does nothing. A real change reruns the search, which may
                // trigger the lot lookup and swaps the view's filter.
                var changed = _scope != value;
                if (!changed) return;
                _scope = value;
                NotifyPropertyChanged(nameof(Scope));
                ExecuteSearchCommand.Execute(SearchText);
            }
        }

        public ICommand SearchBarEnterCommand
        {
            get
            {
                return GetCommand(nameof(SearchBarEnterCommand), x =>
            {
                // Enter accepts only when the filter leaves rows visible and one is selected;
                // otherwise it does nothing.
                if (SearchResultView == null || SearchResultView.IsEmpty || SelectedSearchResult == null) return;
                SaveCommand.Execute(SelectedSearchResult);
            });
            }
        }

        public ObservableCollection<VaccineSearchResult> SearchResults
        {
            get => _searchResults;
            set
            {
                _searchResults = value;
                NotifyPropertyChanged(nameof(SearchResults));
            }
        }

        public ICollectionView SearchResultView { get; private set; }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                NotifyPropertyChanged(nameof(SearchText));
                // Refreshing applies the filter to the new text right away, before the best match
                // is selected.
                SearchResultView?.Refresh();
                _scrollToSearchTextMatch();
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

        public VaccineSearchResult SelectedSearchResult
        {
            get => _selectedSearchResult;
            set
            {
                _selectedSearchResult = value;
                NotifyPropertyChanged(nameof(SelectedSearchResult));
            }
        }

        public string WindowTitle => "Vaccine Search";

        /// <summary>
        /// Scope filters; each one combines its status test with the search text match.
        /// </summary>
        private bool _filterActive(object vaccine)
        {
            var item = (VaccineSearchResult)vaccine;
            return item.IsActive && _resultMatchesSearchText(item);
        }

        private bool _filterActiveWithLot(object vaccine)
        {
            var item = (VaccineSearchResult)vaccine;
            return item.IsActive && item.HasLot && _resultMatchesSearchText(item);
        }

        private bool _filterAll(object vaccine)
        {
            return _resultMatchesSearchText((VaccineSearchResult)vaccine);
        }

        private void _loadVaccineData()
        {
            // Loaded once with scope All and an empty term. Scopes are applied later as view
            // filters, not as server queries.
            if (_searchResults == null) SearchResults = ImmunizationRepo.SearchVaccines(VaccineSearchScope.All, "").OrderBy(x => x.ShortNameTenChar).AsObservable();

            if (!_activeWithLotSearchPerformed && Scope == VaccineSearchScope.ActiveWithLotNumber)
            {
                var lots = ImmunizationRepo.SearchVaccines(VaccineSearchScope.ActiveWithLotNumber, "");
                foreach (var item in lots)
                {
                    // Lot results are matched to loaded vaccines by IEN. Lot entries with no match
                    // in the full list are ignored.
                    var existing = _searchResults.FirstOrDefault(x => x.IEN == item.IEN);
                    if (existing != null) existing.HasLot = true;
                }
                _activeWithLotSearchPerformed = true;
            }

            // The default view is created once over the first list, so it keeps being reused by
            // later searches.
            if (SearchResultView == null) SearchResultView = CollectionViewSource.GetDefaultView(SearchResults);
        }

        private void _resetSearchScopeFilter()
        {
            switch (Scope)
            {
                case VaccineSearchScope.All:
                case VaccineSearchScope.GlobalOnly:
                    SearchResultView.Filter = _filterAll;
                    break;

                case VaccineSearchScope.Active:
                    SearchResultView.Filter = _filterActive;
                    break;

                case VaccineSearchScope.ActiveWithLotNumber:
                    SearchResultView.Filter = _filterActiveWithLot;
                    break;

                default:
                    throw new NotImplementedException($"Unimplemented search scope type: {Scope}");
            }
        }

        /// <summary>
        /// Returns true if the item should be included in the search
        /// </summary>
        private bool _resultMatchesSearchText(VaccineSearchResult v)
        {
            // Blank text matches everything. Numeric text also matches by CVX prefix, so "2" keeps
            // CVX 20 and 21. Any text also matches a StartsWithI prefix of the short name or
            // description, so "21" still finds a name beginning with 21.
            if (string.IsNullOrWhiteSpace(_searchText)) return true;

            if (int.TryParse(_searchText, out int cvx) && v.CVX.ToString().StartsWith(_searchText)) return true;
            return v.ShortNameTenChar.StartsWithI(_searchText) || v.Description.StartsWithI(_searchText);
        }

        private void _scrollResultsToIndex(int index)
        {
            _parentDlg?.ScrollResultsToItemAtIndex(index);
        }

        /// <summary>
        /// Selects and scrolls to the best match among the visible rows, so the index lines up with
        /// the displayed list. Numeric text first looks for an exact CVX match, so "21" picks CVX
        /// 21 and not 210. Failing that, it takes the first row whose short name or name starts
        /// with the text, and failing that, row 0. Blank text, or no data yet, also goes to row 0.
        /// </summary>
        private void _scrollToSearchTextMatch()
        {
            if (string.IsNullOrWhiteSpace(SearchText) || SearchResults == null)
            {
                _scrollResultsToIndex(0);
                SelectedResultIndex = 0;
                return;
            }

            bool exit = false;
            int idx = 0;
            var sourceList = SearchResultView.OfType<VaccineSearchResult>().ToList();

            if (int.TryParse(SearchText, out int cvx))
            {
                var searchResult = sourceList.FirstOrDefault(x => x.CVX == cvx);
                if (searchResult != null)
                {
                    idx = sourceList.IndexOf(searchResult);
                    exit = true;
                }
            }

            if (!exit)
            {
                // idx is still 0 here, so the scan covers every visible row.
                for (; idx < sourceList.Count; idx++)
                {
                    var item = sourceList[idx];
                    if (item.ShortNameTenChar.StartsWithI(_searchText) || item.Name.StartsWithI(_searchText))
                    {
                        exit = true;
                        break;
                    }
                }
            }

            if (exit)
            {
                _scrollResultsToIndex(idx);
                SelectedResultIndex = idx;
            }
            else
            {
                _scrollResultsToIndex(0);
                SelectedResultIndex = 0;
            }
        }
    }
}
