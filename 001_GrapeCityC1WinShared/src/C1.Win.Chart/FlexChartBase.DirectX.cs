using System.ComponentModel;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    // FlexChartBase: the DirectX render mode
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
    }
}
