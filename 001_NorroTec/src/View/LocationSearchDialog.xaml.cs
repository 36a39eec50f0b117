/*
 * Looks up a location by name: the view model searches as the user asks, and the chosen location
 * is read when the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;

namespace NorroTec.View
{
    public partial class LocationSearchDialog : BaseDialogView, ISearchView
    {
        /// <summary>
        /// Built in the constructor and never replaced, so Canceled and SelectedLocation always
        /// read the same view model.
        /// </summary>
        private readonly LocationSearchViewModel _vm;
        /// <summary>
        /// Found on the first scroll request and reused after that.
        /// </summary>
        private ScrollViewer _sv;

        public LocationSearchDialog(string searchTerm, Window owner)
        {
            // The owner is set before the window is shown. Without an owner, the dialog is
            // attached to the process's main window.
            if (owner != null)
                Owner = owner;
            else
                this.AttachToProcessMainWindow();
            InitializeComponent();
            // The view model gets this dialog as its ISearchView so it can ask for scrolling. A
            // null term becomes "".
            _vm = new LocationSearchViewModel(this, searchTerm ?? "");
            Context = _vm;
            // A search runs at open only for a non-blank term; otherwise the list starts empty.
            if (!string.IsNullOrWhiteSpace(searchTerm))
                _vm.ExecuteSearchCommand.Execute(searchTerm);
            tbSearchText.Focus();
        }

        public bool Canceled => _vm.Canceled;
        public Location SelectedLocation => _vm.SelectedSearchResult;

        public void ScrollResultsToItemAtIndex(int index)
        {
            // If no ScrollViewer is found yet, _sv stays null and the lookup is tried again on the
            // next call.
            if (_sv == null)
                _sv = dgSearchResults.FindChildOfType<ScrollViewer>();
            _sv?.ScrollToVerticalOffset(index);
        }

        private void _handleSearchResultDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click passes the current selection to SaveCommand.
            _vm.SaveCommand.Execute(_vm.SelectedSearchResult);
        }
    }
}
