using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace C1.Util.Win
{
    /// <summary>
    /// Windows API calls and helpers used by the controls.
    /// </summary>
    internal static partial class Win32
    {
        /// <summary>A point in screen coordinates.</summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(Point pt)
            {
                x = pt.X;
                y = pt.Y;
            }
        }

        /// <summary>Gets the low 16 bits of a message parameter, unsigned.</summary>
        public static int LOWORDU(IntPtr value) => (int)(value.ToInt64() & 0xFFFF);

        /// <summary>Gets the bits 16 to 31 of a message parameter, unsigned.</summary>
        public static int HIWORDU(IntPtr value) => (int)((value.ToInt64() >> 16) & 0xFFFF);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Gets the state of a key; where there is no user32 (Mono) every key is up.</summary>
        public static short GetKeyState(int nVirtKey) => NoUser32(() => NativeGetKeyState(nVirtKey), () => (short)0);

        [DllImport("user32.dll", EntryPoint = "GetKeyState")]
        private static extern short NativeGetKeyState(int nVirtKey);

        /// <summary>Releases the mouse capture of the thread's window; where there is no user32 (Mono) nothing holds one.</summary>
        public static bool ReleaseCapture() => NoUser32(() => NativeReleaseCapture(), () => false);

        [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
        private static extern bool NativeReleaseCapture();

        [DllImport("user32.dll")]
        public static extern bool MessageBeep(int uType);

        /// <summary>Gives the focus to a window; where there is no user32 (Mono), to the control of that window.</summary>
        public static IntPtr SetFocus(IntPtr hWnd) => NoUser32(() => NativeSetFocus(hWnd), () =>
        {
            Control.FromHandle(hWnd)?.Focus();
            return IntPtr.Zero;
        });

        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        private static extern IntPtr NativeSetFocus(IntPtr hWnd);

        /// <summary>Gets the parent window (where there is no user32 (Mono), that of the WinForms control).</summary>
        public static IntPtr GetParent(IntPtr hWnd) => NoUser32(() => NativeGetParent(hWnd), () => HandleOf(Control.FromHandle(hWnd)?.Parent));

        [DllImport("user32.dll", EntryPoint = "GetParent")]
        private static extern IntPtr NativeGetParent(IntPtr hWnd);

        // The window under a screen point; where there is no user32 (Mono), the innermost visible control of the open
        // forms there (the last opened first: the popups).
        public static IntPtr WindowFromPoint(POINT pt) => NoUser32(() => NativeWindowFromPoint(pt), () =>
        {
            Point p = new Point(pt.x, pt.y);
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
            {
                Control c = Application.OpenForms[i];
                if (!((Form)c).TopLevel || !c.Visible || !c.Bounds.Contains(p))
                    continue;
                for (Control child; (child = c.GetChildAtPoint(c.PointToClient(p), GetChildAtPointSkip.Invisible)) != null;)
                    c = child;
                return HandleOf(c);
            }
            return IntPtr.Zero;
        });

        [DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
        private static extern IntPtr NativeWindowFromPoint(POINT pt);

        /// <summary>Shows the caret of a window; where there is no user32 (Mono) the text box keeps its own caret.</summary>
        public static bool ShowCaret(IntPtr hWnd) => NoUser32(() => NativeShowCaret(hWnd), () => false);

        [DllImport("user32.dll", EntryPoint = "ShowCaret")]
        private static extern bool NativeShowCaret(IntPtr hWnd);

        /// <summary>Hides the caret of a window; where there is no user32 (Mono) the text box keeps its own caret.</summary>
        public static bool HideCaret(IntPtr hWnd) => NoUser32(() => NativeHideCaret(hWnd), () => false);

        [DllImport("user32.dll", EntryPoint = "HideCaret")]
        private static extern bool NativeHideCaret(IntPtr hWnd);
    }
}
