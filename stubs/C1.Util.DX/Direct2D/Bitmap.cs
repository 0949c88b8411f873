// Stand-in for the Direct2D bitmaps of C1.Util.DX (C1.Util.DX interop library): Bitmap, Bitmap1, their properties,
// PixelFormat and the enums. A bitmap holds no pixels: there is no device here.
using Format = C1.Util.DX.DXGI.Format;

namespace C1.Util.DX.Direct2D
{
    public enum AlphaMode
    {
        Premultiplied,
        Ignore,
    }

    [System.Flags]
    public enum BitmapOptions
    {
        Target = 1,
        CannotDraw = 2,
    }

    public struct PixelFormat
    {
        public Format Format;
        public AlphaMode AlphaMode;

        public PixelFormat(Format format, AlphaMode alphaMode)
        {
            Format = format;
            AlphaMode = alphaMode;
        }
    }

    public struct BitmapProperties
    {
        public PixelFormat PixelFormat;

        public BitmapProperties(PixelFormat pixelFormat)
        {
            PixelFormat = pixelFormat;
        }
    }

    public struct BitmapProperties1
    {
        public PixelFormat PixelFormat;
        public float DpiX, DpiY;
        public BitmapOptions BitmapOptions;

        public BitmapProperties1(PixelFormat pixelFormat, float dpiX, float dpiY, BitmapOptions bitmapOptions)
        {
            PixelFormat = pixelFormat;
            DpiX = dpiX;
            DpiY = dpiY;
            BitmapOptions = bitmapOptions;
        }
    }

    public class Bitmap : DXObject
    {
    }

    public class Bitmap1 : Bitmap
    {
    }
}
