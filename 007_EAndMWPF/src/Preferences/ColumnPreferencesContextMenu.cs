/*
 * Shows a context menu on a RadGridView header that lists the grid's columns for showing or
 * hiding, with OK and reset-to-defaults buttons. Opening finds the grid from the header cell the
 * menu sits on, starts deferred saving on the preference service and fills the column selector,
 * leaving out permanent columns. OK only closes the menu. Reset marks the menu as resetting, asks
 * the service to reset and save defaults, then closes. Closing forgets the grid and ends deferred
 * saving, passing false after a reset and true otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.UI;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace EAndMWPF.Preferences
    {
    /// <summary>
    /// Context menu for changing grid column visibility and settings reset.
    /// This context menu is generic and can be re-used on any other grid.
    /// </summary>
    [TemplatePart(Name = "PART_ColumnSelector", Type = typeof(ItemsControl))]
    [TemplatePart(Name = "PART_ButtonReset", Type = typeof(Button))]
    [TemplatePart(Name = "PART_ButtonOK", Type = typeof(Button))]
    public class ColumnPreferencesContextMenu : ContextMenu
        {
        /// <summary>
        /// Opened starts each use of the menu and Closed ends it, so these two handlers must stay
        /// attached for deferred saving to begin and end.
        /// </summary>
        public ColumnPreferencesContextMenu()
            {
            Opened += _columnPreferencesContextMenu_Opened;
            Closed += _columnPreferencesContextMenu_Closed;
            }

        /// <summary>
        /// Defaults to an empty string, and its entries are compared against column Header text
        /// rather than UniqueName.
        /// </summary>
        public static readonly DependencyProperty PermanentColumnsProperty = DependencyProperty.Register("PermanentColumns", typeof(string), typeof(ColumnPreferencesContextMenu), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Get or set column names that should always be visible, semi-colon delimited (;)
        /// </summary>
        public string PermanentColumns
            {
            get
                {
                return (string)GetValue(PermanentColumnsProperty);
                }
            set
                {
                SetValue(PermanentColumnsProperty, value);
                }
            }

        public static readonly DependencyProperty PreferenceServiceProperty = DependencyProperty.Register("PreferenceService", typeof(IPreferenceService), typeof(ColumnPreferencesContextMenu), new PropertyMetadata(null));

        /// <summary>
        /// Preference service (should be one per application, sharable).
        /// </summary>
        public IPreferenceService PreferenceService
            {
            get
                {
                return (IPreferenceService)GetValue(PreferenceServiceProperty);
                }
            set
                {
                SetValue(PreferenceServiceProperty, value);
                }
            }

        /// <summary>
        /// OK button click; save and close the menu.
        /// </summary>
        public void HandleOk(object sender, RoutedEventArgs e)
            {
            // The null check is needed because the template's OK command calls this with null
            // arguments.
            if (e != null) e.Handled = true;

            // Closing fires the Closed handler, which passes true to DeferSaveEnd because Opened
            // cleared _resetting.
            IsOpen = false;
            }

        /// <summary>
        /// Handle reset to defaults button click
        /// </summary>
        public void HandleResetDefaults (object sender, RoutedEventArgs e)
            {
            try
                {
                if (e != null) e.Handled = true;
                var prefs = PreferenceService;
                // With no preference service, or no grid captured by Opened, the method returns
                // early and the menu stays open.
                if (prefs == null) return;
                var grid = _targetGrid;
                if (grid == null) return;

                // This must be set before IsOpen is cleared, because the Closed handler reads it
                // to pass false to DeferSaveEnd.
                _resetting = true;

                prefs.ResetAndSaveDefaults(grid);
                IsOpen = false;
                }
            catch (Exception exc)
                {
                MessageService.ErrorMessage(exc, "Error handling Reset to Defaults command");
                }
            }

        /// <summary>
        /// Set by Opened and cleared by Closed, so reset only acts while the menu is open on a grid
        /// header.
        /// </summary>
        private RadGridView _targetGrid = null;
        private Button _btnReset;
        private Button _btnOk;
        private ItemsControl _columnPresenter;
        /// <summary>
        /// Set by HandleResetDefaults, cleared on each Opened and read by Closed.
        /// </summary>
        private bool _resetting;

        public override void OnApplyTemplate ()
            {
            base.OnApplyTemplate ();

            // Missing template parts are tolerated: each one is cast with as, and any null part is
            // skipped below.
            _columnPresenter = GetTemplateChild ("PART_ColumnSelector") as ItemsControl;
            _btnOk = GetTemplateChild ("PART_ButtonOK") as Button;
            _btnReset = GetTemplateChild ("PART_ButtonReset") as Button;

            // The buttons are wired through commands that call the handlers with a null sender and
            // null arguments.
            if (_btnOk != null)
                _btnOk.Command = new CommandRelay (x => HandleOk (null, null), x => true);
            if (_btnReset != null)
                _btnReset.Command = new CommandRelay (x => HandleResetDefaults (null, null), x => true);
            }

        private void _columnPreferencesContextMenu_Closed(object sender, RoutedEventArgs e)
            {
            try
                {
                _targetGrid = null;

                // With no preference service nothing is ended. Otherwise the flag passed is false
                // after a reset and true for any other close.
                PreferenceService?.DeferSaveEnd(!_resetting);
                }
            catch (Exception exc)
                {
                MessageService.ErrorMessage(exc, "Error closing column preferences context menu");
                }
            }

        private void _columnPreferencesContextMenu_Opened(object sender, RoutedEventArgs e)
            {
            try
                {
                var menu = (ColumnPreferencesContextMenu)sender;

                // Placed anywhere but a grid header cell, the menu returns here, so no grid is
                // captured and DeferSaveBegin is not called.
                var header = menu.PlacementTarget as GridViewHeaderCell;
                if (header == null) return;

                _targetGrid = header.ParentDataControl as RadGridView;
                if (_targetGrid == null)
                    {
                    // Breaks into an attached debugger when the header's parent control is not a
                    // RadGridView; without a debugger it just returns.
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    return;
                    }

                // Cleared on every open, so a reset from an earlier opening does not affect how
                // this one closes.
                _resetting = false;

                PreferenceService?.DeferSaveBegin();

                // Get column names to ignore.
                var skipColumnsWithHeader = (PermanentColumns ?? "").Split(';');

                // Columns whose Header text matches a permanent entry are left out. The list is a
                // fixed array taken at open time, so columns added later do not appear until the
                // next open.
                if (_columnPresenter != null)
                    _columnPresenter.ItemsSource =
                        _targetGrid.Columns
                        .Cast<Telerik.Windows.Controls.GridViewColumn>()
                        .Where(x => !skipColumnsWithHeader.Any(s => s.EqualsI(x.Header?.ToString())))
                        .ToArray();
                }
            catch (Exception exc)
                {
                MessageService.ErrorMessage(exc, "Error opening column preferences context menu");
                }
            }
        }
    }
