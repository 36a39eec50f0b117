/*
 * Attaches a preference service to the E&M grid and tracks the view model through
 * DataContextChanged. It turns a left click anywhere on a row into a toggle of that option's
 * IsActivated flag, while grid selection itself is blocked.
 */
using EAndMWPF.Preferences;
using EAndMWPF.ViewModel;
using RENSAVIO.Common.Util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace EAndMWPF.Views
{
    public partial class EMView : UserControl
    {
        private IPreferenceService _prefService;
        private EMViewModel _vm;

        public EMView(IPreferenceService prefService)
        {
            InitializeComponent();
            SetPreferenceService(prefService);

            DataContextChanged += _eMView_DataContextChanged;
        }

        [Obsolete("Designer use only")]
        public EMView()
        {
            InitializeComponent();
            DataContextChanged += _eMView_DataContextChanged;
        }

        public IPreferenceService CurrentPreferenceService => _prefService;

        public void SetPreferenceService(IPreferenceService prefService)
        {
            _prefService = prefService;
            // The column header menu shows and hides columns and resets the layout through it.
            ((ColumnPreferencesContextMenu)Resources["ColumnMenu"]).PreferenceService = prefService;
            // The grid is attached whenever a service is set, so a service passed in later is also
            // wired to rgvEM.
            _prefService.AttachTo(rgvEM);
        }

        private void _eMView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any data context that is not an EMViewModel leaves _vm null, and row clicks then do
            // nothing.
            _vm = e.NewValue as EMViewModel;
        }

        private void GridViewRow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (_vm == null) return;
            if (_vm.ReadOnlyMode) return;

            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The row style and the alternate row style both wire this handler, so sender
                    // is a GridViewRow. If a row holds something other than an EMOption, the cast
                    // throws and the error is reported below.
                    var row = (GridViewRow)sender;
                    var rowEmOption = (EMOption)row.DataContext;
                    rowEmOption.IsActivated = !rowEmOption.IsActivated;

                    // Marking the click handled keeps the grid from processing it as its own
                    // selection or cell click.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                RENSAVIO.Common.Service.Message.MessageService.ErrorMessage(ex, "Error handling E&M grid row PreviewMouseDown");
            }
        }

        private void RadGridView_SelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            // Any selection that would add items is cancelled, so no row ever shows as selected;
            // the checkbox column shows the choice instead.
            if (e.AddedItems.Count != 0)
                e.Cancel = true;
        }
    }
}
