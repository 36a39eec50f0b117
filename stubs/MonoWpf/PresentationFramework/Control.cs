/*
 * Mono load-time stand-in for WPF's System.Windows.Controls.Control (PresentationFramework): the
 * type only, so that a class holding a control in a field (a WPF dialog 007's view model opens only
 * for a timed code) loads. Renders nothing.
 */
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }
}
