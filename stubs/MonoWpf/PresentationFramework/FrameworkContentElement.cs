/*
 * Mono load-time stand-in for WPF's System.Windows.FrameworkContentElement (PresentationFramework):
 * the type only, so that the immunization grid's column settings (which name a grid column) load.
 */
namespace System.Windows
{
    public class FrameworkContentElement : DependencyObject
    {
    }
}
