/*
 * Process-wide facts read lazily and cached in static fields: whether the host is the EHR process,
 * the main window handle, the run directory and its files, touch support and designer mode.
 * Command-line lookups scan Environment.GetCommandLineArgs and match names case-insensitively
 * after stripping leading slashes. Window ownership uses IsEhr to choose between a WPF owner and a
 * native owner handle located by window class.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using RENSAVIO.Common.Extensions;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Util
{
  public static class ProgramContext
  {
    /// <summary>
    /// Indicates if the current process is EHR.exe
    /// </summary>
    public static bool IsEhr
    {
      get
      {
        if (!_isEhr.HasValue) { // There is no race condition here, the worst that can happen is we evaluate this condition more than once at the startup of EHR
          var p = Process.GetCurrentProcess();
          // The process name carries no extension, so it is compared directly with EHR_PROCESS.
          _isEhr = p.ProcessName.EqualsI(EHR_PROCESS);
        }

        return _isEhr.Value;
      }
    }

    public static IntPtr MainWindowHandle {
      get
      {
        // Zero doubles as "not yet found", so a failed lookup is retried on every read until a
        // window exists.
        if (_mainWindowHandle == IntPtr.Zero) {
          if (ProgramContext.IsEhr) {
            LogService.Debug("Attempting to locate EHR main window handle by window class: TfrmMain");
            var l = new WindowLocator();
            // WindowLocator searches the windows of the process's first listed thread for this
            // exact class name.
            l.LocateByClass("TfrmMain");
            if (l.WindowHandle == IntPtr.Zero) LogService.Debug("Could not locate main window handle");
            else LogService.Debug($"Located EHR main window with hWnd={l.WindowHandle}");
            _mainWindowHandle = l.WindowHandle;
          } else {
            // First instance of this process "owns" the main window
            var p = Process.GetCurrentProcess();
            _mainWindowHandle = p.MainWindowHandle;
          }
        }

        return _mainWindowHandle;
      }

      // Lets code in this assembly supply a handle directly, bypassing the lookup.
      internal set { _mainWindowHandle = value; }
    }

    /// <summary>
    /// The application run directory
    /// </summary>
    public static string RunDirectory
    {
      get
      {
        if (_runDirectory == null) {
          var p = Process.GetCurrentProcess();
          _runDirectory = p.Modules[0].FileName;
          // Keeps the directory with a trailing separator, so "C:\App\Run.exe" becomes "C:\App\",
          // the prefix later stripped from the _runDirFiles entries.
          _runDirectory = Path.GetDirectoryName(_runDirectory) + Path.DirectorySeparatorChar;
        }

        return _runDirectory;
      }
    }

    public static bool TouchscreenPresent
    {
      get
      {
        // Not perfect but it'll work for now
        var r = GetSystemMetrics(SM_MAXIMUMTOUCHES);
        // SM_MAXIMUMTOUCHES reports how many simultaneous touch points the digitizers support;
        // zero means there are none.
        return r > 0;
      }
    }

    /// <summary>
    /// Indicates if the WPF UI should be rendered to a bitmap in software
    /// </summary>
    public static bool WpfSoftwareRender { get; internal set; }

    /// <summary>
    /// Indicates if the WPF designer is loading
    /// </summary>
    public static bool IsWpfDesigner { get; } = DesignerProperties.GetIsInDesignMode(new DependencyObject());

    public static bool ArgumentIsAffirmative(string argument)
    {
      var v = GetArgumentValue(argument);
      // An absent option and a "Name=" with nothing after it both give false.
      if (string.IsNullOrEmpty(v)) return false;
      return Constants.CommandLineArguments.AffirmativeValues.ContainsI(v);
    }

    public static bool ArgumentIsNegative(string argument)
    {
      var v = GetArgumentValue(argument);
      if (string.IsNullOrEmpty(v)) return false;
      return Constants.CommandLineArguments.NegativeValues.ContainsI(v);
    }

    /// <summary>
    /// Matches bare file names such as "x.dll" against the listing captured once at type
    /// initialization, so files added later are not seen.
    /// </summary>
    public static bool FileIsInRunDirectory(string filename) => _runDirFiles.Any(x => x.EqualsI(filename));

    /// <summary>
    ///   Returns the value of the specified command line argument
    /// </summary>
    /// <param name="argument"></param>
    /// <returns></returns>
    public static string GetArgumentValue(string argument)
    {
      foreach (var a in _processArgs) {
        // Returns the text after the first '=' of the first matching argument with quotes trimmed,
        // so "/mode=\"a=b\"" yields a=b and "/mode=" yields an empty string.
        if (a.TrimStart('/').StartsWithI(argument + '='))
          return a.IndexOf('=') == a.Length - 1 ? "" : a.Substring(a.IndexOf('=') + 1).Trim('\"');
      }

      return null;
    }

    /// <summary>
    ///   Indicates if the specified command line argument is present
    /// </summary>
    /// <param name="argument"></param>
    /// <param name="looseMatch">When false, performs an exact match for the argument. Useful for matching things like '-new'</param>
    /// <returns></returns>
    public static bool HasArgument(string argument, bool looseMatch = true)
    {
      argument = argument.TrimStart('/');
      // Loose matching finds the name anywhere inside any argument, including the program path
      // that GetCommandLineArgs lists first, so "log" also matches "/catalog". Exact matching
      // suits bare flags.
      return looseMatch ? _processArgs.Any(x => x.ContainsI(argument)) : _processArgs.Any(x => x.TrimStart('/').EqualsI(argument));
    }

    /// <summary>
    ///   Sets the specified window object's owner to the components main window handle
    /// </summary>
    /// <param name="wnd">Window to set as an owned window</param>
    /// <remarks>
    ///   When the component is EHR, the owner handle is set to the EHR main window through WindowInteropHelper.
    ///   Otherwise, the WPF Owner property is sont to the parent using the current processes MainWindow property
    /// </remarks>
    public static void SetProcessMainWindowAsOwner(Window wnd)
    {
      if (ProgramContext.IsWpfDesigner) return;

      if (!IsEhr) {
        // Outside EHR, the window gets an owner only when the application's main window has
        // loaded; otherwise it stays unowned.
        if (Application.Current?.MainWindow != null && Application.Current.MainWindow.IsLoaded) wnd.Owner = Application.Current.MainWindow;
        return;
      }

      if (MainWindowHandle == IntPtr.Zero) {
        LogService.Debug("Could not locate main EHR window.");
        return;
      }

      // The EHR main window is a native handle rather than a WPF Window, so ownership is set
      // through WindowInteropHelper.
      var hwnd = new WindowInteropHelper(wnd);
      hwnd.Owner = MainWindowHandle;
    }

    public static void SuppressWindowsErrorReporting()
    {
      // SetErrorMode returns the previous mode, so the inner call reads the current flags; those
      // flags are combined with the added ones and set back.
      SetErrorMode(SetErrorMode(ErrorModes.SYSTEM_DEFAULT) | ErrorModes.SEM_FAILCRITICALERRORS | ErrorModes.SEM_NOALIGNMENTFAULTEXCEPT | ErrorModes.SEM_NOGPFAULTERRORBOX);
    }

    private const int SM_MAXIMUMTOUCHES = 95;

    [DllImport("user32.dll")]
    private static extern int GetSystemMetrics(int nIndex);

    [DllImport("kernel32.dll")]
    private static extern ErrorModes SetErrorMode(ErrorModes mode);

    [Flags]
    internal enum ErrorModes : uint
    {
      SYSTEM_DEFAULT = 0x0,
      SEM_FAILCRITICALERRORS = 0x0001,
      SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
      SEM_NOGPFAULTERRORBOX = 0x0002,
      SEM_NOOPENFILEERRORBOX = 0x8000
    }

    private const string EHR_PROCESS = "VIM";

    private static readonly string[] _processArgs = Environment.GetCommandLineArgs();

    /// <summary>
    /// Static initializers run in textual order. This one calls RunDirectory and strips its prefix
    /// from each full path, and any exception here surfaces as a TypeInitializationException on
    /// first use of ProgramContext.
    /// </summary>
    private static readonly string[] _runDirFiles = Directory.GetFiles(RunDirectory).Select(x => x.Substring(RunDirectory.Length)).ToArray();

    private static bool? _isEhr;
    private static IntPtr _mainWindowHandle = IntPtr.Zero;
    private static string _runDirectory;
  }
}
