// Stand-in for C1.Util.DX.Direct2D.Factory1 and the geometry and stroke objects it creates (C1.Util.DX interop library).
// There is no Direct2D on this platform: the factory reports IsSupported false, so its users take their non-DirectX path.
namespace C1.Util.DX.Direct2D
{
    public enum FactoryType
    {
        MultiThreaded,
    }

    public class Factory1 : DXObject
    {
        public static Factory1 Create(FactoryType factoryType)
        {
            return new Factory1();
        }

        /// <summary>Whether Direct2D is available: never here.</summary>
        public bool IsSupported
        {
            get { return false; }
        }

        /// <summary>The desktop DPI: the default 96.</summary>
        public void GetDesktopDpi(out float dpiX, out float dpiY)
        {
            dpiX = dpiY = 96f;
        }

        public Device CreateDevice()
        {
            return new Device();
        }

        public StrokeStyle CreateStrokeStyle(ref StrokeStyleProperties properties, float[] dashes)
        {
            return new StrokeStyle(properties, dashes);
        }

        public PathGeometry CreatePathGeometry()
        {
            return new PathGeometry();
        }
    }

    public enum DashStyle
    {
        Custom,
    }

    public struct StrokeStyleProperties
    {
        public DashStyle DashStyle;
    }

    public class StrokeStyle : DXObject
    {
        internal StrokeStyle(StrokeStyleProperties properties, float[] dashes)
        {
            Properties = properties;
            Dashes = dashes;
        }

        public StrokeStyleProperties Properties { get; }

        public float[] Dashes { get; }
    }

    public enum FigureBegin
    {
        Filled,
        Hollow,
    }

    public enum FigureEnd
    {
        Open,
        Closed,
    }

    /// <summary>A geometry made of figures, each a start point and the points its lines go through.</summary>
    public class PathGeometry : DXObject
    {
        internal readonly System.Collections.Generic.List<Point2F[]> Figures = new System.Collections.Generic.List<Point2F[]>();

        public GeometrySinkNative Open()
        {
            return new GeometrySinkNative(this);
        }
    }

    /// <summary>Writes figures into a <see cref="PathGeometry"/>.</summary>
    public class GeometrySinkNative : DXObject
    {
        private readonly PathGeometry _path;
        private readonly System.Collections.Generic.List<Point2F> _figure = new System.Collections.Generic.List<Point2F>();

        internal GeometrySinkNative(PathGeometry path)
        {
            _path = path;
        }

        public void BeginFigure(Point2F startPoint, FigureBegin figureBegin)
        {
            _figure.Clear();
            _figure.Add(startPoint);
        }

        public void AddLines(Point2F[] points)
        {
            _figure.AddRange(points);
        }

        public void EndFigure(FigureEnd figureEnd)
        {
            if (figureEnd == FigureEnd.Closed)
                _figure.Add(_figure[0]);
            _path.Figures.Add(_figure.ToArray());
        }

        public void Close()
        {
            _figure.Clear();
        }
    }
}
