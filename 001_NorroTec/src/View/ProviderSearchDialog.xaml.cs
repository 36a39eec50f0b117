/*
 * Runs a provider search: the text box feeds SearchText in the view-model, the Search button runs
 * ExecuteSearchCommand, and the grid binds its items, selected index and selected item to the same
 * view-model. Arrow and page keys pressed in the search box move SelectedResultIndex, scroll the
 * grid to it and mark the choice as manual. A mouse press on a row also marks it manual.
 * Double-clicking a row passes the current selection to SaveCommand. Canceled and SelectedProvider
 * are read straight through from the view-model.
 */
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.Util;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGrid = System.Windows.Controls.DataGrid;
using Key = System.Windows.Input.Key;
using Matrix = System.Windows.Media.Matrix;
using MenuItem = System.Windows.Controls.MenuItem;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace NorroTec.View;

public partial class ProviderSearchDialog : BaseDialogView, ISearchView
{
    #region interface property
    /// <summary>
    /// Always assigned in the main constructor, either to the injected view-model or to a new
    /// ProviderSearchViewModel bound to this dialog, so every handler can read it without a null
    /// check.
    /// </summary>
    protected ISearchViewModel<Provider> _vm;
    public bool Canceled => _vm.Canceled;
    public Provider SelectedProvider => _vm.SelectedSearchResult;
    #endregion

    const int PAGE_KEY_INTERVAL = 9; //the number of items we want to "jump" when user presses PageUp/Down

    /// <summary>
    /// Looked up on the first scroll and cached; if the lookup finds nothing, it is tried again on
    /// the next scroll.
    /// </summary>
    private ScrollViewer _sv;

    #region REGION constructors, datacontext, and view-related properties
    /// <summary>
    /// Initializes a new instance of the <see cref="ProviderSearchDialog"/> class.
    /// </summary>
    /// <param name="vm">Optional view-model for testing</param>
    public ProviderSearchDialog(System.Windows.Window owner, ISearchViewModel<Provider> vm = null)
    {
        // Without an owner, the dialog attaches itself to the process main window instead.
        if (owner != null)
            Owner = owner;
        else
            this.AttachToProcessMainWindow();

        InitializeComponent();

        tbSearchText.Focus();

        _vm = vm ?? new ProviderSearchViewModel(this, "");
        Context = _vm;
    }

    /// <summary>
    /// Seeds both the view-model and the text box and selects the text so typing replaces it. It
    /// then runs the search at once so results show on open. A null term skips all of this.
    /// </summary>
    public ProviderSearchDialog(string searchTerm, System.Windows.Window owner = null) : this(owner)
    {
        if (searchTerm != null)
        {
            _vm.SearchText = searchTerm;
            tbSearchText.Text = searchTerm;
            tbSearchText.SelectAll();
            _vm.ExecuteSearchCommand.Execute(searchTerm);
        }
    }

    /// <summary>
    /// The cast selects the Window overload, because a bare null would match both the Window and
    /// string constructors.
    /// </summary>
    public ProviderSearchDialog() : this((System.Windows.Window)null)
    {

    }
    #endregion

    #region public methods
    /// <summary>
    /// Scrolls the results grid to the item with the given 0-based index
    /// </summary>
    /// <param name="ind">the 0-based index (relative to the Search Provider Results variable) of the item we want to scroll to</param>
    public void ScrollResultsToItemAtIndex(int ind)
    {
        if (_sv == null)
            _sv = UiUtil.FindChildOfType<ScrollViewer>(dgSearchResults);

        // The index itself is used as the vertical offset; when no viewer was found the call is
        // skipped.
        _sv?.ScrollToVerticalOffset(ind);
    }
    #endregion

    #region REGION XAML event handlers
    private void _handleSearchResultDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Saves the bound current selection, not the sender, through SaveCommand.
        _vm.SaveCommand.Execute(_vm.SelectedSearchResult);
    }
    #endregion

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // Returns focus to the search box after a search, so the arrow and page keys keep reaching
        // TextBox_PreviewKeyDown.
        tbSearchText.Focus();
    }

    private void DataGridRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Flags the pick as the user's own before the row press changes the selection.
        _vm.ItemManuallySelected = true;
    }

    private void EnumSelector_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Runs the search-box navigation, then marks every key handled, including keys that
        // handler passed on, so none reach the selector itself.
        TextBox_PreviewKeyDown(sender, e);
        e.Handled = true;
    }

    private void EnumSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Sends focus back to the search box after a choice, so keyboard navigation stays there.
        tbSearchText.Focus();
    }

    /// <summary>
    /// The handler for user key presses while the focus is stil on the Search box. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Before any search there are no results, so every key passes to the box unhandled.
        if (_vm.SearchResults == null)
            return;

        // Assume the key is a navigation key; the default branch undoes this so ordinary typing
        // still reaches the box.
        e.Handled = true;

        switch (e.Key)
        {
            case Key.Up:
                // Stops at the top row instead of going to -1.
                if (_vm.SelectedResultIndex != 0)
                    _vm.SelectedResultIndex--;
                break;
            case Key.Down:
                if (_vm.SearchResults == null)
                    break;
                // Stops at the last row.
                if (_vm.SelectedResultIndex != _vm.SearchResults.Count - 1)
                    _vm.SelectedResultIndex++;
                break;
            case Key.PageUp:
                // Example: at index 5, PageUp gives max(0, 5 - 9) = 0.
                _vm.SelectedResultIndex = Math.Max(0, _vm.SelectedResultIndex - PAGE_KEY_INTERVAL);
                break;
            case Key.PageDown:
                // Example: with 20 results at index 15, PageDown gives min(19, 24) = 19.
                _vm.SelectedResultIndex = Math.Min(_vm.SearchResults.Count - 1, _vm.SelectedResultIndex + PAGE_KEY_INTERVAL);
                break;
            default:
                e.Handled = false;
                break;
        }

        // scroll the search results area to the new selected item's index if the user
        // manually changed the index
        if (e.Handled)
        {
            ScrollResultsToItemAtIndex(_vm.SelectedResultIndex);
            _vm.ItemManuallySelected = true;
        }
    }

    /// <summary>
    /// Explicit interface members forward to the Window's own Show and ShowDialog.
    /// </summary>
    void IDialogView.Show()
    {
        Show();
    }

    bool? IDialogView.ShowDialog()
    {
        return this.ShowDialog();
    }

}
