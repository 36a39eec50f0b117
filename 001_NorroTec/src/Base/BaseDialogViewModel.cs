/*
 * Base of the dialog view models: the Save and Close commands each dialog defines, and closing the
 * dialog window that is the parent.
 */
using System.Windows;
using System.Windows.Input;

namespace NorroTec.Base
{
    public abstract class BaseDialogViewModel : BaseViewModel
    {
        public abstract ICommand CloseCommand { get; }
        public abstract ICommand SaveCommand { get; }
        public abstract bool IsClosing { get; protected set; }

        /// <summary>Set once the dialog window is closing, by CloseParent or by its frame.</summary>
        internal bool ParentClosing { get; set; }

        public void CloseParent()
        {
            if (ParentClosing)
                return;
            ParentClosing = true;
            (Parent as Window)?.Close();
        }
    }
}
