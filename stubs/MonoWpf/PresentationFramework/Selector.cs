/*
 * Mono load-time stand-in for WPF's System.Windows.Controls.Primitives.Selector (PresentationFramework):
 * the type only, the base of the Telerik stand-in's grid, which 007's column preference service holds
 * in a field. Renders nothing.
 */
namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
    }
}
