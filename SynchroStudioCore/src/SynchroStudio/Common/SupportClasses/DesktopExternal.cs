/*
 * Declares Windows API entry points as static extern methods that the rest of the program calls
 * directly. Each call goes straight into user32, kernel32 or gdi32, with window handles, device
 * contexts and atoms passed as IntPtr and the character set named per call. The class holds no
 * state, so the order of calls is left to the callers.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// The Windows (user32/kernel32/gdi32) functions that the desktop windows call: finding the windows of the
    /// companion programs (Warrants, 3D Viewer, SimTraffic), handing them a file name through a global atom,
    /// freezing a window's painting while it is rebuilt, window styles, icons and screen copies.
    /// </summary>
    public static partial class DesktopExternal
    {
        /// <summary>
        /// Message numbers from this value upward are free for a program's own window messages, so
        /// private messages are formed as WM_USER plus an offset.
        /// </summary>
        public const uint WM_USER = 0x0400;

        /// <summary>
        /// Callback for EnumChildWindows: it gets each child handle and the lParam given to that
        /// call, and returning false stops the enumeration.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Copies at most nMaxCount - 1 characters of the title plus a terminating null into the
        /// builder, so its capacity should be at least nMaxCount; returns the count copied, 0 for
        /// an empty title or failure.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowText(IntPtr hWnd, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// Passing IntPtr.Zero unlocks, and only one window can be locked at a time.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool LockWindowUpdate(IntPtr hWndLock);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll")]
        public static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr lpIconName);

        /// <summary>
        /// A string atom is 0xC000 or above, so this signed 16-bit result reads negative (0xC001
        /// comes back as -16383); 0 means failure, and each add needs a matching GlobalDeleteAtom.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern short GlobalAddAtom(string lpString);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr GlobalAddAtomA(string lpString);

        [DllImport("kernel32.dll")]
        public static extern ushort GlobalDeleteAtom(IntPtr nAtom);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);
    }
}
