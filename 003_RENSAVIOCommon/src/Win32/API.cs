/*
 * The user32 calls the window monitors use: window information and class names, enumeration of a
 * thread's windows and z-order placement.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using RENSAVIO.Common.Win32.Types;

namespace RENSAVIO.Common.Win32
{
    public delegate bool EnumWndFunc(IntPtr hWnd, IntPtr lParam);

    public static class API
    {
        private const string USER32 = "user32.dll";

        [DllImport(USER32, SetLastError = true)]
        public static extern bool GetWindowInfo(IntPtr hwnd, ref WINDOWINFO pwi);

        [DllImport(USER32)]
        public static extern bool EnumThreadWindows(IntPtr dwThreadId, EnumWndFunc lpfn, IntPtr lParam);

        [DllImport(USER32, SetLastError = true)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport(USER32, CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
    }
}

namespace RENSAVIO.Common.Win32.Types
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int Left, Top, Right, Bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWINFO
    {
        public uint cbSize;
        public RECT rcWindow;
        public RECT rcClient;
        public uint dwStyle;
        public uint dwExStyle;
        public uint dwWindowStatus;
        public uint cxWindowBorders;
        public uint cyWindowBorders;
        public ushort atomWindowType;
        public ushort wCreatorVersion;

        public WINDOWINFO(bool init) : this() { cbSize = (uint)Marshal.SizeOf(typeof(WINDOWINFO)); }
    }
}
