using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace C1.Util.Win
{
    // The window calls of the ribbon's forms, popups and hooks.
    internal static partial class Win32
    {
        [Flags]
        public enum WS : uint
        {
            MAXIMIZE = 0x01000000,
            MINIMIZE = 0x20000000
        }

        [Flags]
        public enum SWP : uint
        {
            NOSIZE = 0x0001,
            NOMOVE = 0x0002,
            NOACTIVATE = 0x0010,
            NOOWNERZORDER = 0x0200
        }

        public enum GW : uint
        {
            HWNDFIRST = 0,
            HWNDNEXT = 2
        }

        public enum HWND
        {
            TOPMOST = -1
        }

        public enum WM : uint
        {
            NCACTIVATE = 0x0086
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left, top, right, bottom;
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

            /// <summary>Gets a structure with its size set, as GetWindowInfo needs.</summary>
            public static WINDOWINFO CreateInitialized() => new WINDOWINFO { cbSize = (uint)Marshal.SizeOf(typeof(WINDOWINFO)) };
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OSVERSIONINFOEX
        {
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            public byte wProductType;
            public byte wReserved;
        }

        /// <summary>Gets the signed x coordinate of a mouse message's lParam.</summary>
        public static int GET_X_LPARAM(IntPtr lParam) => (short)(lParam.ToInt64() & 0xFFFF);

        /// <summary>Gets the signed y coordinate of a mouse message's lParam.</summary>
        public static int GET_Y_LPARAM(IntPtr lParam) => (short)((lParam.ToInt64() >> 16) & 0xFFFF);

        /// <summary>Sends a message with a text (where there is no user32 nothing takes it: a text box shows no cue banner).</summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam) => NoUser32(() => NativeSendMessage(hWnd, msg, wParam, lParam), () => IntPtr.Zero);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        // Mono's WinForms answers SendMessage, GetWindowLong and SetWindowPos of user32; the calls below it lacks are
        // answered from the WinForms controls of the handles (Control.FromHandle), which is all this process has there.
        static T NoUser32<T>(Func<T> call, Func<T> instead)
        {
            try
            {
                return call();
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                return instead();
            }
        }

        static IntPtr HandleOf(Control c) => c != null ? c.Handle : IntPtr.Zero;

        /// <summary>Gets the window that has the keyboard focus.</summary>
        public static IntPtr GetFocus() => NoUser32(NativeGetFocus, () =>
        {
            Control c = Form.ActiveForm;
            while (c is ContainerControl cc && cc.ActiveControl != null)
                c = cc.ActiveControl;
            return HandleOf(c != null && c.Focused ? c : null);
        });

        [DllImport("user32.dll", EntryPoint = "GetFocus")]
        private static extern IntPtr NativeGetFocus();

        /// <summary>Gets the active top-level window.</summary>
        public static IntPtr GetForegroundWindow() => NoUser32(NativeGetForegroundWindow, () => HandleOf(Form.ActiveForm));

        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        private static extern IntPtr NativeGetForegroundWindow();

        /// <summary>Gets the thread of a window and its process (where there is no user32, this process and thread: the only ones with windows here).</summary>
        public static int GetWindowThreadProcessId(IntPtr hWnd, ref int processId)
        {
            try
            {
                return NativeGetWindowThreadProcessId(hWnd, ref processId);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                processId = System.Diagnostics.Process.GetCurrentProcess().Id;
                return Thread.CurrentThread.ManagedThreadId;
            }
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
        private static extern int NativeGetWindowThreadProcessId(IntPtr hWnd, ref int processId);

        /// <summary>Gets the bounds of a window and of its client area in screen coordinates.</summary>
        public static bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO info)
        {
            try
            {
                return NativeGetWindowInfo(hWnd, ref info);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                Control c = Control.FromHandle(hWnd);
                if (c == null)
                    return false;
                Rectangle w = c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds), r = c.RectangleToScreen(c.ClientRectangle);
                info.rcWindow = new RECT { left = w.Left, top = w.Top, right = w.Right, bottom = w.Bottom };
                info.rcClient = new RECT { left = r.Left, top = r.Top, right = r.Right, bottom = r.Bottom };
                info.cxWindowBorders = (uint)Math.Max(0, r.Left - w.Left);
                info.cyWindowBorders = (uint)Math.Max(0, w.Bottom - r.Bottom);
                return true;
            }
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowInfo")]
        private static extern bool NativeGetWindowInfo(IntPtr hWnd, ref WINDOWINFO info);

        /// <summary>Walks the windows in z-order; where there is no user32 there is no such list, and the walk ends at once.</summary>
        public static IntPtr GetWindow(IntPtr hWnd, uint cmd) => NoUser32(() => NativeGetWindow(hWnd, cmd), () => IntPtr.Zero);

        [DllImport("user32.dll", EntryPoint = "GetWindow")]
        private static extern IntPtr NativeGetWindow(IntPtr hWnd, uint cmd);

        /// <summary>Gets an ancestor of a window (the top-level window of its control where there is no user32).</summary>
        public static IntPtr GetAncestor(IntPtr hWnd, uint flags) => NoUser32(() => NativeGetAncestor(hWnd, flags), () => HandleOf(Control.FromChildHandle(hWnd)?.TopLevelControl));

        [DllImport("user32.dll", EntryPoint = "GetAncestor")]
        private static extern IntPtr NativeGetAncestor(IntPtr hWnd, uint flags);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        /// <summary>Gets whether a window lies inside another.</summary>
        public static bool IsChild(IntPtr hWndParent, IntPtr hWnd) => NoUser32(() => NativeIsChild(hWndParent, hWnd), () =>
        {
            Control parent = Control.FromHandle(hWndParent), c = Control.FromChildHandle(hWnd);
            return parent != null && c != null && c != parent && parent.Contains(c);
        });

        [DllImport("user32.dll", EntryPoint = "IsChild")]
        private static extern bool NativeIsChild(IntPtr hWndParent, IntPtr hWnd);

        /// <summary>Moves and sizes a window.</summary>
        public static bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint) => NoUser32(() => NativeMoveWindow(hWnd, x, y, width, height, repaint), () =>
        {
            Control c = Control.FromHandle(hWnd);
            c?.SetBounds(x, y, width, height);
            return c != null;
        });

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern bool NativeMoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        /// <summary>Moves a window under another parent (none: makes it top-level).</summary>
        public static IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent) => NoUser32(() => NativeSetParent(hWndChild, hWndNewParent), () =>
        {
            Control c = Control.FromHandle(hWndChild);
            IntPtr old = HandleOf(c?.Parent);
            if (c != null && !(c is Form && hWndNewParent == IntPtr.Zero))
                c.Parent = Control.FromHandle(hWndNewParent);
            return old;
        });

        [DllImport("user32.dll", EntryPoint = "SetParent")]
        private static extern IntPtr NativeSetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        public static extern IntPtr CallWindowProc(IntPtr prevWndFunc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>Sets a pointer-sized value of a window (SetWindowLong on 32-bit Windows).</summary>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd, int index, IntPtr value) => NoUser32(
            () => IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, index, value) : new IntPtr(SetWindowLong32(hWnd, index, value.ToInt32())), () => IntPtr.Zero);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int index, IntPtr value);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, int index, int value);

        /// <summary>Gets the version of Windows; where there is no ntdll (Mono) it fails (-1), and callers use Environment.OSVersion.</summary>
        public static int RtlGetVersion(ref OSVERSIONINFOEX versionInfo)
        {
            try
            {
                return NativeRtlGetVersion(ref versionInfo);
            }
            catch (Exception e) when (e is EntryPointNotFoundException || e is DllNotFoundException)
            {
                return -1;
            }
        }

        [DllImport("ntdll.dll", EntryPoint = "RtlGetVersion")]
        private static extern int NativeRtlGetVersion(ref OSVERSIONINFOEX versionInfo);
    }
}
