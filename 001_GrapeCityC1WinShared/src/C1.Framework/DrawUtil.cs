using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Framework
{
    /// <summary>
    /// The shapes elements and popups are drawn with: rectangles with rounded corners, or ellipses, and their borders.
    /// </summary>
    public static class DrawUtil
    {
        /// <summary>Creates the outline of a rectangle with rounded <paramref name="corners"/>, or of the ellipse in it.</summary>
        public static GraphicsPath CreatePath(Corners corners, bool ellipse, Rectangle r)
        {
            GraphicsPath p = new GraphicsPath();
            if (ellipse)
                p.AddEllipse(r);
            else if (corners.IsEmpty || r.Width < 2 || r.Height < 2)
                p.AddRectangle(r);
            else
            {
                AddCorner(p, r.X, r.Y, corners.LeftTop, 180);
                AddCorner(p, r.Right - 2 * corners.RightTop, r.Y, corners.RightTop, 270);
                AddCorner(p, r.Right - 2 * corners.RightBottom, r.Bottom - 2 * corners.RightBottom, corners.RightBottom, 0);
                AddCorner(p, r.X, r.Bottom - 2 * corners.LeftBottom, corners.LeftBottom, 90);
                p.CloseFigure();
            }
            return p;
        }

        /// <summary>Creates the area of a border of the given widths along that outline (to be filled alternate).</summary>
        public static GraphicsPath CreateBorderPath(Corners corners, bool ellipse, Rectangle r, Thickness border)
        {
            GraphicsPath p = CreatePath(corners, ellipse, r);
            using (GraphicsPath inner = CreatePath(corners, ellipse, border.Deflate(r)))
                p.AddPath(inner, false);
            return p;
        }

        private static void AddCorner(GraphicsPath p, int x, int y, int radius, float angle)
        {
            if (radius <= 0)
                p.AddLine(x, y, x, y);
            else
                p.AddArc(x, y, 2 * radius, 2 * radius, angle, 90);
        }
    }
}
