/*
 * Two plain value types for chart geometry: a point (X, Y) and a size (Width, Height), each
 * printed by ToString as its two numbers joined by a comma.
 */
namespace C1.Chart
{
    /// <summary>
    /// A point in chart coordinates.
    /// </summary>
    public struct _Point
    {
        public double X;
        public double Y;

        public _Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// _Point is a struct, so plain assignment already copies it; Clone returns an equal new
        /// value.
        /// </summary>
        public _Point Clone()
        {
            return new _Point(X, Y);
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", X, Y);
        }
    }

    /// <summary>
    /// A size in chart coordinates.
    /// </summary>
    public struct _Size
    {
        public double Width;
        public double Height;

        public _Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", Width, Height);
        }
    }
}
