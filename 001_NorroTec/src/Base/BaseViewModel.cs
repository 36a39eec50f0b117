/*
 * Base of the view models: vcCommon's ViewModelBase, with the parent (host control or dialog) and a
 * per-name cache of this part's CommandRelay, whose CanExecute follows the named properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using RENSAVIO.Common.UI;

namespace NorroTec.Base
{
    public abstract class BaseViewModel : ViewModelBase
    {
        private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

        public object Parent { get; set; }

        protected new ICommand GetCommand(string name, Action<object> execute, Func<object, bool> validity = null, params string[] watchedProperties)
        {
            if (!_commands.TryGetValue(name, out var command))
                _commands.Add(name, command = new NorroTec.ViewModel.CommandRelay(execute, validity, this, watchedProperties));
            return command;
        }
    }
}
