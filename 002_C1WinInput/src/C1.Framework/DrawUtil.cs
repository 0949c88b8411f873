using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Drawing helpers of the drop-down lists.
    /// </summary>
    internal static class DrawUtil
    {
        /// <summary>
        /// Draws the mark of the selected item: a bar on the leading edge of the item (the right one when right to left),
        /// half as high as the item, or as high as the item while it is pressed.
        /// </summary>
        public static void DrawHighlightSelector(Rectangle r, Graphics g, Brush brush, bool rightToLeft, bool pressed)
        {
            if (brush == null || r.Width <= 0 || r.Height <= 0)
                return;
            int width = System.Math.Min(3, r.Width);
            int height = pressed ? r.Height : System.Math.Max(1, r.Height / 2);
            g.FillRectangle(brush, rightToLeft ? r.Right - width : r.Left, r.Top + (r.Height - height) / 2, width, height);
        }
    }
}
