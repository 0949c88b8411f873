using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    // FlexChartBase: the DirectX render mode and the export of the chart as an image
    public abstract partial class FlexChartBase
    {
        RenderMode _renderMode;
        DirectXRenderEngine _dxEngine;

        /// <summary>
        /// Gets or sets the API that draws the chart: DirectX draws with Direct2D where it is available, else the chart is drawn with GDI+.
        /// </summary>
        [DefaultValue(RenderMode.Default)]
        [C1Description("FlexChartBase.RenderMode", "Gets or sets the rendering mode of the chart.")]
        public RenderMode RenderMode
        {
            get { return _renderMode; }
            set
            {
                if (_renderMode != value)
                {
                    _renderMode = value;
                    Redraw();
                }
            }
        }

        // paints the chart with Direct2D; false when Direct2D is not available here and the chart is to be drawn with GDI+
        bool PaintDirectX()
        {
            if (_dxEngine == null)
            {
                _dxEngine = new DirectXRenderEngine(this);
                Disposed += (s, e) => _dxEngine.Dispose();
            }
            if (!_dxEngine.IsSupported)
                return false;
            _dxEngine.BeginFrame(true, BackColor);
            _dxEngine.SetFont(Font);
            RenderChart(_dxEngine, ClientSize.Width, ClientSize.Height);
            _dxEngine.EndFrame();
            return true;
        }

        /// <summary>
        /// Copies an image of the chart, at the size of the control, to the clipboard.
        /// </summary>
        public void SaveImage()
        {
            // not disposed: the clipboard may read the image later
            Clipboard.SetImage(GetBitmap(ClientSize.Width, ClientSize.Height));
        }

        /// <summary>
        /// Saves an image of the chart of the given size to a stream, as PNG, JPEG or SVG.
        /// </summary>
        /// <param name="stream">The stream to write the image to.</param>
        /// <param name="format">The format of the image.</param>
        /// <param name="width">The width of the image in pixels.</param>
        /// <param name="height">The height of the image in pixels.</param>
        public void SaveImage(Stream stream, ImageFormat format, int width, int height)
        {
            // the chart is laid out again at the size of the control when it is next painted
            Invalidate();
            if (format == ImageFormat.Svg)
            {
                using (var engine = new SvgRenderEngine(width, height))
                {
                    engine.SetFill(BackColor.ToArgb());
                    engine.SetStroke(0);
                    engine.DrawRect(0, 0, width, height);
                    engine.SetFont(Font);
                    RenderChart(engine, width, height);
                    engine.Save(stream);
                }
                return;
            }
            using (var bmp = GetBitmap(width, height))
                bmp.Save(stream, format == ImageFormat.Jpg ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
        }

        Bitmap GetBitmap(int width, int height)
        {
            var bmp = new Bitmap(width, height);
            using (var g = Graphics.FromImage(bmp))
            using (var engine = new GdiRenderEngine())
            {
                g.Clear(BackColor);
                engine.Attach(g);
                engine.SetFont(Font);
                RenderChart(engine, width, height);
            }
            return bmp;
        }
    }
}
