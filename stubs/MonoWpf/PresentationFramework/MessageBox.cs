/*
 * Mono load-time stand-in for WPF's System.Windows.MessageBox and its enums (PresentationFramework):
 * the Show overloads MessageBoxService calls, handed on to the Windows Forms MessageBox, so at run
 * time the suite's message boxes are Windows Forms boxes. The enum values are WPF's, which equal
 * those of the Windows Forms counterparts.
 */
using Forms = System.Windows.Forms;

namespace System.Windows
{
    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNo = 4 }

    public enum MessageBoxImage { None = 0, Error = 16, Exclamation = 48 }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public enum MessageBoxOptions { ServiceNotification = 0x200000 }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
            => (MessageBoxResult)Forms.MessageBox.Show(text, caption, (Forms.MessageBoxButtons)button, (Forms.MessageBoxIcon)icon);

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
            => Show(text, caption, button, MessageBoxImage.None);

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
            => Show(text, caption, button, icon);

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage icon)
            => Show(text, caption, button, icon);

        public static MessageBoxResult Show(Window owner, string text, string caption, MessageBoxButton button)
            => Show(text, caption, button, MessageBoxImage.None);
    }
}
