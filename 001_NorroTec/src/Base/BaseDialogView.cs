/*
 * Base window of the dialogs. Context sets the view model as data context and makes this window its
 * parent; closing the window by its frame runs the view model's Close command, as its Cancel does.
 */
using System.ComponentModel;
using System.Windows;

namespace NorroTec.Base
{
    public class BaseDialogView : Window
    {
        private object _context;

        public BaseDialogView()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public object Context
        {
            get => _context;
            set
            {
                _context = value;
                if (value is BaseViewModel vm) vm.Parent = this;
                DataContext = value;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_context is BaseDialogViewModel vm && !vm.ParentClosing)
            {
                vm.ParentClosing = true;
                vm.CloseCommand.Execute(null);
            }
            base.OnClosing(e);
        }
    }
}
