/*
 * Edits the ordering provider and the person who administered a given vaccination. Each text box
 * shows the bound person's name one way only, so typed text never reaches the view-model directly.
 * When a box loses focus, its handler compares the text with the current person. It clears the
 * person on blank text or runs the search command with the text, then rewrites the box from
 * whatever the view-model now holds. The view-model arrives through DataContextChanged. A flag set
 * by the host window's Closing event, hooked on load, turns the lookups off while the window
 * closes.
 */
using NorroTec.Base;
using NorroTec.Interface.View;
using NorroTec.Model;
using NorroTec.ViewModel;
using RENSAVIO.Common.Extensions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace NorroTec.View;

/// <summary>
/// Interaction logic for VaccineEditCurrentView.xaml
/// </summary>
public partial class VaccineEditCurrentView : VaccineEditPanelViewBase
{
    /// <summary>
    /// Set once and never cleared in this class.
    /// </summary>
    private bool _closingEventReceived = false;  //this keeps track of whether the Window has a value to communicate, if closing calls lost focus
    /// <summary>
    /// Null whenever the data context is not a VaccineEditPanelCurrentViewModel; the lost-focus
    /// handlers then do nothing.
    /// </summary>
    private VaccineEditPanelCurrentViewModel _vm;

    public VaccineEditCurrentView()
    {
        InitializeComponent();
        // Subscribed in the constructor so that a data context assigned or inherited later is
        // still caught.
        DataContextChanged += _vaccineEditCurrentView_DataContextChanged;
        txtOrderingProvider.Focus();
    }
    #region event handlers
    private void _hostWindow_Closing(object sender, CancelEventArgs e)
    {
        _closingEventReceived = true;
    }

    /// <summary>
    /// Focus resting on a button whose content reads Cancel counts as a cancel click. When focus
    /// leaves a text box for that button, the lookup is skipped, so cancelling does not start a
    /// search first.
    /// </summary>
    private bool _userClickedCancelButton()
    {
        var focusedItem = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this));

        if (focusedItem is Button btn && (btn.Content?.ToString() == "Cancel"))
            return true;
        return false;
    }
    
    private void _vaccineEditCurrentView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        _vm = e.NewValue as VaccineEditPanelCurrentViewModel;
    }

    /// <summary>
    /// Both focus events select all the text, so typing replaces the current name.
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

    private void txtAdministeredBy_LostFocus(object sender, RoutedEventArgs e)
    {
        // Skips the lookup when there is no view-model, while the window is closing, or when focus
        // went to Cancel.
        if (_vm is null || _closingEventReceived || _userClickedCancelButton())
            return;

        var txtdocBy = txtAdministeredBy.Text;

        // Blank text clears a person who is set. Blank text with no person set falls to the next
        // branch, because "" differs from a null name, and the search runs with that text.
        if (string.IsNullOrWhiteSpace(txtdocBy) && _vm.AdministeredBy is not null)
        {
            _vm.AdministeredBy = null;
            txtAdministeredBy.Clear();
        }
        else if (txtdocBy != _vm.AdministeredBy?.Name)
        {
            // The search runs only if the command accepts this text.
            if (_vm.SearchForAdministeredByPerson.CanExecute(txtdocBy))
                _vm.SearchForAdministeredByPerson.Execute(txtdocBy);

            // After the search, the box is made to match the view-model: the chosen person's name,
            // or empty if nobody is set, so unmatched text never stays behind.
            if (txtAdministeredBy.Text != _vm.AdministeredBy?.Name)
            {
                if(_vm.AdministeredBy is null)
                    txtAdministeredBy.Clear();
                else
                    txtAdministeredBy.Text = _vm.AdministeredBy.Name;
            }
        }
    }

    private void txtOrderingProvider_LostFocus(object sender, RoutedEventArgs e)
    {
        // Skips the lookup when there is no view-model or once the window is closing.
        if (_vm is null || _closingEventReceived)
            return;

        var txtOrderingProvText = txtOrderingProvider.Text;

        if (string.IsNullOrWhiteSpace(txtOrderingProvText) && _vm.OrderingProvider is not null)
        {
            _vm.OrderingProvider = null;
            txtOrderingProvider.Clear();
        }

        // There is no else after the clear. After an empty box clears the provider, both sides are
        // "" and this returns. Example: "Smith" typed while the provider is named "Smith" returns
        // here, while "Sm" goes on to the search.
        if (txtOrderingProvText == (_vm.OrderingProvider?.Name ?? ""))
            return;

        if (_vm.SearchForOrderingProviderCommand.CanExecute(txtOrderingProvText))
            _vm.SearchForOrderingProviderCommand.Execute(txtOrderingProvText);

        // Same resync as the administered-by box: show the provider's name, or nothing.
        if (txtOrderingProvider.Text != _vm.OrderingProvider?.Name)
        {
            if(_vm.OrderingProvider is null)
                txtOrderingProvider.Text = string.Empty;
            else
                txtOrderingProvider.Text = _vm.OrderingProvider.Name;
        }
    }

    private void VaccineEditPanelViewBase_Loaded(object sender, RoutedEventArgs e)
    {
        //we manually set the focus here because the default focus (if left to the view) was the cancel button, which is not ideal UI
        FocusManager.SetFocusedElement(txtOrderingProvider, txtOrderingProvider);

        //we need to subscribe to the parent window's ClosingEvent is it's not modal
        //some code paths call VaccineEditPanel.ShowDialog(), which won't attach the view to the Window (e.g. FENBEBEX)
        var hostWindow = Telerik.Windows.Controls.ParentOfTypeExtensions.ParentOfType<Window>(this);
        // Null when the panel has no Window ancestor; the closing flag then never gets set.
        if (hostWindow != null)
            hostWindow.Closing += _hostWindow_Closing;
    }
    #endregion
}
