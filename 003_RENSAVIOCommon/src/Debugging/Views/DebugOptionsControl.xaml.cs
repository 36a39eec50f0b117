/*
 * Code-behind for the debug options panel; it only loads the layout, whose bindings match
 * DebugOptionsViewModel.
 */
using System.Windows.Controls;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Debugging.Views {
	/// <summary>
	/// Interaction logic for DebugOptionsControl.xaml
	/// </summary>
	public partial class DebugOptionsControl: UserControl {
		public DebugOptionsControl() {
            InitializeComponent();
		}
	}
}
