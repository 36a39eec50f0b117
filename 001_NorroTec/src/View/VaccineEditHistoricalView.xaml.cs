/*
 * Edits a historical vaccination: who documented it, the event date, the location and the notes.
 * The documented-by and location boxes show the bound name one way only. On losing focus, each box
 * clears the selection, runs its search command with the typed text, or leaves things alone, then
 * resets the box from the view-model. The location type is chosen with two radio buttons or the up
 * and down keys in the location box. For the Outside type, the location lookup is skipped. A flag
 * from the host window's Closing event and a check for focus on Cancel stop the lookups while the
 * user is leaving.
 */
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBox = System.Windows.Controls.TextBox;

namespace NorroTec.View;

/// <summary>
/// Interaction logic for VaccineEditHistoricalView.xaml
/// </summary>
public partial class VaccineEditHistoricalView : VaccineEditPanelViewBase
{
    /// <summary>
    /// Set by the host window's Closing event and never cleared here.
    /// </summary>
    private bool _closingEventReceived = false;  //this keeps track of whether the Window has a value to communicate, if closing calls lost focus
    /// <summary>
    /// Captured from DataContextChanged; null when the context is another type.
    /// </summary>
    private VaccineEditPanelHistoricalViewModel _vm;

    public VaccineEditHistoricalView()
    {
        InitializeComponent();
        DataContextChanged += _vaccineEditHistoricalView_DataContextChanged;
        Loaded+= _vaccineEditHistoricalView_Loaded;
    }

    #region event handlers
    private void _hostWindow_Closing(object sender, CancelEventArgs e)
    {
        _closingEventReceived = true;
    }

    private bool _userClickedCancelButton()
    {
        var focusedItem = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this));

        if (focusedItem is Button btn && (btn.Content?.ToString() == "Cancel"))
            return true;
        return false;
    }

    private void _vaccineEditHistoricalView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = e.NewValue as VaccineEditPanelHistoricalViewModel;
    }

    private void _vaccineEditHistoricalView_Loaded(object sender, RoutedEventArgs e)
    {

        //we manually set the focus here because the default focus (if left to the view) was the cancel button, which is not ideal UI
        if (_vm?.IsEdit ?? false)
        {
            txtAdminNotes.Focus();
            txtAdminNotes.CaretIndex = (txtAdminNotes.Text?.Length ?? 0) + 1;
        }
        else
        {
            FocusManager.SetFocusedElement(dtpEventDate, dtpEventDate);
            dtpEventDate.MoveFocus(new(FocusNavigationDirection.Next));
        }

        // Looked up at load, because the panel is not inside a window until it is placed.
        var hostWindow = Telerik.Windows.Controls.ParentOfTypeExtensions.ParentOfType<Window>(this);
        if (hostWindow != null)
            hostWindow.Closing += _hostWindow_Closing;
    }

    /// <summary>
    /// The radio buttons never keep focus: it passes straight on. The type is changed by the mouse
    /// handler or by the arrow keys in the location box.
    /// </summary>
    private void esLocationType_GotFocus(object sender, RoutedEventArgs e)
    {
        ((System.Windows.FrameworkElement)sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
    }

    /// <summary>
    /// Runs on the preview mouse press and sets the type according to which button was hit. It
    /// moves focus to the location name and marks the press handled, so the button's own click
    /// never runs. IsChecked then follows only the LocationType style triggers.
    /// </summary>
    private void esLocationType_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender == chkIsGarralinLocation)
            _vm.LocationType = NorroTec.Model.HistoricalLocation.GARRALIN;
        else if (sender == chkIsOutsideLocation)
            _vm.LocationType = NorroTec.Model.HistoricalLocation.Outside;

        txtLocationName.Focus();
        e.Handled = true;
    }

    private void TextBox_GotFocus(object sender, RoutedEventArgs e)
    {
        var txt = sender as TextBox;
        txt?.SelectAll();
    }

    private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        TextBox_GotFocus(sender, null);
    }

    private void txtDocumentedBy_LostFocus(object sender, RoutedEventArgs e)
    {
        // Same steps as the other people boxes: clear on blank text, otherwise search when the
        // text differs from the documented person's name, then reset the box to the result.
        if (_vm is null || _closingEventReceived || _userClickedCancelButton())
            return;

        var txtdocBy = txtDocumentedBy.Text;

        if (string.IsNullOrWhiteSpace(txtdocBy) && _vm.DocumentedBy is not null)
        {
            _vm.DocumentedBy = null;
            txtDocumentedBy.Clear();
        }
        else if (txtdocBy != _vm.DocumentedBy?.Name)
        {
            if (_vm.SearchForDocumentedByPerson.CanExecute(txtdocBy))
                _vm.SearchForDocumentedByPerson.Execute(txtdocBy);

            if (txtDocumentedBy.Text != _vm.DocumentedBy?.Name)
            {
                if (_vm.DocumentedBy is null)
                    txtDocumentedBy.Text = string.Empty;
                else
                    txtDocumentedBy.Text = _vm.DocumentedBy.Name;
            }
        }
    }

    private void txtLocationName_LostFocus(object sender, RoutedEventArgs e)
    {
        // For Outside, the typed name is left as it is, with no lookup or reset.
        if (_vm?.LocationType is NorroTec.Model.HistoricalLocation.Outside)
            return;

        if (_vm is null || _closingEventReceived || _userClickedCancelButton())
            return;

        var txtLocNameText = txtLocationName.Text;

        // Unlike the people boxes, blank text with no location set does nothing, because the
        // search branch requires non-blank text.
        if (string.IsNullOrWhiteSpace(txtLocNameText) && _vm.SelectedLocation is not null)
        {
            _vm.SelectedLocation = null;
            txtLocationName.Clear();
        }
        else if (!string.IsNullOrWhiteSpace(txtLocNameText) && txtLocNameText != _vm.SelectedLocation?.Name)
        {
            if (_vm.SearchForLocationCommand.CanExecute(txtLocNameText))
                _vm.SearchForLocationCommand.Execute(txtLocNameText);

            // Reset the box to the chosen location's name, or to empty if none is set.
            if (txtLocationName.Text != _vm.SelectedLocation?.Name)
            {
                // SetCurrentValue keeps the style's binding, which a local value would shadow.
                if(_vm.SelectedLocation is null)
                    txtLocationName.SetCurrentValue(TextBox.TextProperty, string.Empty);
                else
                    txtLocationName.SetCurrentValue(TextBox.TextProperty, _vm.SelectedLocation.Name);
            }
        }
    }

    private void txtLocationName_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Down moves from the first type to Outside and Up moves back. A press at either end
        // changes nothing. All up and down presses are marked handled, so the box's own handling
        // of them is suppressed.
        if (e.Key == Key.Up || e.Key == Key.Down)
        {
            if (_vm.LocationType is NorroTec.Model.HistoricalLocation.GARRALIN && e.Key == Key.Down)
                _vm.LocationType = NorroTec.Model.HistoricalLocation.Outside;
            else if (_vm.LocationType is NorroTec.Model.HistoricalLocation.Outside && e.Key == Key.Up)
                _vm.LocationType = NorroTec.Model.HistoricalLocation.GARRALIN;

            e.Handled = true;
        }
    }
    #endregion
}
