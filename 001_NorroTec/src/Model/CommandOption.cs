/*
 * A menu or toolbar entry that runs a handler; its command can run while the entry is enabled.
 */
using System;
using System.Windows.Input;
using NorroTec.ViewModel;

namespace NorroTec.Model
{
    public class CommandOption : DropdownItem
    {
        private ICommand _linkedCommand;

        public Action<object> Handler { get; set; }

        public ICommand LinkedCommand => _linkedCommand
            ?? (_linkedCommand = new CommandRelay(x => Handler?.Invoke(x), x => Enabled, this, nameof(Enabled)));
    }
}
