// Stand-in for the Direct2D brushes of C1.Util.DX (C1.Util.DX interop library): Brush, SolidColorBrush,
// LinearGradientBrush and its properties, GradientStop and GradientStopCollection. Each keeps what it is made from.
namespace C1.Util.DX.Direct2D
{
    /// <summary>
    /// Each Create ignores its device context and only stores its arguments, unlike Direct2D, where
    /// brushes and gradient stop collections are resources that the device context itself creates.
    /// </summary>
    public class Brush : DXObject
    {
    }

    public class SolidColorBrush : Brush
    {
        private readonly ColorF _color;

        private SolidColorBrush(ColorF color)
        {
            _color = color;
        }

        public static SolidColorBrush Create(DeviceContext context, ColorF color)
        {
            return new SolidColorBrush(color);
        }

        public ColorF GetColor()
        {
            return _color;
        }
    }

    public struct LinearGradientBrushProperties
    {
        public Point2F StartPoint;
        public Point2F EndPoint;
    }

    public struct GradientStop
    {
        public ColorF Color;
        public float Position;
    }

    public class GradientStopCollection : DXObject
    {
        private GradientStopCollection(GradientStop[] stops)
        {
            Stops = stops;
        }

        public GradientStop[] Stops { get; }

        public static GradientStopCollection Create(DeviceContext context, GradientStop[] stops)
        {
            return new GradientStopCollection(stops);
        }
    }

    public class LinearGradientBrush : Brush
    {
        private LinearGradientBrush(LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            Properties = properties;
            GradientStops = stops;
        }

        public LinearGradientBrushProperties Properties { get; }

        public GradientStopCollection GradientStops { get; }

        public static LinearGradientBrush Create(DeviceContext context, LinearGradientBrushProperties properties, GradientStopCollection stops)
        {
            return new LinearGradientBrush(properties, stops);
        }
    }
}
