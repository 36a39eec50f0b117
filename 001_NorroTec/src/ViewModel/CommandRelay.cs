/*
 * Implements ICommand by delegating Execute and CanExecute to supplied delegates. When given an
 * owner and property names, it listens to the owner's PropertyChanged and raises CanExecuteChanged
 * only for those names, so bound controls re-query their enabled state. The overloads wrap
 * parameterless actions and predicates into the object-taking forms.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;


namespace NorroTec.ViewModel
{
    public class CommandRelay : ICommand
    {
        #region Fields

        private readonly Action<object>          _action;
        private readonly Func<object, bool>      _canExecuteMethod;
        private readonly INotifyPropertyChanged  _parent;
        private readonly string[]                _watchedProperties;

        #endregion

        #region Construction

        public CommandRelay(Action<object> action, Func<object, bool> canExecute, INotifyPropertyChanged parent, params string[] watchedProperties)
        {
            _action             = action;
            _canExecuteMethod   = canExecute;
            _parent             = parent;
            _watchedProperties  = watchedProperties;

            _monitorPropertyChanges();
        }

        // different action and predicate types
        public CommandRelay(Action action, Func<object, bool> canExecute, INotifyPropertyChanged parent, params string[] watchedProperties)
                : this(x => action(), canExecute, parent, watchedProperties) { }


        public CommandRelay(Action<object> action, Func<bool> canExecute, INotifyPropertyChanged parent, params string[] watchedProperties)
                : this(action, x => canExecute(), parent, watchedProperties) { }


        public CommandRelay(Action action, Func<bool> canExecute, INotifyPropertyChanged parent, params string[] watchedProperties)
                : this(x => action(), x => canExecute(), parent, watchedProperties) { }


        // no dependency
        public CommandRelay(Action<object> action, Func<object, bool> canExecute)
                : this(action, canExecute, null) { }


        public CommandRelay(Action<object> action, Func<bool> canExecute)
                : this(action, x => canExecute(), null) { }


        public CommandRelay(Action action, Func<object, bool> canExecute)
                : this(x => action(), canExecute, null) { }


        public CommandRelay(Action action, Func<bool> canExecute)
                : this(x => action(), x => canExecute(), null) { }

        #endregion


        #region ICommand Implementation

        public event EventHandler CanExecuteChanged;


        /// <summary>
        /// With no predicate the command is always executable.
        /// </summary>
        [DebuggerStepThrough]
        public bool CanExecute(object parameter) => _canExecuteMethod?.Invoke(parameter) ?? true;


        /// <summary>
        /// CanExecute is not checked here, so code that calls Execute directly skips the predicate.
        /// </summary>
        public void Execute(object parameter) => _action(parameter);

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes only when there is an owner and at least one name; from then on the owner's
        /// event holds a reference to this relay.
        /// </summary>
        private void _monitorPropertyChanges()
        {
            if (_parent == null  ||  _watchedProperties.Length == 0 )
                return;

            _parent.PropertyChanged += _parent_PropertyChanged;
        }

        #endregion


        #region Event Handlers

        private void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches names exactly, so a change notice with a null or empty name, which means all
            // properties, does not trigger a requery.
            if (_watchedProperties.Contains(e.PropertyName))
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

    }
}
