/*
 * Holds a rectangle as left, top, width and height, with Right and Bottom derived. Contains counts
 * points on the edges as inside. Intersect works either in place or on a copy. Equality compares
 * all four fields. _Margin shrinks a rectangle by four margins and never gives a negative size.
 */
using System;

namespace C1.Chart
{
    /// <summary>
    /// A rectangle in chart coordinates.
    /// </summary>
    public struct _Rect
    {
        public double Left;
        public double Top;
        public double Width;
        public double Height;

        public static readonly _Rect Empty = new _Rect();

        public _Rect(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public double Right { get { return Left + Width; } }

        public double Bottom { get { return Top + Height; } }

        public bool Contains(double x, double y)
        {
            return x >= Left && x <= Right && y >= Top && y <= Bottom;
        }

        public bool Contains(_Point pt)
        {
            return Contains(pt.X, pt.Y);
        }

        /// <summary>
        /// Intersects this rectangle with <paramref name="r"/>; returns false when they do not overlap.
        /// </summary>
        public bool Intersect(_Rect r)
        {
            // Example: (0,0,10,10) with (5,5,10,10) gives l=5, t=5, rr=10, b=10, so the result is
            // (5,5,5,5). Rectangles that only touch at an edge give a zero width or height and
            // still return true.
            double l = Math.Max(Left, r.Left), t = Math.Max(Top, r.Top);
            double rr = Math.Min(Right, r.Right), b = Math.Min(Bottom, r.Bottom);
            if (rr < l || b < t)
            {
                // When the rectangles do not overlap, the struct is reset to Empty, with all four
                // fields zero.
                this = Empty;
                return false;
            }
            this = new _Rect(l, t, rr - l, b - t);
            return true;
        }

        public static _Rect Intersect(_Rect a, _Rect b)
        {
            // a is passed by value, so the caller's rectangle is unchanged. When there is no
            // overlap, the result is Empty.
            a.Intersect(b);
            return a;
        }

        public static bool operator ==(_Rect a, _Rect b)
        {
            return a.Left == b.Left && a.Top == b.Top && a.Width == b.Width && a.Height == b.Height;
        }

        public static bool operator !=(_Rect a, _Rect b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is _Rect && this == (_Rect)obj;
        }

        public override int GetHashCode()
        {
            return Left.GetHashCode() ^ Top.GetHashCode() ^ Width.GetHashCode() ^ Height.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", Left, Top, Width, Height);
        }
    }

    /// <summary>
    /// Margins around a rectangle.
    /// </summary>
    public struct _Margin
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public _Margin(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Returns <paramref name="rect"/> shrunk by the margins.
        /// </summary>
        public _Rect Apply(_Rect rect)
        {
            // Example: a width of 10 with Left 3 and Right 8 would be -1, so it is clamped to 0.
            // The origin still moves by Left and Top.
            return new _Rect(rect.Left + Left, rect.Top + Top,
                Math.Max(0, rect.Width - Left - Right), Math.Max(0, rect.Height - Top - Bottom));
        }
    }
}
