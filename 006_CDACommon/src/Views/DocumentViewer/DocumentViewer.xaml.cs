/*
 * Shows a flattened document (its DataContext, a FlatCcda) in the browser control: the browser
 * follows the FlatCcda's Address, and a list beside it shows or hides each section.
 */
using CDACommon.Document;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CDACommon.Views.DocumentViewer
{
  public partial class DocumentViewer : UserControl, IDisposable
  {
    public DocumentViewer()
    {
      InitializeComponent();
      DataContextChanged += (s, e) =>
      {
        if (e.OldValue is FlatCcda old)
          old.PropertyChanged -= _flatDoc_PropertyChanged;
        if (e.NewValue is FlatCcda doc)
        {
          doc.PropertyChanged += _flatDoc_PropertyChanged;
          Webctl.Navigate(doc.Address);
        }
      };
    }

    private void _flatDoc_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(FlatCcda.Address))
        Webctl.Navigate(((FlatCcda)sender).Address);
    }

    public void Dispose() => Webctl.Dispose();
  }
}
