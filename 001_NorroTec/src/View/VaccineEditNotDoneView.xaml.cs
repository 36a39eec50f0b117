/*
 * Edits a vaccination that was not given, recording only who documented it and the event date. On
 * load it moves focus onward from the date picker and hooks the host window's Closing event. When
 * the documented-by box loses focus, its text is resolved through the view-model's search command.
 * The lookup is skipped when there is no view-model, while the window is closing, or when focus
 * went to Cancel.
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
/// Interaction logic for VaccineEditNotDoneView.xaml
/// </summary>
public partial class VaccineEditNotDoneView : VaccineEditPanelViewBase
{
    /// <summary>
    /// Set by the host window's Closing event and never cleared here.
    /// </summary>
    private bool _closingEventReceived = false;  //this keeps track of whether the Window has a value to communicate, if closing calls lost focus
    /// <summary>
    /// Null unless the data context is a VaccineEditPanelNotDoneViewModel; the lost-focus handler
    /// then returns early.
    /// </summary>
    private VaccineEditPanelNotDoneViewModel _vm;

    public VaccineEditNotDoneView()
    {
        InitializeComponent();
        DataContextChanged += _vaccineEditHistoricalView_DataContextChanged;
        Loaded += _vaccineEditHistoricalView_Loaded;
    }

    #region event handlers
    private void _hostWindow_Closing(object sender, CancelEventArgs e)
    {
        _closingEventReceived = true;
    }

    /// <summary>
    /// A focused button showing Cancel counts as a cancel click, so leaving the box for it runs no
    /// search.
    /// </summary>
    private bool _userClickedCancelButton()
    {
        var focusedItem = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this));

        if (focusedItem is Button btn && (btn.Content?.ToString() == "Cancel"))
            return true;
        return false;
    }

    private void _vaccineEditHistoricalView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = e.NewValue as VaccineEditPanelNotDoneViewModel;
    }

    private void _vaccineEditHistoricalView_Loaded(object sender, RoutedEventArgs e)
    {
        FocusManager.SetFocusedElement(dtpEventDate, dtpEventDate);
        dtpEventDate.MoveFocus(new(FocusNavigationDirection.Next));
        // Null when the panel has no Window ancestor; then the closing flag is never set.
        var hostWindow = Telerik.Windows.Controls.ParentOfTypeExtensions.ParentOfType<Window>(this);
        if (hostWindow != null)
            hostWindow.Closing += _hostWindow_Closing;
    }

    /// <summary>
    /// Selecting all on focus lets a newly typed name replace the old one.
    /// </summary>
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
        if (_vm is null || _closingEventReceived || _userClickedCancelButton())
            return;

        var txtdocBy = txtDocumentedBy.Text;

        // Example: the box holds "Lee" and DocumentedBy is Lee. Emptying the box sets DocumentedBy
        // to null. Typing "Le" instead differs from the name, so the search runs.
        if (string.IsNullOrWhiteSpace(txtdocBy) && _vm.DocumentedBy is not null)
        {
            _vm.DocumentedBy = null;
            txtDocumentedBy.Clear();
        }
        else if (txtdocBy != _vm.DocumentedBy?.Name)
        {
            if (_vm.SearchForDocumentedByPerson.CanExecute(txtdocBy))
                _vm.SearchForDocumentedByPerson.Execute(txtdocBy);

            // Resync so the box shows only the name the search left in DocumentedBy, or nothing.
            if (txtDocumentedBy.Text != _vm.DocumentedBy?.Name)
            {
                if (_vm.DocumentedBy is null)
                    txtDocumentedBy.Text = string.Empty;
                else
                    txtDocumentedBy.Text = _vm.DocumentedBy.Name;
            }
        }
    }
    #endregion
}
