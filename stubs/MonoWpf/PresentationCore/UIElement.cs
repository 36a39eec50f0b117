/*
 * Mono load-time stand-in for WPF's System.Windows.UIElement (PresentationCore): the type only, so
 * that ElementHost.Child and FrameworkElement load. Renders nothing.
 */
namespace System.Windows
{
    public class UIElement : DependencyObject
    {
    }
}
