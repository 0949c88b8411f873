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

        /// <summary>Scales the border, padding, margins and corners of a style from 96 dpi to <paramref name="dpi"/>.</summary>
        public static void ScaleToDPI(C1.Framework.Style style, int dpi)
        {
            if (style == null || dpi == 96)
                return;
            C1.Framework.Thickness Scale(C1.Framework.Thickness t) => new C1.Framework.Thickness(t.Left * dpi / 96, t.Top * dpi / 96, t.Right * dpi / 96, t.Bottom * dpi / 96);
            style.Border = Scale(style.Border);
            style.Padding = Scale(style.Padding);
            style.Margins = Scale(style.Margins);
            C1.Framework.Corners c = style.Corners;
            style.Corners = new C1.Framework.Corners(c.LeftTop * dpi / 96, c.RightTop * dpi / 96, c.LeftBottom * dpi / 96, c.RightBottom * dpi / 96);
        }

        /// <summary>Gets the width of a vertical scroll bar at the given DPI.</summary>
        public static int GetVerticalScrollBarWidth(int dpi) => SystemInformation.VerticalScrollBarWidth * dpi / SystemDpi;

        /// <summary>Gets the height of a horizontal scroll bar at the given DPI.</summary>
        public static int GetHorizontalScrollBarHeight(int dpi) => SystemInformation.HorizontalScrollBarHeight * dpi / SystemDpi;
    }
}
