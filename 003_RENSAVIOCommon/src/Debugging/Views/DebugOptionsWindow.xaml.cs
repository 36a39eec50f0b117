/*
 * A WPF window holding the debug options panel, bound to a DebugOptionsViewModel whose owner is
 * this window, so Close and Add Logger act on it; its constructor then writes a debug log entry
 * recording that it was created.
 */
using System.Windows;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Debugging.Views
{
  /// <summary>
  /// Interaction logic for DebugOptionsWindow.xaml
  /// </summary>
  public partial class DebugOptionsWindow : Window
  {
    public DebugOptionsWindow()
    {
      this.InitializeComponent();
      DataContext = new DebugOptionsViewModel { Owner = this };

      LogService.Debug("Creating DebugOptionsWindow");
    }
  }
}
