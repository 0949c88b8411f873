// Stand-in for C1.Util.DX.Direct2D.Device, DeviceContext and Effect (C1.Util.DX interop library), with Ellipse and the
// drawing enums. There is no Direct2D here: the context keeps its transform; its drawing calls draw nothing.
using System;
using C1.Util.DX.DirectWrite;
using Surface2 = C1.Util.DX.DXGI.Surface2;

namespace C1.Util.DX.Direct2D
{
    public enum AntialiasMode
    {
        PerPrimitive,
        Aliased,
    }

    public enum BitmapInterpolationMode
    {
        Linear,
    }

    public enum InterpolationMode
    {
        Linear,
    }

    public enum CompositeMode
    {
        SourceOver,
    }

    [Flags]
    public enum DrawTextOptions
    {
        None = 0,
        Clip = 2,
    }

    public struct Ellipse
    {
        public Point2F Point;
        public float RadiusX, RadiusY;

        public Ellipse(Point2F point, float radiusX, float radiusY)
        {
            Point = point;
            RadiusX = radiusX;
            RadiusY = radiusY;
        }
    }

    public class Device : DXObject
    {
        public DeviceContext CreateDeviceContext()
        {
            return new DeviceContext();
        }
    }

    /// <summary>A built-in effect, created by <see cref="DeviceContext.CreateEffect"/> from its class id.</summary>
    public class Effect : DXObject
    {
        /// <summary>The class id of the tile effect.</summary>
        public static readonly Guid Tile = new Guid("B0784138-3B76-4BC5-B13B-0FA2AD02659F");

        public void SetInput(int index, Bitmap input, bool invalidate) { }

        public void SetValue(int index, RectF value) { }
    }

    public class DeviceContext : DXObject
    {
        private Matrix3x2 _transform = new Matrix3x2 { M11 = 1, M22 = 1 };

        internal DeviceContext() { }

        public void SetTarget(Bitmap1 target) { }

        public Bitmap1 CreateBitmap1FromDxgiSurface(Surface2 surface, BitmapProperties1 properties) { return new Bitmap1(); }

        /// <summary>
        /// The pixel data and pitch are ignored, so nothing is copied into the bitmap here, unlike
        /// Direct2D, which fills the new bitmap from that memory.
        /// </summary>
        public Bitmap CreateBitmap(Size2L size, IntPtr data, int pitch, BitmapProperties properties) { return new Bitmap(); }

        public Effect CreateEffect(Guid effectId) { return new Effect(); }

        public void SetAntialiasMode(AntialiasMode mode) { }

        public void GetTransform(out Matrix3x2 transform) { transform = _transform; }

        public void SetTransform(ref Matrix3x2 transform) { _transform = transform; }

        public void BeginDraw() { }

        /// <summary>Ends drawing; false when the target must be recreated (never here).</summary>
        public bool EndDraw(bool throwOnRecreate) { return true; }

        public void Clear(ColorF color) { }

        public void DrawLine(Point2F p0, Point2F p1, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }

        public void DrawGeometry(PathGeometry geometry, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }

        public void FillGeometry(PathGeometry geometry, Brush brush) { }

        public void DrawRectangle(RectF rect, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }

        public void FillRectangle(RectF rect, Brush brush) { }

        public void DrawEllipse(Ellipse ellipse, Brush brush, float strokeWidth, StrokeStyle strokeStyle) { }

        public void FillEllipse(Ellipse ellipse, Brush brush) { }

        public void DrawBitmap(Bitmap bitmap, RectF destination, float opacity, BitmapInterpolationMode mode) { }

        public void DrawImage(Effect effect, InterpolationMode interpolationMode, CompositeMode compositeMode) { }

        public void DrawTextLayout(Point2F origin, TextLayout layout, Brush brush, DrawTextOptions options = DrawTextOptions.None) { }

        /// <summary>
        /// No clip stack is kept, so pushes and pops go unchecked here, whereas Direct2D reports a
        /// push without its matching pop, or a pop without a push, when drawing ends.
        /// </summary>
        public void PushAxisAlignedClip(RectF clipRect, AntialiasMode mode) { }

        public void PopAxisAlignedClip() { }
    }
}
