// Stand-in for the value types of C1.Util.DX (C1.Util.DX interop library): ColorF, Point2F, RectF, RectL, Size2L, Matrix3x2.
using System;

namespace C1.Util.DX
{
    /// <summary>A color with float components from 0 to 1.</summary>
    public struct ColorF
    {
        public float R, G, B, A;

        public ColorF(float r, float g, float b, float a)
        {
            R = r; G = g; B = b; A = a;
        }

        public static ColorF FromArgb(int argb)
        {
            return FromArgb((argb >> 24) & 0xff, (argb >> 16) & 0xff, (argb >> 8) & 0xff, argb & 0xff);
        }

        public static ColorF FromArgb(int a, int r, int g, int b)
        {
            return new ColorF(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        public static bool operator ==(ColorF c1, ColorF c2) { return c1.R == c2.R && c1.G == c2.G && c1.B == c2.B && c1.A == c2.A; }

        public static bool operator !=(ColorF c1, ColorF c2) { return !(c1 == c2); }

        public override bool Equals(object obj) { return obj is ColorF && this == (ColorF)obj; }

        public override int GetHashCode() { return (R, G, B, A).GetHashCode(); }
    }

    public struct Point2F
    {
        public float X, Y;

        public Point2F(float x, float y)
        {
            X = x; Y = y;
        }
    }

    public struct RectF
    {
        public float Left, Top, Width, Height;

        public RectF(float x, float y, float width, float height)
        {
            Left = x; Top = y; Width = width; Height = height;
        }
    }

    public struct RectL
    {
        public int Left, Top, Right, Bottom;
    }

    public struct Size2L
    {
        public int Width, Height;

        public Size2L(int width, int height)
        {
            Width = width; Height = height;
        }
    }

    /// <summary>A 2D affine transform applied to row vectors: (x, y, 1) * M.</summary>
    public struct Matrix3x2
    {
        public float M11, M12, M21, M22, M31, M32;

        /// <summary>The rotation by the angle (in degrees, clockwise on screen) about the center.</summary>
        public static Matrix3x2 Rotation(float angle, Point2F center)
        {
            double a = angle * Math.PI / 180;
            float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
            return new Matrix3x2
            {
                M11 = cos, M12 = sin, M21 = -sin, M22 = cos,
                M31 = center.X - center.X * cos + center.Y * sin,
                M32 = center.Y - center.X * sin - center.Y * cos
            };
        }
    }
}
