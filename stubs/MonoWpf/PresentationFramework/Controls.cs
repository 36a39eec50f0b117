/*
 * Mono load-time stand-in for the WPF types vcCommon's controls derive from or hold in fields
 * (PresentationFramework): the types only, so that a scan of vcCommon's types (the add-logger
 * list) loads. Nothing is drawn.
 */
namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
    }

    public class UserControl : Control
    {
    }

    public class ListBox : Control
    {
    }

    public class Button : Control
    {
    }

    public class CheckBox : Control
    {
    }

    public class TextBox : Control
    {
    }

    public class Calendar : Control
    {
    }

    public class ContextMenu : Control
    {
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
    }
}
