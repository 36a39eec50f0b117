/*
 * A WPF window holding an empty grid; its constructor loads the markup and then writes a debug log
 * entry recording that it was created.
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

      LogService.Debug("Creating DebugOptionsWindow");
    }
  }
}
