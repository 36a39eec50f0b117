/*
 * Code-behind for the add-logger window: logs its creation, then loads the XAML layout; whoever
 * opens it sets the view model.
 */
using System.Windows;
using System.Windows.Controls;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Debugging.Views {
    /// <summary>
    /// Interaction logic for AddLoggerWindow.xaml
    /// </summary>
    public partial class AddLoggerWindow: Window {
        public AddLoggerWindow() {
            LogService.Debug("Creating AddLoggerWindow");
            InitializeComponent();
        }
    }
}
