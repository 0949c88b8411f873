using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Util
{
    /// <summary>
    /// DPI of the system and lengths scaled to it.
    /// </summary>
    internal static class DpiHelper
    {
        private static int _systemDpi;

        /// <summary>Gets the DPI of the primary screen.</summary>
        public static int SystemDpi
        {
            get
            {
                if (_systemDpi == 0)
                    using (Graphics g = Graphics.FromHwnd(System.IntPtr.Zero))
                        _systemDpi = (int)g.DpiX;
                return _systemDpi;
            }
        }

        /// <summary>Scales a length in 96-dpi units to the system DPI.</summary>
        public static int ScaleToDPI(int value) => value * SystemDpi / 96;

        /// <summary>Gets the width of a vertical scroll bar.</summary>
        public static int GetVerticalScrollBarWidth() => SystemInformation.VerticalScrollBarWidth;

        /// <summary>Gets the height of a horizontal scroll bar.</summary>
        public static int GetHorizontalScrollBarHeight() => SystemInformation.HorizontalScrollBarHeight;
    }
}
