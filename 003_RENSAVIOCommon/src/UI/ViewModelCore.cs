/*
 * Minimal INotifyPropertyChanged base whose public NotifyPropertyChanged raises PropertyChanged
 * for a given name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RENSAVIO.Common.UI
{
  /// <summary>
  ///   Our base ViewModel class ensuring the PropertyChanged event is fired.
  /// </summary>
  public abstract class ViewModelCore : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
    {
      // With no subscribers the event is null and nothing happens.
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
