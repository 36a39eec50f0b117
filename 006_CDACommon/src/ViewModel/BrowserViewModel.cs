/*
 * Holds an HTML string for binding and raises PropertyChanged only when the value actually
 * changes.
 */
using System.ComponentModel;

namespace CDACommon.ViewModel
{
  public class BrowserViewModel : INotifyPropertyChanged
  {
    string _myHtml = default(string);
    public string MyHtml
    {
      get
      {
        return _myHtml;
      }
      set
      {
        // Setting the same string again raises no notification.
        if (_myHtml != value)
        {
          _myHtml = value;
          this.RaisePropertyChanged("MyHtml");

        }
      }
    }
    public event PropertyChangedEventHandler PropertyChanged;
    private void RaisePropertyChanged(string propertyName)
    {
      this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
