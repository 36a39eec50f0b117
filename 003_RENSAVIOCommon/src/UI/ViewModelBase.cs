/*
 * View-model base that adds a notifying Title, an Owner window and a per-name command cache. Every
 * GetCommand overload adapts its delegates to object-taking forms and funnels into the first one.
 * That one builds a CommandRelay watching this view model's own PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace RENSAVIO.Common.UI
{
  public abstract class ViewModelBase : ViewModelCore
  {
    protected ViewModelBase()
    {
    }

    /// <summary>
    /// A plain property; setting it raises no change notification.
    /// </summary>
    public Window Owner { get; set; }

    public string Title
    {
      get { return _title; }
      set
      {
        // Assigning an equal value is ignored, so no redundant notification fires.
        if (_title != value) {
          _title = value;
          NotifyPropertyChanged(nameof(Title));
        }
      }
    }

    protected virtual ICommand GetCommand(string name, Action<object> execute, Func<object, bool> canExecute, params string[] watchedProperties)
    {
      ICommand c;
      // The name is the cache key: a later call with the same name returns the first command and
      // ignores its new delegates and watched properties.
      if (_commands.ContainsKey(name)) {
        c = _commands[name];
      } else {
        c = new CommandRelay(execute, canExecute, this, watchedProperties);
        _commands.Add(name, c);
      }

      return c;
    }

    /// <summary>
    /// The casts select the Func&lt;object, bool&gt; overload. An empty watched list means
    /// CommandRelay subscribes to nothing.
    /// </summary>
    protected virtual ICommand GetCommand(string name, Action execute, Func<bool> canExecute)
      => GetCommand(name, o => execute(), ((Func<object, bool>) (o => canExecute())), new string[0]);

    protected virtual ICommand GetCommand(string name, Action<object> execute, Func<bool> canExecute)
      => GetCommand(name, execute, o => canExecute(), new string[0]);

    protected virtual ICommand GetCommand(string name, Action execute, Func<object, bool> canExecute)
      => GetCommand(name, o => execute(), canExecute, new string[0]);

    protected virtual ICommand GetCommand(string name, Action execute, Func<bool> canExecute, params string[] watchedProperties)
      => GetCommand(name, o => execute(), ((Func<object, bool>) (o => canExecute())), watchedProperties);

    protected virtual ICommand GetCommand(string name, Action<object> execute, Func<bool> canExecute, params string[] watchedProperties)
      => GetCommand(name, execute, o => canExecute(), watchedProperties);

    protected virtual ICommand GetCommand(string name, Action execute, Func<object, bool> canExecute, params string[] watchedProperties)
      => GetCommand(name, o => execute(), canExecute, watchedProperties);

    private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

    private string _title;
  }
}
