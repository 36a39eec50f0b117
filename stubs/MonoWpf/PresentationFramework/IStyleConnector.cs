/*
 * Mono load-time stand-in for WPF's System.Windows.Markup.IStyleConnector (PresentationFramework):
 * the type only, the interface a view with handlers in its templates implements, so that a WinForms
 * method that names such a view (004's PatientData.AddIOEntry) compiles to native code under Mono.
 */
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
    }
}
