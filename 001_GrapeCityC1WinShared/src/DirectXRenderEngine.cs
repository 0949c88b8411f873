using System;
using System.Windows.Forms;
using C1.Chart;
using C1.Util.DX;
using C1.Util.DX.Direct2D;
using DWriteFactory = C1.Util.DX.DirectWrite.Factory;
using DWriteFactoryType = C1.Util.DX.DirectWrite.FactoryType;
using FontStretch = C1.Util.DX.DirectWrite.FontStretch;
using FontStyle = C1.Util.DX.DirectWrite.FontStyle;
using FontWeight = C1.Util.DX.DirectWrite.FontWeight;
using FlowDirection = C1.Util.DX.DirectWrite.FlowDirection;
using ReadingDirection = C1.Util.DX.DirectWrite.ReadingDirection;
using TextFormat = C1.Util.DX.DirectWrite.TextFormat;
using TextLayout = C1.Util.DX.DirectWrite.TextLayout;
using Format = C1.Util.DX.DXGI.Format;
using DxgiFactory2 = C1.Util.DX.DXGI.Factory2;
using PresentFlags = C1.Util.DX.DXGI.PresentFlags;
using Surface2 = C1.Util.DX.DXGI.Surface2;
using SwapChain1 = C1.Util.DX.DXGI.SwapChain1;

/// <summary>
/// 2D render engine based on Direct2D and DirectWrite.
/// </summary>
internal partial class DirectXRenderEngine : IRenderEngine, IDisposable, IRenderSurface, IImageLayoutRenderer, IRenderSurface2
{
  /// <summary>
  /// Initializes a new instance of the <see cref="DirectXRenderEngine"/> class.
  /// </summary>
  /// <param name="owner">The owner control. </param>
  public DirectXRenderEngine(Control owner)
  {
    // The factory is created multithreaded, and IsSupported gates all other DirectX work. When it
    // is false, no other factory is made and the handle and dispose handlers do nothing.
    _d2dFactory = Factory1.Create(FactoryType.MultiThreaded);
    if (_d2dFactory.IsSupported)
      Initialize();
    // The device follows the owner's window handle: it is released when the handle is destroyed
    // and attached again to the new handle.
    _owner = owner;
    _owner.HandleCreated += OnOwnerHandleCreated;
    _owner.HandleDestroyed += OnOwnerHandleDestroyed;
    _owner.SizeChanged += OnOwnerSizeChanged;
  }

  /// <summary>
  /// This only records the change. The target is resized at the next BeginFrame, so size events
  /// never touch the target in the middle of a frame.
  /// </summary>
  private void OnOwnerSizeChanged(object sender, EventArgs e) { _resized = true; }

  private void OnOwnerHandleDestroyed(object sender, EventArgs e) { if (_d2dFactory.IsSupported) ReleaseDevice(); }

  private void OnOwnerHandleCreated(object sender, EventArgs e) { if (_d2dFactory.IsSupported) AttachToWindow(_owner.Handle); }

  /// <summary>
  /// Device objects are released before the factories they were created from, such as the stroke
  /// style from _d2dFactory.
  /// </summary>
  public void Dispose()
  {
    if (_d2dFactory.IsSupported)
    {
      ReleaseDevice();
      ReleaseFactories();
    }
  }

  #region init/dispose

  private void Initialize()
  {
    // get system DPI
    float dpiX, dpiY;
    _d2dFactory.GetDesktopDpi(out dpiX, out dpiY);
    // Horizontal and vertical DPI are averaged into a single value, for example 96 and 120 give
    // 108. It sets the bitmap DPI and converts font points in SetFont.
    _dpi = (dpiX + dpiY) / 2f;

    // DirectWrite factory
    _dwriteFactory = DWriteFactory.Create(DWriteFactoryType.Shared);

    // DXGI factory
    _dxgiFactory = DxgiFactory2.Create();

    // The back buffer alpha is ignored. Target|CannotDraw lets the bitmap be a drawing target but
    // never a source for DrawBitmap.
    PixelFormat fmt = new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Ignore);
    _bitmapProperties = new BitmapProperties1(fmt, _dpi, _dpi,
      BitmapOptions.Target | BitmapOptions.CannotDraw);

