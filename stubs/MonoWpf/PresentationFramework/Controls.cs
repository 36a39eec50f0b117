/*
 * Mono load-time stand-in for WPF's controls (PresentationFramework): the types of the fields of
 * 004's IOInputWPF, which Mono resolves when a WinForms method that names that view
 * (PatientData.AddIOEntry) compiles. Nothing of them runs here.
 */
namespace System.Windows.Controls
{
    public class Control : FrameworkElement { }
    public class ContentControl : Control { }
    public class UserControl : ContentControl { }
    public class Button : ContentControl { }
    public class RadioButton : ContentControl { }
    public class GroupBox : ContentControl { }
    public class ItemsControl : Control { }
    public class StackPanel : FrameworkElement { }
    public class TextBlock : FrameworkElement { }
}
