using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Describes the thickness of a frame around a rectangle: the widths of the left, top, right and bottom sides.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        /// <summary>A thickness of zero on every side.</summary>
        public static readonly Thickness Empty = new Thickness(0);

        /// <summary>Creates a thickness with the same width on every side.</summary>
        public Thickness(int all) : this(all, all, all, all) { }

        /// <summary>Creates a thickness with one width for the left and right sides and one for the top and bottom.</summary>
        public Thickness(int horizontal, int vertical) : this(horizontal, vertical, horizontal, vertical) { }

        /// <summary>Creates a thickness with a width for each side.</summary>
        public Thickness(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>Gets or sets the width of the left side.</summary>
        public int Left { get; set; }
        /// <summary>Gets or sets the width of the top side.</summary>
        public int Top { get; set; }
        /// <summary>Gets or sets the width of the right side.</summary>
        public int Right { get; set; }
        /// <summary>Gets or sets the width of the bottom side.</summary>
        public int Bottom { get; set; }

        /// <summary>Gets whether every side is zero.</summary>
        [Browsable(false)]
        public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;

        /// <summary>Gets the width of the left and right sides together.</summary>
        [Browsable(false)]
        public int Width => Left + Right;

        /// <summary>Gets the height of the top and bottom sides together.</summary>
        [Browsable(false)]
        public int Height => Top + Bottom;

        /// <summary>Returns this thickness grown by <paramref name="value"/> on every side that is not zero.</summary>
        public Thickness Inflate(int value)
        {
            return new Thickness(Left == 0 ? 0 : Left + value, Top == 0 ? 0 : Top + value,
                Right == 0 ? 0 : Right + value, Bottom == 0 ? 0 : Bottom + value);
        }

        /// <summary>Returns the rectangle shrunk by this thickness.</summary>
        public Rectangle Deflate(Rectangle r)
        {
            return new Rectangle(r.X + Left, r.Y + Top, Math.Max(0, r.Width - Left - Right), Math.Max(0, r.Height - Top - Bottom));
        }

        /// <summary>Creates a thickness with the same width on every side.</summary>
        public static implicit operator Thickness(int all) => new Thickness(all);

        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);
        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => Left ^ (Top << 8) ^ (Right << 16) ^ (Bottom << 24);
        public override string ToString() => $"{Left}, {Top}, {Right}, {Bottom}";
    }

    /// <summary>
    /// Describes the radii of the four corners of a rectangle.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public struct Corners : IEquatable<Corners>
    {
        /// <summary>Square corners.</summary>
        public static readonly Corners Empty = new Corners();

        /// <summary>The bottom corners rounded by 3 pixels, the top ones square (a drop-down under its button).</summary>
        public static readonly Corners Bottom = new Corners(0, 0, 3, 3);

        /// <summary>Creates corners with a radius for each corner (the top ones, then the bottom ones, left first).</summary>
        public Corners(int leftTop, int rightTop, int leftBottom, int rightBottom)
        {
            LeftTop = leftTop;
            RightTop = rightTop;
            RightBottom = rightBottom;
            LeftBottom = leftBottom;
        }

        /// <summary>Gets corners of one radius.</summary>
        public static explicit operator Corners(int radius) => new Corners(radius, radius, radius, radius);

        /// <summary>Returns the corners mirrored left to right (for a right-to-left layout).</summary>
        public Corners SwapLeftRight() => new Corners(RightTop, LeftTop, RightBottom, LeftBottom);

        /// <summary>Gets or sets the radius of the left top corner.</summary>
        public int LeftTop { get; set; }
        /// <summary>Gets or sets the radius of the right top corner.</summary>
        public int RightTop { get; set; }
        /// <summary>Gets or sets the radius of the right bottom corner.</summary>
        public int RightBottom { get; set; }
        /// <summary>Gets or sets the radius of the left bottom corner.</summary>
        public int LeftBottom { get; set; }

        /// <summary>Gets whether every corner is square.</summary>
        [Browsable(false)]
        public bool IsEmpty => LeftTop == 0 && RightTop == 0 && RightBottom == 0 && LeftBottom == 0;

        public static bool operator ==(Corners a, Corners b) => a.Equals(b);
        public static bool operator !=(Corners a, Corners b) => !a.Equals(b);
        public bool Equals(Corners o) => LeftTop == o.LeftTop && RightTop == o.RightTop && RightBottom == o.RightBottom && LeftBottom == o.LeftBottom;
        public override bool Equals(object obj) => obj is Corners c && Equals(c);
        public override int GetHashCode() => LeftTop ^ (RightTop << 8) ^ (RightBottom << 16) ^ (LeftBottom << 24);
        public override string ToString() => $"{LeftTop}, {RightTop}, {RightBottom}, {LeftBottom}";
    }

    /// <summary>
    /// How the content of an element is placed along one axis.
    /// </summary>
    public enum Alignment
    {
        /// <summary>At the start (left or top).</summary>
        Near,
        /// <summary>In the middle.</summary>
        Center,
        /// <summary>At the end (right or bottom).</summary>
        Far,
        /// <summary>Filling the whole length.</summary>
        Stretch
    }

    /// <summary>
    /// Where a background image is placed in an element.
    /// </summary>
    public enum ImageAlignment
    {
        LeftTop, LeftCenter, LeftBottom,
        CenterTop, CenterCenter, CenterBottom,
        RightTop, RightCenter, RightBottom,
        Near = LeftTop, Center = CenterCenter
    }

    /// <summary>
    /// How a background image is scaled to an element.
    /// </summary>
    public enum ImageScaling
    {
        /// <summary>Drawn at its own size, clipped to the element.</summary>
        Clip,
        /// <summary>Not drawn.</summary>
        Hide,
        /// <summary>Scaled to fit, keeping its aspect ratio.</summary>
        Scale,
        /// <summary>Stretched to fill the element.</summary>
        Stretch,
        /// <summary>Repeated over the element.</summary>
        Tile,
        /// <summary>Repeated, the last tiles stretched to the edges.</summary>
        TileStretch,
        /// <summary>Repeated along the width.</summary>
        TileHorizontal,
        /// <summary>Repeated along the height.</summary>
        TileVertical,
        None = Clip, Squeeze = Scale, ExpandSquare = Scale, StretchFill = Stretch
    }

    /// <summary>
    /// A brush provider of one solid colour.
    /// </summary>
    internal sealed class SolidBrushProvider : IBrushProvider
    {
        private readonly Color _color;

        public SolidBrushProvider(Color color)
        {
            _color = color;
        }

        public bool DisposeBrushAfterUse => true;

        public Brush GetBrush(Rectangle bounds) => new SolidBrush(_color);

        public Color GetBrushColor() => _color;
    }
}
