using System.Drawing;

namespace C1.Win.Ribbon
{
    // What a StyleBrushSet makes the brush of a StyleBrush key from, where the key has no plain color.
    internal abstract class BrushSource
    {
        // Returns whether the two sources make the same brush.
        internal static bool SameBrush(BrushSource x, BrushSource y)
        {
            // True when both are null or the same instance. A null x with a non-null y is false;
            // otherwise y's match is decided by x.Equals.
            return ReferenceEquals(x, y) || x != null && x.Equals(y);
        }

        // Returns whether the brush depends on the bounds it fills: then each brush is made for them and disposed after use.
        internal abstract bool DependsOnBounds();

        // Makes the brush for the bounds.
        internal abstract Brush CreateBrush(Rectangle bounds);
    }

    // A brush source of one color.
    internal sealed class ColorBrush : BrushSource
    {
        internal readonly Color FillColor;

        internal ColorBrush(Color color)
        {
            FillColor = color;
        }

        internal override bool DependsOnBounds()
        {
            // One color fills any bounds the same way, so one brush can serve every size.
            return false;
        }

        internal override Brush CreateBrush(Rectangle bounds)
        {
            return new SolidBrush(FillColor);
        }

        public override bool Equals(object obj)
        {
            ColorBrush other = obj as ColorBrush;
            // ARGB values are compared, so Color.Red and Color.FromArgb(255, 0, 0) match even
            // though Color.Equals tells them apart. GetHashCode uses the same value.
            return other != null && other.FillColor.ToArgb() == FillColor.ToArgb();
        }

        public override int GetHashCode()
        {
            return FillColor.ToArgb();
        }
    }
}
