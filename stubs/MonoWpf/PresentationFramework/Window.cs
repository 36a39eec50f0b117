/*
 * Mono load-time stand-in for WPF's System.Windows.FrameworkElement and Window
 * (PresentationFramework): the types and the members MessageService, the unhandled-exception
 * helper and FloatBox's type initializer touch. No window opens.
 */
using System.Windows.Threading;

namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        // FloatBox's type initializer overrides its metadata.
        protected internal static readonly DependencyProperty DefaultStyleKeyProperty = DependencyProperty.Register("DefaultStyleKey", typeof(object), typeof(FrameworkElement));
    }

    public class Window : FrameworkElement
    {
        // As WPF does for every dispatcher object, so that Dispatcher is the creating thread's.
        public Window() => _ = Dispatcher.CurrentDispatcher;

        public event EventHandler Closed { add { } remove { } }

        public void Close() { }
    }
}
