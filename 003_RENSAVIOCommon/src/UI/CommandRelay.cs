/*
 * ICommand built from delegates: Execute calls the action and CanExecute calls the predicate.
 * CanExecuteChanged fires on WPF's global requery, and also when the watched object raises
 * PropertyChanged for a listed property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace RENSAVIO.Common.UI
{
  /// <summary>
  ///   Implements ICommand
  /// </summary>
  /// <remarks></remarks>
  public class CommandRelay : ICommand
  {
    public CommandRelay(Action<object> executeMethod, Func<object, bool> canExecuteMethod = null, INotifyPropertyChanged watchedObject = null, params string[] watchedProperties)
    {
      _executeMethod = executeMethod;
      _canExecuteMethod = canExecuteMethod;
      _watchedProperties = watchedProperties;
      // The subscription makes the watched object hold a reference to this command for as long as
      // that object lives.
      if (watchedObject != null && watchedProperties.Length > 0) watchedObject.PropertyChanged += _watchedObject_PropertyChanged;
    }

    /// <summary>
    ///   True to allow execution
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    public bool CanExecute(object parameter)
    {
      // Without a predicate the command is always executable.
      if (_canExecuteMethod != null) {
        return _canExecuteMethod(parameter);
      } else
        return true;
    }

    /// <summary>
    ///   An event triggered when the check to CanExecute changes
    /// </summary>
    public event EventHandler CanExecuteChanged {
      add {
        // Handlers join both CommandManager.RequerySuggested and the private event, so removing a
        // handler detaches it from both.
        CommandManager.RequerySuggested += value;
        _canExecuteChanged += value;
      }
      remove {
        CommandManager.RequerySuggested -= value;
        _canExecuteChanged -= value;
      }
    }

    private event EventHandler _canExecuteChanged;

    public void Execute(object parameter)
    {
      _executeMethod(parameter);
    }

    private void _watchedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Names are compared exactly; a null or empty PropertyName matches nothing and raises no
      // event.
      foreach (var p in _watchedProperties)
        if (p == e.PropertyName) {
          _canExecuteChanged?.Invoke(this, EventArgs.Empty);
          return;
        }
    }

    private readonly Func<object, bool> _canExecuteMethod;

    private readonly Action<object> _executeMethod;

    private readonly IEnumerable<string> _watchedProperties;
  }
}
