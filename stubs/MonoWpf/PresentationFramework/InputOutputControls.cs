/*
 * Mono load-time stand-in for WPF's controls (PresentationFramework): the types of the fields of
 * 004's IOInputWPF not in Controls.cs, which Mono resolves when a WinForms method that names that
 * view (PatientData.AddIOEntry) compiles. Nothing of them runs here.
 */
namespace System.Windows.Controls
{
    public class RadioButton : Control { }
    public class GroupBox : Control { }
    public class StackPanel : FrameworkElement { }
    public class TextBlock : FrameworkElement { }
}
