/*
 * Shows a WPF ContextMenu when the user right-clicks a window's title bar. A MenuHelper adds a
 * message hook to the window's HwndSource, and waits for Loaded when no handle exists yet.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace RENSAVIO.Common.UI
{
  public static class TitleBarContextMenu
  {
    public static void Set(Window subject, ContextMenu menu)
    {
      // The helper isn't stored; the hook or the Loaded handler keeps it alive along with the
      // window.
      var helper = new MenuHelper(subject, menu);
    }

    public static void SetTitleMenu(this Window me, ContextMenu menu)
    {
      Set(me, menu);
    }

    private class MenuHelper
    {
      private const uint HTCAPTION = 2;
      private const uint WM_NCRBUTTONDOWN = 0xA4;

      public MenuHelper(Window subject, ContextMenu menu)
      {
        Subject = subject;
        Menu = menu;
        // Before Loaded the window may have no HWND, so hooking waits until then.
        if (Subject.IsLoaded) _applyNow();
        else subject.Loaded += _subject_Loaded;
      }

      public ContextMenu Menu { get; }

      public Window Subject { get; private set; }

      private void _applyNow()
      {
        var hwnd = new WindowInteropHelper(Subject).Handle;
        var h = HwndSource.FromHwnd(hwnd);
        h.AddHook(_handleTitleContextMenu);
      }

      private void _subject_Loaded(object sender, RoutedEventArgs e)
      {
        _applyNow();
      }

      private IntPtr _handleTitleContextMenu(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
      {
        // Handle WM_NCRBUTTONDOWN message (http://msdn.microsoft.com/en-us/library/ms647592(VS.85).aspx)
        if (msg == WM_NCRBUTTONDOWN && wParam.ToInt32() == HTCAPTION) {
          // HTCAPTION in wParam means the press landed on the caption; marking the message handled
          // skips its default processing.
          handled = true;
          Menu.IsOpen = true;
        }

        return IntPtr.Zero;
      }
    }
  }
}
