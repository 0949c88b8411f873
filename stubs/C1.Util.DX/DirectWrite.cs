// Stand-in for C1.Util.DX.DirectWrite (C1.Util.DX interop library): Factory, TextFormat, TextLayout and the font enums.
// There is no DirectWrite here: a text layout is measured with GDI+.
using System.Drawing;

namespace C1.Util.DX.DirectWrite
{
    public enum FactoryType
    {
        Shared,
    }

    public enum FontWeight
    {
        Normal = 400,
        Bold = 700,
    }

    public enum FontStyle
    {
        Normal,
        Italic,
    }

    public enum FontStretch
    {
        Normal = 5,
    }

    public enum ReadingDirection
    {
        LeftToRight,
        TopToBottom,
    }

    public enum FlowDirection
    {
        TopToBottom,
        LeftToRight,
    }

    public class Factory : DXObject
    {
        public static Factory Create(FactoryType factoryType)
        {
            return new Factory();
        }
    }

    public class TextFormat : DXObject
    {
        internal string FamilyName;
        internal FontWeight Weight;
        internal FontStyle Style;
        internal float Size;
        internal ReadingDirection ReadingDirection;

        /// <summary>Creates a text format; the size is in device-independent pixels.</summary>
        public static TextFormat Create(Factory factory, string familyName, object fontCollection, FontWeight weight,
            FontStyle style, FontStretch stretch, float size, string localeName)
        {
            return new TextFormat { FamilyName = familyName, Weight = weight, Style = style, Size = size };
        }

        public void SetReadingDirection(ReadingDirection readingDirection) { ReadingDirection = readingDirection; }

        /// <summary>
        /// The flow direction is dropped here and never affects the measured size, unlike
        /// DirectWrite, where it sets the direction in which lines follow one another.
        /// </summary>
        public void SetFlowDirection(FlowDirection flowDirection) { }
    }

    public struct TextMetrics
    {
        public float Width, Height;
    }

    public class TextLayout : DXObject
    {
        public TextMetrics Metrics { get; private set; }

        /// <summary>Lays the text out within the maximum size (swapped when the format reads top to bottom).</summary>
        public static TextLayout Create(Factory factory, string text, TextFormat format, float maxWidth, float maxHeight)
        {
            bool vertical = format.ReadingDirection == ReadingDirection.TopToBottom;
            var style = (format.Weight == FontWeight.Bold ? System.Drawing.FontStyle.Bold : 0)
                | (format.Style == FontStyle.Normal ? 0 : System.Drawing.FontStyle.Italic);
            using (var font = new Font(format.FamilyName, format.Size, style, GraphicsUnit.Pixel))
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            {
                // GDI+ MeasureString adds a little padding around the text, so sizes here come out
                // somewhat larger than DirectWrite's text metrics for the same string.
                var size = g.MeasureString(text, font, vertical ? new SizeF(maxHeight, maxWidth) : new SizeF(maxWidth, maxHeight));
                return new TextLayout { Metrics = vertical ? new TextMetrics { Width = size.Height, Height = size.Width }
                    : new TextMetrics { Width = size.Width, Height = size.Height } };
            }
        }
    }
}
