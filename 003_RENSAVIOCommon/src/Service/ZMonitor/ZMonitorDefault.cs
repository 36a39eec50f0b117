/*
 * Runs a background loop that enumerates one thread's windows every IntervalMs. When the main form
 * is disabled, it moves the visible enabled windows found after it back in front. The enumeration
 * callback keeps its scratch state in fields: the last window seen before the main form, a search
 * flag set on reaching a disabled main form, and the list of raised windows. _performCheck logs
 * the list and clears all of it after every pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using RENSAVIO.Common.Win32;
using static RENSAVIO.Common.Win32.API;
using RENSAVIO.Common.Win32.Types;
using RENSAVIO.Common.Service.Logging;
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common.Service.ZMonitor
{
    public class ZMonitorDefault : IZmonitor
    {
        private bool _active;
        private bool _disposed;
        /// <summary>
        /// The delegate is held in a field so it stays referenced, and is not collected, while
        /// native enumeration calls it.
        /// </summary>
        private EnumWndFunc _processHwndDelegate;
        private IntPtr _handleBeforeMain = IntPtr.Zero;
        private Thread _runThread;
        private bool _searchingForHiddenWindow;
        private IntPtr _threadHandle;
        private List<IntPtr> _windowsBeforeMain = new List<IntPtr>();
        private List<string> _windowsRaised = new List<string>();
        private readonly object _checkLock = new object();

        public int IntervalMs { get; set; } = 1000;
        public string MainFormName { get; set; } = "TfrmMain";
        public List<string> SkipWindowClassesStartingWith { get; } = new List<string> { "TApplication", "TfrmTraceLog", "DAXParkingWindow" };

        public ZMonitorDefault()
        {
            // Windows are enumerated for the OS thread id of the process's first thread, captured
            // once here.
            _threadHandle = new IntPtr(System.Diagnostics.Process.GetCurrentProcess().Threads[0].Id);
            _processHwndDelegate = _processHwnd;
        }

        public bool LoggingEnabled
        {
            get;
            set;
        }


        public bool RunZIndexMonitor
        {
            get => _active;
            // Setting true starts a new loop thread each time, aborting any running one. Setting
            // false only lets the loop end after its current sleep. After Dispose, setting true
            // starts nothing.
            set
            {
                _active = value;
                if (value && !_disposed)
                    _start();
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _active = false;
            _threadHandle = IntPtr.Zero;
            _disposed = true;
        }

        private void _performCheck()
        {
            try
            {
                if (ProgramContext.MainWindowHandle == IntPtr.Zero)
                {
                    LogService.Debug("Unable to check Z order: main window handle not found");
                    return;
                }

                // Each callback result decides whether enumeration continues: true keeps going,
                // false stops.
                API.EnumThreadWindows(_threadHandle, _processHwndDelegate, IntPtr.Zero);

                if (_windowsRaised.Count != 0 && LoggingEnabled)
                    LogService.Info($"Windows raised from behind disabled EHR main window:\n{string.Join("\n", _windowsRaised.ToArray())}", "Invalid ZOrder Fixed");
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception x)
            {
                if (LoggingEnabled) LogService.Error(x);
            }
            finally
            {
                // Resetting in finally keeps a failed or aborted pass from carrying its search
                // state into the next one.
                _handleBeforeMain = IntPtr.Zero;
                _searchingForHiddenWindow = false;
                _windowsBeforeMain.Clear();
                _windowsRaised.Clear();
            }
        }

        private bool _processHwnd(IntPtr hWnd, IntPtr a)
        {
            try
            {
                var profile = WindowProfile.Build(hWnd);
                foreach (var s in SkipWindowClassesStartingWith)
                    if (profile.ClassName.StartsWith(s))
                        return true;
                if (profile.ClassName == MainFormName)
                {
                    // An enabled main form ends the pass, and a disabled one switches the callback
                    // to raising the windows that follow it.
                    if (profile.IsEnabled)
                        return false;
                    _searchingForHiddenWindow = true;
                    return true;
                }

                if (!_searchingForHiddenWindow)
                {
                    // Before the main form, windows with bit 0x00080000 set and both 0x00C00000
                    // bits clear are skipped. Any other window becomes the anchor, and a visible
                    // enabled one ends the pass.
                    if ((profile.Info.dwStyle & 0x00080000) == 0x00080000 &&
                        (profile.Info.dwStyle & 0x00C00000) == 0)
                        return true;
                    _handleBeforeMain = profile.Handle;
                    return !(profile.IsVisible && profile.IsEnabled);
                }

                if (!profile.IsEnabled || !profile.IsVisible) return true;

                // Places hWnd directly behind _handleBeforeMain, where a zero handle means the
                // top. Moving the anchor to each raised window keeps several raised windows in
                // their relative order.
                API.SetWindowPos(hWnd, _handleBeforeMain, 0, 0, 0, 0, 0x0103);
                _windowsRaised.Add(String.Format("Class: '{0}'; Handle: {1}", profile.ClassName, profile.Handle));
                _handleBeforeMain = profile.Handle;
                return true;
            }

            catch (Exception x)
            {
                // Any error stops the enumeration. Logging falls back to the console, and a
                // failure there is dropped.
                if (!LoggingEnabled) return false;
                try
                {
                    LogService.Error(x);
                }
                catch (Exception x1)
                {
                    try
                    {
                        Console.WriteLine($"Error during exception handling for ZMonitorDefault.\nException: {x1.GetType().FullName} - {x1.Message}\n{x1.StackTrace}\n\nOriginal Exception: {x.GetType().FullName} {x.Message}\n{x.StackTrace}");
                    }
                    catch
                    {
                        // Supress
                    }
                }

                return false;
            }
        }

        private void _runThreadLoop(object state)
        {
            while (_active)
            {
                // Only one pass at a time uses the shared scratch state, even while an aborted
                // loop is still finishing its pass.
                lock (_checkLock) _performCheck();
                Thread.Sleep(IntervalMs);
            }
        }

        private void _start()
        {
            // Abort raises ThreadAbortException in the old loop, which _performCheck swallows.
            if (_runThread != null && _runThread.IsAlive) _runThread.Abort();
            // The thread is a background thread, so it never keeps the process alive.
            _runThread = new Thread(_runThreadLoop) { Name = "Z Order Monitor", IsBackground = true, Priority = ThreadPriority.Lowest };
            _runThread.SetApartmentState(ApartmentState.STA);
            _runThread.Start();
        }

        private class WindowProfile
        {
            public WINDOWINFO Info;

            public string ClassName { get; private set; }

            public IntPtr Handle { get; set; }

            /// <summary>
            /// The style bit marks a disabled window, so IsEnabled is true when it is clear;
            /// SocketKeepaliveServiceDefault tests the same bit.
            /// </summary>
            public bool IsEnabled => (Info.dwStyle & 0x08000000) == 0;
            public bool IsPopup => (Info.dwStyle & 0x80000000) == 0x80000000 || (Info.dwStyle & 0x80880000) == 0x80880000;
            public bool IsVisible => (Info.dwStyle & 0x10000000) != 0;

            public static WindowProfile Build(IntPtr hWnd)
            {
                var profile = new WindowProfile { Handle = hWnd };
                var winfo = new WINDOWINFO(true);
                API.GetWindowInfo(hWnd, ref winfo);
                profile.Info = winfo;

                var sb = new StringBuilder(256);
                // GetClassName truncates class names longer than the 256-character buffer.
                API.GetClassName(hWnd, sb, 256);
                profile.ClassName = sb.ToString();

                return profile;
            }
        }
    }
}