    // default font
    var ci = System.Globalization.CultureInfo.CurrentUICulture;
    // This is the default font until SetFont replaces it. 16 is the size in device independent
    // pixels, which is 12pt at 96 DPI.
    _textFormat = TextFormat.Create(_dwriteFactory, "Segoe UI", null, FontWeight.Normal, FontStyle.Normal,
      FontStretch.Normal, 16,
      ci.Name);
  }

  private void ReleaseFactories()
  {
    // all these objects are allocated in init funcs
    DXUtil.Dispose(ref _dwriteFactory);
    DXUtil.Dispose(ref _dxgiFactory);
    DXUtil.Dispose(ref _textFormat);
    _d2dFactory.Dispose();
  }

  private void ReleaseDevice()
  {
    // _initialized is cleared here, so a second release does nothing. This covers a destroyed
    // handle followed by Dispose.
    if (_initialized)
    {
      DXUtil.Dispose(ref _strokeBrush);
      DXUtil.Dispose(ref _strokeStyle);
      DXUtil.Dispose(ref _fillBrush);
      DXUtil.Dispose(ref _device);
      DXUtil.Dispose(ref _context);
      DXUtil.Dispose(ref _swapChain);
      _initialized = false;
    }
  }

  #region bitmap target

  /// <summary>
  /// Resizes the swap chain buffers and binds the back buffer as the drawing target.
  /// </summary>
  /// <param name="width">The new width to set as the attached buffers width.</param>
  /// <param name="height">The new height to set as the attached buffers height.</param>
  /// <returns>Returns bool val indicating if the target was updated or not.</returns>
  private bool ResizeTarget(int width, int height)
  {
    // size unchanged
    if (_width != width)
      _width = width;
    else if (_height == height)
      return false;

    // We get here when either dimension differs. _width was already stored above.
    _height = height;

    // The context must drop its reference to the back buffer before ResizeBuffers, which fails
    // while buffer references are outstanding.
    _context.SetTarget(null);

    // A buffer count of 0 keeps the swap chain's existing count.
    _swapChain.ResizeBuffers(0, width, height, Format.B8G8R8A8_UNorm, 0);

    Surface2 dxgiBackBuffer =
      new Surface2(_swapChain.GetBuffer(0, DXUtil.GetGuidFromType(typeof(Surface2))));

    Bitmap1 bitmap = _context.CreateBitmap1FromDxgiSurface(dxgiBackBuffer, _bitmapProperties);

    // The context holds its own reference to the surface through the bitmap, so only this wrapper
    // is released.
    dxgiBackBuffer.Dispose();

    _context.SetTarget(bitmap);

    // SetTarget keeps the bitmap alive. The local reference is released so the context is its only
    // owner.
    bitmap.Dispose();

    return true;
  }

  #endregion
  #endregion

  #region IRenderEngine members

  #region interface

  /// <summary>
  /// Begins page creation.
  /// </summary>
  /// <param name="clear">
  /// Indicates whether previous content should be erased.
  /// </param>
  /// <param name="backColor">
  /// Specifies the color of the page's background.
  /// </param>
  public void BeginFrame(bool clear, System.Drawing.Color backColor)
  {
    // This is the first frame or the frame after a device loss. New buffers have undefined
    // content, so a clear is forced.
    if (!_initialized)
    {
      AttachToWindow(_owner.Handle);
      clear = true;
    }
    else if (_resized)
    {
      // ResizeTarget returns true only when the size really changed, and new buffers must be
      // cleared.
      clear |= ResizeTarget(_owner.Width, _owner.Height);
      _resized = false;
    }

    var dc = _context;

    dc.BeginDraw();

    // Each frame starts aliased. SetAntialiasing can change the mode for the rest of the frame.
    dc.SetAntialiasMode(AntialiasMode.Aliased);

    // Without a clear, drawing goes over the previous frame's content.
    if (clear)
      dc.Clear(ColorF.FromArgb(backColor.A, backColor.R, backColor.G, backColor.B));
  }

  /// <summary>
  /// Ends page creation.
  /// </summary>
  public void EndFrame()
  {
    var dc = _context;

    bool result = dc.EndDraw(true);

    // EndDraw may return D2DERR_RECREATE_TARGET
    // with default pool this happens when the device is lost
    // see: http://msdn.microsoft.com/en-us/library/windows/desktop/ee417025(v=vs.85).aspx
    if (result)
    {
      // No dirty rectangles means the whole buffer is presented.
      RectL[] dirtyRects = null;
      // A sync interval of 0 presents without waiting for vertical blank.
      result = _swapChain.Present1(0, PresentFlags.None, dirtyRects);
    }

    // Any failure drops the device. _initialized is then false, so the next BeginFrame attaches
    // again.
    if (!result)
      ReleaseDevice();
  }

  /// <summary>
  /// Creates the solid color brush used by subsequent stroke operations.
  /// </summary>
  /// <param name="color">The color to create brush from.</param>
  public void SetStrokeColor(int color)
  {
    DXUtil.Dispose(ref _strokeBrush);
    // Color 0 (transparent black) means no brush, and stroke operations then draw nothing. Other
    // zero-alpha values such as 0x00FF0000 still create a brush.
    _strokeBrush = color != 0 ? SolidColorBrush.Create(_context, ColorF.FromArgb(color)) : null;
  }

  #endregion

  #region line drawing

  /// <summary>
  /// Sets a solid border for vector graphics.
  /// </summary>
  /// <param name="thickness">
  /// The thickness of the border stroke. Values must be positive.
  /// </param>
  public void SetStrokeThickness(double thickness) { _strokeThickness = (float)thickness; }

  /// <summary>
  /// Sets the distance between dashes components patterns.
  /// </summary>
  /// <param name="pattern">
  /// The array of length values that alternately describe the lengths 
  /// of the dashes and spaces in dashed patterns. 
  /// Specify values that are multiples of the StrokeThickness.
  /// </param>
  public void SetStrokePattern(double[] pattern)
  {
    // A null pattern gives a solid, visible stroke. An empty array hides strokes. A non-empty
    // array gives a custom dash, and Direct2D scales those lengths by the stroke width.
    DXUtil.Dispose(ref _strokeStyle);
    _strokeVisible = true;
    if (pattern != null)
    {
      int size = pattern.Length;
      if (size > 0)
      {
        float[] dashes = new float[size];
        for (int i = 0; i < size; i++)
          dashes[i] = (float)pattern[i];

        StrokeStyleProperties properties = new StrokeStyleProperties();
        properties.DashStyle = DashStyle.Custom;
        _strokeStyle = _d2dFactory.CreateStrokeStyle(ref properties, dashes);
      }
      else
        _strokeVisible = false;
    }
  }

  #endregion

  #region filled shapes drawing

  /// <summary>
  /// Creates the solid color brush used by subsequent fill operations.
  /// </summary>
  /// <param name="color">The color to create brush from.</param>
  public void SetFillColor(int color)
  {
    DXUtil.Dispose(ref _fillBrush);
    _fillBrush = color != 0 ? SolidColorBrush.Create(_context, ColorF.FromArgb(color)) : null;
  }

  #endregion

  #region misc props

  /// <summary>
  /// Updates the opacity of the specified color.
  /// </summary>
  /// <param name="obj">The color to be altered.</param>
  /// <param name="opacity">The new opacity to set.</param>
  /// <returns>Returns the specified object with the new opacity.</returns>
  public object SetOpacity(object obj, double opacity)
  {
    return RenderUtils.SetOpacity(obj, opacity);
  }

  /// <summary>
  /// Sets the font used by text operations.
  /// </summary>
  /// <param name="font">Font instance to set for text operations.</param>
  public void SetFont(object font)
  {
    // Objects other than System.Drawing.Font are ignored, and the current format stays.
    var f = font as System.Drawing.Font;
    if (f != null)
    {
      DXUtil.Dispose(ref _textFormat);
      // Points are converted to DIPs at _dpi, so 9pt at 96 DPI gives 12.
      _textFormat = TextFormat.Create(_dwriteFactory, f.FontFamily.Name, null, f.Bold ? FontWeight.Bold : FontWeight.Normal,
        f.Italic ? FontStyle.Italic : FontStyle.Normal, FontStretch.Normal,
        f.SizeInPoints * _dpi / 72f,
        System.Globalization.CultureInfo.CurrentUICulture.Name);
    }
  }

  #endregion

  #region shapes drawing

  /// <summary>
  /// Draws a line between two points with the current stroke.
  /// </summary>
  public void DrawLine(double x0, double y0, double x1, double y1)
  {
    if (null != _strokeBrush && _strokeVisible)
    {
      var dc = _context;
      dc.DrawLine(new Point2F((float)x0, (float)y0),
        new Point2F((float)x1, (float)y1), _strokeBrush, _strokeThickness, _strokeStyle);
    }
  }

  /// <summary>
  /// Draws a series of line segments that connect the specified arrays of x and y coordinates.
  /// </summary>
  /// <param name="x">An array of x-coordinates of points being connected alongside y-coordinates array.</param>
  /// <param name="y">An array of y-coordinates of points being connected alongside x-coordinates array.</param>
  public void DrawLines(double[] x, double[] y)
  {
    // The first point starts the figure and the remaining cnt points are added as lines. With
    // fewer than two points nothing is drawn; for example, x of length 3 gives two segments. y
    // must be at least as long as x.
    int cnt = x.Length - 1;

    // final check
    if (cnt > 0 && null != _strokeBrush && _strokeVisible)
    {
      Point2F[] pts = new Point2F[cnt];

      for (int i = 0; i < cnt; i++)
        pts[i] = new Point2F((float)x[i + 1], (float)y[i + 1]);

      PathGeometry path = _d2dFactory.CreatePathGeometry();

      GeometrySinkNative sink = path.Open();

      sink.BeginFigure(new Point2F((float)x[0], (float)y[0]), FigureBegin.Hollow);

      sink.AddLines(pts);

      sink.EndFigure(FigureEnd.Open);

      sink.Close();

      // The sink is closed and released before the geometry is drawn, and the geometry is released
      // right after.
      DXUtil.Dispose(ref sink);

      _context.DrawGeometry(path, _strokeBrush, _strokeThickness, _strokeStyle);

      DXUtil.Dispose(ref path);
    }
  }

  /// <summary>
  /// Draws a series of line segments that connect the specified arrays of x and y coordinates.
  /// Fills the enclosed area.
  /// </summary>
  /// <param name="x">An array of x-coordinates of points being connected alongside y-coordinates array.</param>
  /// <param name="y">An array of y-coordinates of points being connected alongside x-coordinates array.</param>
  public void DrawPolygon(double[] x, double[] y)
  {
    // x must hold at least one point. A single point builds a figure with no lines.
    int cnt = x.Length - 1;

    Point2F[] pts = new Point2F[cnt];

    for (int i = 0; i < cnt; i++)
      pts[i] = new Point2F((float)x[i + 1], (float)y[i + 1]);

    PathGeometry path = _d2dFactory.CreatePathGeometry();

    GeometrySinkNative sink = path.Open();

    sink.BeginFigure(new Point2F((float)x[0], (float)y[0]), FigureBegin.Filled);

    sink.AddLines(pts);

    sink.EndFigure(FigureEnd.Closed);

    sink.Close();

    DXUtil.Dispose(ref sink);

    // The fill is painted after the stroke, so it covers the inner half of the outline.
    if (null != _strokeBrush && _strokeVisible)
      _context.DrawGeometry(path, _strokeBrush, _strokeThickness, _strokeStyle);

    if (null != _fillBrush)
      _context.FillGeometry(path, _fillBrush);

    DXUtil.Dispose(ref path);
  }

  /// <summary>
  /// Draws a rectangle specified by a coordinate pair, a width, and a height.
  /// </summary>
  public void DrawRect(double x, double y, double width, double height)
  {
    var rect = new RectF((float)x, (float)y, (float)width, (float)height);
    if (null != _fillBrush)
    {
      _context.FillRectangle(rect, _fillBrush);

      var solidBrush = _fillBrush as SolidColorBrush;

      // The outline is skipped when the solid fill has the stroke's color. A gradient fill always
      // gets an outline.
      if (null != _strokeBrush && (null == solidBrush || _strokeBrush.GetColor() != solidBrush.GetColor()) && _strokeVisible)
        _context.DrawRectangle(rect, _strokeBrush, _strokeThickness, _strokeStyle);
    }
    else if (null != _strokeBrush && _strokeVisible)
        _context.DrawRectangle(rect, _strokeBrush, _strokeThickness, _strokeStyle);
  }

  /// <summary>
  /// Draws an ellipse specified by its center and radii.
  /// </summary>
  public void DrawEllipse(double x, double y, double width, double height)
  {
    // (x, y) is the center, and width and height are the radii.
    var el = new Ellipse(new Point2F((float)x, (float)y), (float)width, (float)height);
    if (null != _fillBrush)
      _context.FillEllipse(el, _fillBrush);
    if (null != _strokeBrush && _strokeVisible)
      _context.DrawEllipse(el, _strokeBrush, _strokeThickness, _strokeStyle);
  }

  #endregion

  #region image drawing

  /// <summary>
  /// Draws image reduced to fit the specified rectangle.
  /// </summary>
  public void DrawImage(object image, double x, double y,
      double sizex, double sizey)
  {
    var bitmap = image as System.Drawing.Bitmap;

    if (bitmap != null)
    {
      using (var fromBitmap = CreateBitmap(bitmap))
      {
        _context.DrawBitmap(fromBitmap, new RectF((float)x, (float)y, (float)sizex, (float)sizey),
          1, BitmapInterpolationMode.Linear);
      }
    }
  }

  /// <summary>
  /// Draws image filling the target with repeated background image.
  /// </summary>
  /// <param name="image">The image to draw.</param>
  /// <param name="x">The x-coordinate of the upper-left corner of the drawn image. (target)</param>
  /// <param name="y">The y-coordinate of the upper-left corner of the drawn image. (target)</param>
  /// <param name="sizex">The target drawn image width.</param>
  /// <param name="sizey">The target drawn image height.</param>
  public void DrawTiledImage(object image, double x, double y,
    double sizex, double sizey)
  {
    var bitmap = image as System.Drawing.Bitmap;

    if (bitmap != null)
    {
      using (var fromBitmap = CreateBitmap(bitmap))
      {
        using (var effect = _context.CreateEffect(Effect.Tile))
        {
          effect.SetInput(0, fromBitmap, true);
          // The tile rectangle covers the whole source image, so each tile repeats the full
          // bitmap.
          effect.SetValue(0,
            new RectF(0, 0, bitmap.Width, bitmap.Height));
          _context.DrawImage(effect, InterpolationMode.Linear, CompositeMode.SourceOver);
        }
      }
    }
  }

  #region helper funcs

  private Bitmap CreateBitmap(System.Drawing.Bitmap source)
  {
    // Premultiplied alpha matches the Format32bppPArgb lock below, so pixels are copied without
    // conversion.
    BitmapProperties bp = new BitmapProperties(new PixelFormat(Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied));

    System.Drawing.Imaging.BitmapData bitmapData = source.LockBits(new System.Drawing.Rectangle(0, 0, source.Width, source.Height),
      System.Drawing.Imaging.ImageLockMode.ReadOnly,
      System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

    // The stride is 4 bytes per pixel times the width.
    Bitmap d2dBitmap = _context.CreateBitmap(new Size2L(source.Width, source.Height), bitmapData.Scan0, 4 * source.Width, bp);

    // CreateBitmap copies the pixels, so the source can be unlocked straight away.
    source.UnlockBits(bitmapData);
    return d2dBitmap;
  }

  #endregion
  #endregion

  #region estimate drawing size

  /// <summary>
  /// Returns the size, in pixels of a specified string that is drawn in specified styled font.
  /// </summary>
  public _Size MeasureString(string
    text)
  {
    // The 1000 by 1000 layout box bounds the measurement, and longer text is laid out within it.
    TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, 1000, 1000);

    var size = new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

    DXUtil.Dispose(ref textLayout);

    return size;
  }

  /// <summary>
  /// Returns the size, in pixels of a specified string that is clipped by specified size and 
  /// drawn in specified styled font.
  /// </summary>
  public _Size MeasureString(string
    text, _Size size)
  {
    TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, (float)size.Width, (float)size.Height);

    var result = new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

    DXUtil.Dispose(ref textLayout);

    return result;
  }

  #endregion

  #region drawing text

  /// <summary>
  /// Draws a text string in given position and specified styled font.
  /// </summary>
  public void DrawString(string text, _Point location)
  {
    // The fill brush is the text color and the stroke brush is the fallback. With neither, nothing
    // is drawn.
    var brush = _fillBrush ?? _strokeBrush;

    if (null != brush)
    {
      TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, 1000, 1000);

      new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

      _context.DrawTextLayout(new Point2F((float)location.X, (float)location.Y), textLayout, brush);

      DXUtil.Dispose(ref textLayout);
    }
  }

  /// <summary>
  /// Draws a text string in given position and specified styled font.
  /// </summary>
  public void DrawString(string text, _Rect location, TextWrapping wrapping = TextWrapping.None)
  {
    var brush = _fillBrush ?? _strokeBrush;

    if (null != brush)
    {
      TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, (float)location.Width, (float)location.Height);

      new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

      // Truncate clips the glyphs to the layout rectangle. Other modes let text overflow it.
      if (wrapping == TextWrapping.Truncate)
        _context.DrawTextLayout(new Point2F((float)location.Left, (float)location.Top), textLayout, brush, DrawTextOptions.Clip);
      else
        _context.DrawTextLayout(new Point2F((float)location.Left, (float)location.Top), textLayout, brush);

      DXUtil.Dispose(ref textLayout);
    }
  }

  /// <summary>
  /// This draws text rotated about anchor, with location marking the bottom-left of the layout box.
  /// </summary>
  public void DrawStringRotated(string text, _Point location, _Point anchor, double angle)
  {
    Matrix3x2 oldTransform;
    _context.GetTransform(out oldTransform);

    TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, 1000, 1000);

    var size = new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

    // The angle is negated so a positive value turns counterclockwise on the y-down surface. For
    // example, 90 makes the text read bottom to top.
    Matrix3x2 newTransform = Matrix3x2.Rotation(-(float)angle,
      new Point2F((float)anchor.X, (float)anchor.Y));

    _context.SetTransform(ref newTransform);

    // Height is subtracted so location.Y is the bottom edge of the text rather than its top.
    _context.DrawTextLayout(new Point2F((float)location.X, (float)(location.Y - size.Height)), textLayout, _fillBrush ?? _strokeBrush);

    // The caller's transform is restored so later drawing is not rotated.
    _context.SetTransform(ref oldTransform);

    DXUtil.Dispose(ref textLayout);
  }
  #endregion

  #region brushes and clipping

  /// <summary>
  /// Sets a solid stroke color for vector graphics.
  /// </summary>
  /// <param name="color">The color used to stroke vector graphics object.</param>
  public void SetStroke(object color)
  {
    // Types other than int, SolidBrush and null are ignored, and the current stroke stays.
    if (color is int)
      SetStrokeColor((int)color);
    else if (color is System.Drawing.SolidBrush)
      SetStrokeColor(((System.Drawing.SolidBrush)color).Color.ToArgb());
    else if (color == null)
    {
      DXUtil.Dispose(ref _strokeBrush);
      _strokeBrush = null;
    }
  }

  /// <summary>
  /// Sets a solid or gradient fill for vector graphics.
  /// </summary>
  /// <param name="color">The color used to fill vector graphics.</param>
  public void SetFill(object color)
  {
    if (color is int)
      SetFillColor((int)color);
    else if (color is System.Drawing.SolidBrush)
      SetFillColor(((System.Drawing.SolidBrush)color).Color.ToArgb());
    else if (color is System.Drawing.Drawing2D.LinearGradientBrush)
    {
      DXUtil.Dispose(ref _fillBrush);
      _fillBrush = CreateLinearGradientBrush((System.Drawing.Drawing2D.LinearGradientBrush)color);
    }
    else if (color == null)
    {
      DXUtil.Dispose(ref _fillBrush);
      _fillBrush = null;
    }
  }

  /// <summary>
  /// Sets the clipping region to the rectangle specified.
  /// </summary>
  /// <param name="rect">The new clipping region.</param>
  public void SetClipRect(_Rect? rect)
  {
    // A non-null rect pushes a clip that stays until SetClipRect(null) pops it. Direct2D requires
    // pushed clips to be popped before EndDraw.
    if (rect != null)
    {
      _clipRect = rect;
      var ri = rect.Value;
      var args = new RectF((float)ri.Left, (float)ri.Top, (float)ri.Width, (float)ri.Height);
      _context.PushAxisAlignedClip(args, AntialiasMode.Aliased);
    }
    else
    {
      if (_clipRect != null)
        _context.PopAxisAlignedClip();
      _clipRect = null;
    }
  }

  #region helper funcs

  /// <summary>
  /// Creates linear gradient brush.
  /// </summary>
  /// <param name="brush">The specified drawing brush.</param>
  /// <returns>
  /// The instance of the linear gradient brush based on specified drawing brush.
  /// </returns>
  private LinearGradientBrush CreateLinearGradientBrush(System.Drawing.Drawing2D.LinearGradientBrush brush)
  {
    // Only two-color gradients become a brush; anything else returns null. The gradient runs
    // between opposite rectangle corners, so a rectangle (0,0,100,50) goes from (0,0) to (100,50).
    if (brush.LinearColors != null && 2 == brush.LinearColors.Length)
    {
      DeviceContext dc = _context;
      LinearGradientBrushProperties lgbp = new LinearGradientBrushProperties();
      lgbp.StartPoint = new Point2F(brush.Rectangle.Left, brush.Rectangle.Top);
      lgbp.EndPoint = new Point2F(brush.Rectangle.Right, brush.Rectangle.Bottom);
      return LinearGradientBrush.Create(dc, lgbp, GradientStopCollection.Create(_context,
        new GradientStop[] { new GradientStop() { Color = ColorF.FromArgb(brush.LinearColors[0].ToArgb()), Position = 0 },
          new GradientStop() { Color = ColorF.FromArgb(brush.LinearColors[1].ToArgb()), Position = 1 } }));
    }
    return null;
  }

  #endregion
  #endregion

  #endregion

  private Control _owner;
  private float _dpi = 96f;
  private bool _initialized;

  #region vars

  private Factory1 _d2dFactory;
  private DWriteFactory _dwriteFactory;
  private DxgiFactory2 _dxgiFactory;
  private SwapChain1 _swapChain;
  private Device _device;
  private DeviceContext _context;
  private SolidColorBrush _strokeBrush;
  private float _strokeThickness = 1; // make non-zero, default value (1) copied from GDI+
  private StrokeStyle _strokeStyle;
  private Brush _fillBrush;
  private TextFormat _textFormat;
  private BitmapProperties1 _bitmapProperties;
  private bool _strokeVisible = true;
  private bool _resized;
  private int _width;
  private int _height;
  private _Rect? _clipRect;

  #endregion

  /// <summary>
  /// Gets the value of the specified render option.
  /// </summary>
  /// <param name="name">Specifies the option name.</param>
  /// <returns>
  /// Returns the option value, or null if the option is not supported.
  /// </returns>
  public object GetRenderOption(string name)
  {
    // Only this option name is answered. Every other name returns null.
    if (name == "DrawPolygonBufferLength")
      return 1000;
    return null;
  }

  public void SetAntialiasing(bool present)
  {
    // The context is null until the first attach.
    if (_context != null)
      _context.SetAntialiasMode(present ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased);
  }

  #region RenderTests
  /// <summary>
  /// Returns the size, in pixels of a specified string that is drawn vertically in specified styled font.
  /// </summary>
  public _Size MeasureStringRtl(string text)
  {
    // The directions are set on the shared _textFormat, not a copy, so they apply to every layout
    // created until they are set again below.
    _textFormat.SetReadingDirection(ReadingDirection.TopToBottom);
    _textFormat.SetFlowDirection(FlowDirection.LeftToRight);

    TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, 1000, 1000);

    var size = new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

    DXUtil.Dispose(ref textLayout);

    _textFormat.SetFlowDirection(FlowDirection.TopToBottom);
    _textFormat.SetReadingDirection(ReadingDirection.LeftToRight);

    return size;
  }

  /// <summary>
  /// Draws a text string vertically in given position and specified styled font.
  /// </summary>
  public void DrawStringRtl(string text, _Point location)
  {
    var brush = _fillBrush ?? _strokeBrush;

    if (null != brush)
    {
      _textFormat.SetReadingDirection(ReadingDirection.TopToBottom);
      _textFormat.SetFlowDirection(FlowDirection.LeftToRight);

      TextLayout textLayout = TextLayout.Create(_dwriteFactory, text, _textFormat, 1000, 1000);

      new _Size(textLayout.Metrics.Width, textLayout.Metrics.Height);

      _context.DrawTextLayout(new Point2F((float)location.X, (float)location.Y), textLayout, brush);

      DXUtil.Dispose(ref textLayout);

      _textFormat.SetFlowDirection(FlowDirection.TopToBottom);
      _textFormat.SetReadingDirection(ReadingDirection.LeftToRight);
    }
  }

  #endregion
}
