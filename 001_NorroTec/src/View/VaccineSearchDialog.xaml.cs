/*
 * Shows a modal vaccine search window. A view model runs the search and holds the results, the
 * selection and the cancel state, while this code-behind only passes keyboard and mouse input to
 * it. The constructor picks an owner window, builds the view model from the scope and the first
 * term, and runs the search at once, so results are there when the window opens. Arrow and page
 * keys in the search box move the view model's selected index and then scroll the grid to that
 * row. Row clicks and key moves both mark the selection as manual. Callers use Present, which
 * blocks until the window closes, and then read Canceled, Scope and SelectedVaccine.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Interface.ViewModel;
using NorroTec.Model;
using NorroTec.ViewModel;
using NorroTec.Util;
using RENSAVIO.Common.Extensions;
using System;

namespace NorroTec.View
{
  /// <summary>
  /// Interaction logic for VaccineSearchDialog.xaml
  /// </summary>
  public partial class VaccineSearchDialog : BaseDialogView, ISearchView
  {
    /// <summary>
    /// Number of rows that PageUp or PageDown moves the selection; from index 3, PageDown lands on
    /// 12 unless the list ends sooner.
    /// </summary>
    private const int PAGE_KEY_INTERVAL = 9;

    public VaccineSearchDialog(Window owner) : this(VaccineSearchScope.All, null, owner) {}
    public VaccineSearchDialog(VaccineSearchScope scope, string searchTerm, Window owner = null)
    {
      // With no owner given, the dialog falls back to AttachToProcessMainWindow.
      if (owner != null)
        Owner = owner;
      else
        this.AttachToProcessMainWindow();

      InitializeComponent();
      tbSearchText.Focus();

      // The view model receives this dialog as its view, so it can call back into it.
      _vm = new VaccineSearchViewModel(this, searchTerm, scope);
      Context = _vm;

      // A given term is pre-selected, so the first keystroke replaces it.
      if (searchTerm != null)
      {
        tbSearchText.Text = searchTerm;
        tbSearchText.SelectAll();
      }
      // The search runs right away, even when the term is empty or null.
      _vm.ExecuteSearchCommand.Execute(null);
    }
    /// <summary>
    /// A null literal cannot convert to the enum, so it binds to the Window overload: scope All, no
    /// term, attached to the main window.
    /// </summary>
    public VaccineSearchDialog() : this(null) {}

    /// <summary>
    /// Found on the first scroll and then cached.
    /// </summary>
    private ScrollViewer _sv;
    private ISearchViewModel<VaccineSearchResult> _vm;

    public bool Canceled  => _vm.Canceled;
    /// <summary>
    /// The cast holds because the constructor always stores a VaccineSearchViewModel in _vm.
    /// </summary>
    public VaccineSearchScope Scope => ((VaccineSearchViewModel)_vm).Scope;
    public VaccineSearchResult SelectedVaccine => _vm.SelectedSearchResult;


    /// <summary>
    /// A null term becomes empty before the constructor sees it, so the constructor's pre-fill step
    /// always runs here.
    /// </summary>
    public static VaccineSearchDialog Present(VaccineSearchScope scope, string searchTerm = null, Window owner = null)
    {
      searchTerm = searchTerm ?? string.Empty;
      var  d = new VaccineSearchDialog(scope, searchTerm, owner);
      d.ShowDialog();
      return d;
    }
    public static VaccineSearchDialog Present(DesignSettings ds, string searchTerm = null, Window owner = null) => Present(ds.DefaultVaccineSearch, searchTerm, owner);

    /// <summary>
    /// The index is passed straight in as the vertical offset, which lines up with rows only while
    /// the grid scrolls by item and not by pixel.
    /// </summary>
    public void ScrollResultsToItemAtIndex(int ind)
    {
      if (_sv == null)
        _sv = dgSearchResults.FindChildOfType<ScrollViewer>();
      // If the grid has no scroll viewer yet, nothing scrolls and the lookup is tried again on the
      // next call.
      _sv?.ScrollToVerticalOffset(ind);
    }

    void IDialogView.Show() => Show();
    bool? IDialogView.ShowDialog() => ShowDialog();

    private void _handleSearchResultDoubleClick(Object sender, MouseButtonEventArgs e)
    {
      // it's the sender that checks for conditions, i.e., if the dbl click is on a row the vm computes 'Save' as enabled
      _vm.SaveCommand.Execute(_vm.SelectedSearchResult);
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // nothing is currently done internally with this button, but the 'cancel' value is being returned when this closes...
      tbSearchText.Focus();
    }

    private void DataGridRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Runs in the preview phase, so the flag is set before the clicked row's selection changes.
      _vm.ItemManuallySelected = true;
    }

    /// <summary>
    /// Keys in the scope selector reuse the search box navigation, but every key is then swallowed,
    /// navigation or not, so the selector never handles keys itself.
    /// </summary>
    private void EnumSelector_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      TextBox_PreviewKeyDown(sender, e);
      e.Handled = true;
    }

    /// <summary>
    /// Sends focus back to the search box after a scope change, so typing can go on.
    /// </summary>
    private void EnumSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      tbSearchText.Focus();
    }
    
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // With no results nothing is marked handled, so every key reaches the text box.
      if (_vm.SearchResults == null)
        return;

      // Assume the key is handled; the default case clears this for any key other than the four
      // navigation keys.
      e.Handled = true;
      switch (e.Key)
      {
        case Key.Up:
          // Stops at the first row; index 0 stays at 0.
          if (_vm.SelectedResultIndex != 0)
            _vm.SelectedResultIndex--;
          break;
        case Key.Down:
          if (_vm.SearchResults == null) break;
          // Stops at the last row; with 5 results, index 4 stays at 4.
          if (_vm.SelectedResultIndex != _vm.SearchResults.Count - 1)
            _vm.SelectedResultIndex++;
          break;
        case Key.PageUp:
          // Clamps at 0: from index 4, Max(0, -5) gives 0.
          _vm.SelectedResultIndex = Math.Max(0, _vm.SelectedResultIndex - PAGE_KEY_INTERVAL);
          break;
        case Key.PageDown:
          // Clamps at the last row: with 20 results at index 15, Min(19, 24) gives 19; an empty
          // list gives -1, which is no selection.
          _vm.SelectedResultIndex = Math.Min(_vm.SearchResults.Count - 1, _vm.SelectedResultIndex + PAGE_KEY_INTERVAL);
          break;
        default:
          e.Handled = false;
          break;
      }

      if (e.Handled)
      {
        // Every navigation key scrolls the grid, so the new row comes into view.
        ScrollResultsToItemAtIndex(_vm.SelectedResultIndex);
        _vm.ItemManuallySelected = true;
      }
    }
  }
}
