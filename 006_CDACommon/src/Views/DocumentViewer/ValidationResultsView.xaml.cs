/*
 * Shows a ValidationReport (its DataContext): errors and warnings grouped by rule, and the
 * selected failure's rule, location, test and the document's XML at that location.
 */
using System.Windows;

namespace CDACommon.Views.DocumentViewer
{
  public partial class ValidationResultsView : Window
  {
    public ValidationResultsView()
    {
      InitializeComponent();
    }
  }
}
