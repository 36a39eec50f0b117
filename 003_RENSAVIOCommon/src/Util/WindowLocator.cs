/*
 * Finds a window among one thread's top-level windows by exact class name or title. A Locate call
 * records the mode and target, then EnumThreadWindows calls _searchWindow for each window.
 * _searchWindow stores the first match in WindowHandle and stops the enumeration.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using RENSAVIO.Common.Win32;

namespace RENSAVIO.Common.Util
{
  /// <summary>
  /// Simple class that helps with locating windows
  /// </summary>
  public class WindowLocator
  {
    public const string USER32 = "user32.dll";

    public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

    /// <summary>
    /// Stays IntPtr.Zero when nothing matched.
    /// </summary>
    public IntPtr WindowHandle { get; private set; } = IntPtr.Zero;

    [DllImport(USER32)]
    public static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

    [DllImport(USER32, CharSet = CharSet.Auto)]
    public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

    [DllImport(USER32, SetLastError = true, CharSet = CharSet.Auto)]
    public static extern int GetWindowTextLength(IntPtr hWnd);

    public void LocateByClass(string windowClass, int threadId = -1)
    {
      _byClass = true;
      // A negative threadId selects the first thread in the current process's thread list.
      if (threadId < 0) threadId = Process.GetCurrentProcess().Threads[0].Id;
      _targetWindow = windowClass;
      EnumThreadWindows((uint) threadId, _searchWindow, IntPtr.Zero);
    }

    public void LocateByTitle(string windowTitle, int threadId = -1)
    {
      _byClass = false;
      if (threadId < 0) threadId = Process.GetCurrentProcess().Threads[0].Id;
      _targetWindow = windowTitle;
      EnumThreadWindows((uint) threadId, _searchWindow, IntPtr.Zero);
    }

    private string _getWindowClass(IntPtr hWnd)
    {
      var className = new StringBuilder(256);
      API.GetClassName(hWnd, className, className.Capacity);
      return className.ToString();
    }

    private string _getWindowTitle(IntPtr hWnd)
    {
      var length = GetWindowTextLength(hWnd);
      // The extra character leaves room for the terminating null that GetWindowText writes.
      var sb = new StringBuilder(length + 1);
      GetWindowText(hWnd, sb, sb.Capacity);
      return sb.ToString();
    }

    private bool _searchWindow(IntPtr hWnd, IntPtr lParam)
    {
      var s = _byClass ? _getWindowClass(hWnd) : _getWindowTitle(hWnd);
      // The comparison is ordinal and case-sensitive, so "TfrmMain" does not match "tfrmmain".
      if (s == _targetWindow) {
        _located = true;
        WindowHandle = hWnd;
      }

      // Returning false tells EnumThreadWindows to stop, so later windows with the same name are
      // never visited.
      return !_located;
    }

    private bool _byClass;
    private bool _located;
    private string _targetWindow;
  }
}
