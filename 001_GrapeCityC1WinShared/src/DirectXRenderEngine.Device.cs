using System;
using C1.Chart;
using C1.Util.DX.Direct2D;
using Format = C1.Util.DX.DXGI.Format;

/// <summary>
/// 2D render engine based on Direct2D and DirectWrite: the device and the window it draws in.
/// </summary>
internal partial class DirectXRenderEngine
{
  /// <summary>
  /// Gets whether Direct2D is available; when it is not, the owner draws with another engine.
  /// </summary>
  public bool IsSupported
  {
    get { return _d2dFactory.IsSupported; }
  }

  /// <summary>
  /// Creates the device, its context and the swap chain of the window, and binds the back buffer as the target.
  /// </summary>
  /// <param name="hwnd">The handle of the window to draw in.</param>
  private void AttachToWindow(IntPtr hwnd)
  {
    ReleaseDevice();

    _device = _d2dFactory.CreateDevice();
    _context = _device.CreateDeviceContext();
    _swapChain = _dxgiFactory.CreateSwapChainForHwnd(_device, hwnd, Format.B8G8R8A8_UNorm);

    // force the buffers to the window size
    _width = _height = 0;
    ResizeTarget(_owner.Width, _owner.Height);

    _initialized = true;
  }

  #region IImageLayoutRenderer, IRenderSurface2

  void IImageLayoutRenderer.FillWithImagePattern(object image, double x, double y, double w, double h)
  {
    DrawTiledImage(image, x, y, w, h);
  }

  _Size IRenderSurface2.MeasureStringWrapped(string s)
  {
    return MeasureStringRtl(s);
  }

  void IRenderSurface2.DrawStringWrapped(string s, _Point pt)
  {
    DrawStringRtl(s, pt);
  }

  #endregion
}
