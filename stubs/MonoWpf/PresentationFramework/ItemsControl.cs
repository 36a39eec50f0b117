/*
 * Mono load-time stand-in for WPF's System.Windows.Controls.ItemsControl (PresentationFramework):
 * the type only, so that a class holding a grid (the Telerik stand-in's RadGridView) in a field, as
 * 007's column preference service does, loads. Renders nothing.
 */
namespace System.Windows.Controls
{
    public class ItemsControl : Control
    {
    }
}
