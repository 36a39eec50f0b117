/*
 * Mono load-time stand-in for WPF's System.Windows.Visibility (PresentationCore): the menu entries of
 * the immunization view model hold one.
 */
namespace System.Windows
{
    public enum Visibility { Visible = 0, Collapsed = 2 }
}
