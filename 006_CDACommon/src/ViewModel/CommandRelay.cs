/*
 * Turns a pair of delegates into a WPF ICommand. Its CanExecuteChanged fires both on WPF's general
 * requery and when chosen properties of a watched object change. Execute and CanExecute just
 * forward to the delegates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace CDACommon.ViewModel
{
  public class CommandRelay : ICommand
  {
    #region privates
    private readonly Action<object> _executeMethod;
    private readonly Func<object, bool> _canExecuteMethod = null;
    /// <summary>
    /// Names compared against PropertyChangedEventArgs.PropertyName; any match raises
    /// CanExecuteChanged once.
    /// </summary>
    private readonly IEnumerable<string> _watchedProperties;

    #endregion
    #region constructors
    public CommandRelay(Action<object> executeMethod,
        Func<object, bool> canExecuteMethod,
        INotifyPropertyChanged watchedObject = null,
        params string[] watchedProperties)
    {
      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
      _watchedProperties = watchedProperties;
      // The watcher is attached only when there is an object and at least one property name to
      // watch.
      if (watchedObject != null && watchedProperties.Length > 0)
        watchedObject.PropertyChanged += _watchedObject_PropertyChanged;
    }
    #endregion
    #region private methods
    void _watchedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      foreach (string property in _watchedProperties)
        if (property == e.PropertyName)
        {
          // Returns after the first match, so a repeated name in the list still raises the event
          // once.
          _canExecuteChanged?.Invoke(this, EventArgs.Empty);
          return;
        }
    }
    #endregion
    #region ICommand
    [System.Diagnostics.DebuggerStepThrough]
    public bool CanExecute(object parameter)
    {
      if (_canExecuteMethod != null)
      {
        return _canExecuteMethod(parameter);
      }

      // With no predicate supplied the command is always enabled.
      return true;
    }

    event EventHandler _canExecuteChanged;
    public event EventHandler CanExecuteChanged
    {
      //use CommandManager.RequerySuggested to automatically respond to Controls' internal state management
      add
      {
        // Each handler is registered twice: on RequerySuggested, so WPF re-queries on input and
        // focus changes, and on the private event, for watched property changes.
        CommandManager.RequerySuggested += value;
        _canExecuteChanged += value;
      }
      remove
      {
        CommandManager.RequerySuggested -= value;
        _canExecuteChanged -= value;
      }
    }

    public void Execute(object parameter)
    {
      _executeMethod(parameter);
    }
    #endregion
  }
}
