// Stand-in for C1.Util.DX.DXGI (C1.Util.DX interop library): Factory2, SwapChain1, Surface2, Format and PresentFlags.
// There is no DXGI here: a swap chain has no buffers and presents nothing.
using System;
using C1.Util.DX.Direct2D;

namespace C1.Util.DX.DXGI
{
    public enum Format
    {
        B8G8R8A8_UNorm = 87,
    }

    [Flags]
    public enum PresentFlags
    {
        None = 0,
    }

    public class Factory2 : DXObject
    {
        public static Factory2 Create()
        {
            return new Factory2();
        }

        /// <summary>Creates the swap chain that presents the device's drawing in the window.</summary>
        public SwapChain1 CreateSwapChainForHwnd(Device device, IntPtr hwnd, Format format)
        {
            return new SwapChain1();
        }
    }

    public class SwapChain1 : DXObject
    {
        public void ResizeBuffers(int bufferCount, int width, int height, Format format, int flags) { }

        /// <summary>The native pointer of a back buffer: none here.</summary>
        public IntPtr GetBuffer(int index, Guid interfaceId)
        {
            return IntPtr.Zero;
        }

        /// <summary>Presents the back buffer; false when the device was lost (never here).</summary>
        public bool Present1(int syncInterval, PresentFlags flags, RectL[] dirtyRects)
        {
            return true;
        }
    }

    public class Surface2 : DXObject
    {
        public Surface2(IntPtr nativePointer) { }
    }
}
