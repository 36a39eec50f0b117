/*
 * Mono load-time stand-in for WPF's System.Windows.Forms.Integration.ElementHost
 * (WindowsFormsIntegration): an empty Windows Forms control whose Child is kept and never shown.
 */
namespace System.Windows.Forms.Integration
{
    public class ElementHost : Control
    {
        public UIElement Child { get; set; }
    }
}
