/*
 * Mono load-time stand-in for WPF's System.Windows.FrameworkElement and Window
 * (PresentationFramework): the types and the members MessageService and the unhandled-exception
 * helper touch. No window opens.
 */
using System.Windows.Threading;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
    }

    public class Window : FrameworkElement
    {
        // As WPF does for every dispatcher object, so that Dispatcher is the creating thread's.
        public Window() => _ = Dispatcher.CurrentDispatcher;

        public bool IsActive => false;

        public event EventHandler Closed { add { } remove { } }

        // The immunization dialogs' view models close their window; none is open here.
        public void Close() { }
    }
}
