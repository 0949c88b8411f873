/*
 * Renders a chart into a given rectangle. It binds the X items, analyses the series, then derives
 * and pads the axis limits. It lays out the legend, the axes and either one plot area or a grid of
 * several, and draws axes, series, data labels and legend, raising the chart's rendering events
 * along the way. The plotters for each chart family are created on first use, share one DataInfo
 * and are cleared on every pass. The line, area and financial plotters are reused across several
 * chart types by rewriting their Flags just before use. RenderChart sets _chart and _plotRect,
 * which HitTest reads, so HitTest returns null until a first render has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using C1.Chart.Plotters;

namespace C1.Chart
{
    /// <summary>
    /// Provides service for rendering chart types.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ChartRenderer : ChartRendererBase
    {
        /// <summary>
        /// A IChart instance.
        /// </summary>
        protected IChart _chart;
        /// <summary>
        /// Plot area in page coordinates. RenderChart first sets it to the margin-reduced
        /// rectangle, and layoutSingle or layoutMultiple replace it with the laid-out plot area.
        /// HitTest uses it to bound data hits and to detect the PlotArea element.
        /// </summary>
        private _Rect _plotRect;
        private LinePlotter _linePlotter;
        private AreaPlotter _areaPlotter;
        private ColumnPlotter _columnPlotter;
        private HistogramPlotter _histogramPlotter;
        private BubblePlotter _bubblePlotter;
        private FinancialPlotter _financialPlotter;
        private WaterfallPlotter _waterfallPlotter;
        private FunnelPlotter _funnelPlotter;
        private BoxWhiskerPlotter _boxWhiskerPlotter;
        private HitTester _hitTester;
        /// <summary>
        /// Largest SymbolSize over every series of the last RenderData pass, hidden ones included.
        /// HitTest widens the plot rectangle by this amount on each side so that symbols drawn at
        /// the edge still count as hits.
        /// </summary>
        private int symSize;
        
        /// <summary>
        /// DataInfo holds data processing results.
        /// </summary>
        protected DataInfo _dataInfo = new DataInfo();
        /// <summary>
        /// Numeric X values from BindX, with dates stored as OLE Automation dates through
        /// DataUtils.ToOADate. It is filled only when every X item is a number or a date and is
        /// empty otherwise; it goes to Analyse and to the category axis limits.
        /// </summary>
        private List<double> _xvals = new List<double>();
        /// <summary>
        /// Text of each X item, kept by BindX only when at least one item is neither a number nor a
        /// date. It is handed to the category axis in UpdateActualLimits.
        /// </summary>
        private List<string> _xlabels = new List<string>();
        /// <summary>
        /// Data type of the last number or date item seen by BindX, or null. It is used only as a
        /// fallback when DataInfo reports no X data type.
        /// </summary>
        private DataType? _xDataType;

        /// <summary>
        /// Draws data labels after the series and axes, using the hit areas gathered in _hitTester
        /// during RenderData.
        /// </summary>
        private LabelRenderer _labelRenderer;

        /// <summary>
        /// Initializes a new instance of the ChartRenderer class.
        /// </summary>
        /// <param name="chart">IChart instance.</param>
        public ChartRenderer(IChart chart)
        {
            // Only the label renderer is set here. _chart stays null until RenderChart assigns it,
            // so a plotter property or HitTester read before the first render would be built with
            // a null chart.
            _labelRenderer = new LabelRenderer(chart, this);
        }
        
        /// <summary>
        /// Get the area where the data will be rendered.
        /// </summary>
        public _Rect PlotRect
        {
            get { return _plotRect; }
        }
        /// <summary>
        /// Get the DataInfo with data processed results will be rendered.
        /// </summary>
        public DataInfo DataInfo
        {
            get { return _dataInfo; }
        }

        /// <summary>
        /// Gets the line plotter.
        /// </summary>
        protected LinePlotter LinePlotter
        {
            // Created on first use with the current _chart and the shared _dataInfo, then reused
            // for Line, Scatter, LineSymbols, Spline, SplineSymbols, Step and StepSymbols;
            // GetPlotter(ChartType) rewrites its Flags on each request.
            get 
            {
                if (_linePlotter == null)
                {
                    _linePlotter = new LinePlotter(_chart, _dataInfo);
                }
                return _linePlotter;
            }
        }
        /// <summary>
        /// Gets the area plotter.
        /// </summary>
        protected AreaPlotter AreaPlotter
        {
            // Created on first use and shared by Area, SplineArea and StepArea, which differ only
            // in the Flags set by GetPlotter(ChartType).
            get 
            {
                if (_areaPlotter == null)
                {
                    _areaPlotter = new AreaPlotter(_chart, _dataInfo);
                }
                return _areaPlotter; 
            }
        }
        /// <summary>
        /// Gets the column plotter.
        /// </summary>
        protected ColumnPlotter ColumnPlotter
        {
            // Created on first use and shared by the Column and Bar chart types.
            get 
            {
                if (_columnPlotter == null)
                {
                    _columnPlotter = new ColumnPlotter(_chart, _dataInfo);
                }
                return _columnPlotter; 
            }
        }
        /// <summary>
        /// Gets the histogram plotter.
        /// </summary>
        protected HistogramPlotter HistogramPlotter
        {
            // Created on first use; selected for histogram and ranged histogram types and for
            // series implementing IHistogramSeries.
            get
            {
                if (_histogramPlotter == null)
                {
                    _histogramPlotter = new HistogramPlotter(_chart, _dataInfo);
                }
                return _histogramPlotter;
            }
        }
        /// <summary>
        /// Gets the bubble plotter.
        /// </summary>
        protected BubblePlotter BubblePlotter
        {
            get 
            {
                if (_bubblePlotter == null)
                {
                    _bubblePlotter = new BubblePlotter(_chart, _dataInfo);
                }
                return _bubblePlotter; 
            }
        }
        /// <summary>
        /// Gets the financial plotter.
        /// </summary>
        protected FinancialPlotter FinancialPlotter
        {
            // Created on first use; serves Candlestick with the Candle flag and HighLowOpenClose
            // without it, and RenderChart also uses it to pad limits when candle series are drawn
            // under another main plotter.
            get 
            {
                if (_financialPlotter == null)
                {
                    _financialPlotter = new FinancialPlotter(_chart, _dataInfo);
                }
                return _financialPlotter; 
            }
        }
        /// <summary>
        /// Gets the waterfall plotter.
        /// </summary>
        protected WaterfallPlotter WaterfallPlotter
        {
            get
            {
                if (_waterfallPlotter == null)
                {
                    _waterfallPlotter = new WaterfallPlotter(_chart, _dataInfo);
                }
                return _waterfallPlotter;
            }
        }
        /// <summary>
        /// Gets the funnel plotter.
        /// </summary>
        protected FunnelPlotter FunnelPlotter
        {
            get
            {
                if (_funnelPlotter == null)
                {
                    _funnelPlotter = new FunnelPlotter(_chart, _dataInfo);
                }
                return _funnelPlotter;
            }
        }
        /// <summary>
        /// Gets the boxWhisker plotter.
        /// </summary>
        protected BoxWhiskerPlotter BoxWhiskerPlotter
        {
            get
            {
                if (_boxWhiskerPlotter == null)
                {
                    _boxWhiskerPlotter = new BoxWhiskerPlotter(_chart, _dataInfo);
                }
                return _boxWhiskerPlotter;
            }
        }
        /// <summary>
        /// Gets the HitTester with rendered chart.
        /// </summary>
        public HitTester HitTester
        {
            // Created on first request and assigned to each plotter before it plots a series.
            // RenderData clears it at the start of every pass, so it only ever reflects the last
            // render; it stays null until the first data pass.
            get 
            {
                if (_hitTester == null)
                {
                    _hitTester = new HitTester(_chart);
                }
                return _hitTester;
            }
        }
        /// <summary>
        /// Renders the chart.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <param name="engine">The render engine.</param>
        /// <param name="w">The width in which to render.</param>
        /// <param name="h">The height in which to render.</param>
        public void RenderChart(IChart chart, IRenderEngine engine, double w, double h)
        {
            // Renders at the page origin; identical to the six-argument overload with x and y of
            // zero.
            RenderChart(chart, engine, 0, 0, w, h);
        }
        /// <summary>
        /// Renders the chart.
        /// </summary>
        /// <param name="chart">The chart.</param>
        /// <param name="engine">The render engine.</param>
        /// <param name="x">The x-coord in which to render.</param>
        /// <param name="y">The y-coord in which to render.</param>
        /// <param name="w">The width in which to render.</param>
        /// <param name="h">The height in which to render.</param>
        public override void RenderChart(IChartBase chart, IRenderEngine engine, double x, double y, double w, double h)
        {
            // Both the base-class field and _chart refer to the same chart object, and everything
            // below reads the chart through _chart, so the chart is expected to implement IChart.
            _chartBase = _chart = chart as IChart;
            _Size size = new _Size(w, h);
            _Margin margin = chart.GetMargin();
            // The plot rectangle starts as the full size minus the chart margin. For example,
            // w=600, h=400 and a margin of 10 on every side give (10,10,580,380) before the x,y
            // offset is added; Layout narrows it further.
            _Rect rect = new _Rect(margin.Left, margin.Top, w - margin.Left - margin.Right, h - margin.Top - margin.Bottom);
            rect.Left += x;
            rect.Top += y;
            _plotRect = rect;
            bool isRotated = _chart.IsRotated();
            Stacking stacking = _chart.Stacking;
            IAxis ax = _chart.AxisX;
            IAxis ay = _chart.AxisY;
            IList<ISeries> series = _chart.Series;

            // If any series is a histogram or ranged histogram, BindX(true) only clears the X
            // values, labels and type. Analyse then receives null instead of bound X values.
            if (series.Any(s => RenderUtils.IsHistogram(s.ChartType) || RenderUtils.IsRangedHistogram(s.ChartType)))
            {
                BindX(true);
            }
            else
            {
                BindX();
            }
            
            _dataInfo.InitGroupData(series);
            // Null is passed instead of an empty list when no numeric X values were bound, as with
            // categorical or histogram charts. Each log-scale flag is true when that axis has a
            // positive LogBase.
            _dataInfo.Analyse(series, isRotated, stacking, _xvals == null || _xvals.Count == 0 ? null : _xvals, ax.LogBase > 0, ay.LogBase > 0);
            // When either main axis defines group names, X is bound again in full after analysis,
            // even if it was cleared above for histograms. The axis limits below then receive
            // labels and values.
            if(!string.IsNullOrEmpty(_chart.AxisX.GroupNames) || !string.IsNullOrEmpty(_chart.AxisY.GroupNames))
            {
                BindX();
            }
            // Builds the data extent from the analysis. For example, X from 0 to 10 and Y from 5
            // to 25 give (0,5,10,20); when rotated the rectangle is transposed to (5,0,20,10), so
            // Left and Right always follow the horizontal screen direction.
            _Rect dataRect = new _Rect(_dataInfo.getMinX(), this._dataInfo.getMinY(), _dataInfo.getMaxX() - _dataInfo.getMinX(), _dataInfo.getMaxY() - _dataInfo.getMinY());
            if (isRotated)
            {
                dataRect = new _Rect(dataRect.Top, dataRect.Left, dataRect.Height, dataRect.Width);
            }
            
            // The chart-level plotter is chosen before the caches are cleared, so ClearPlotters
            // resets this plotter too before it is used for limits and layout.
            IPlotter plotter = GetPlotter();
            ClearPlotters();

            // The main plotter may widen the extent to suit its chart type, given the X and Y data
            // types found by the analysis.
            dataRect = plotter.AdjustLimits(dataRect, _dataInfo.GetDataTypeX(), _dataInfo.GetDataTypeY());

            // Series can override the chart type, so the loop checks whether any series is a
            // candle or spline type whose extent needs extra room from another plotter.
            bool hasCandle = false, hasSpline = false;
            for (int i = 0; i < series.Count; i++)
            {
                ChartType? chartType = series[i].ChartType;
                if (chartType == ChartType.Candlestick || chartType == ChartType.HighLowOpenClose)
                {
                    hasCandle = true;
                }
                else if (chartType == ChartType.Spline || chartType == ChartType.SplineSymbols
                    || chartType == ChartType.SplineArea)
                {
                    hasSpline = true;
                }
            }
            // Financial padding is added only when the main plotter is not already the financial
            // plotter, which has adjusted the limits above.
            if (hasCandle && plotter != FinancialPlotter)
            {
                dataRect = FinancialPlotter.AdjustLimits(dataRect);
            }
            if(hasSpline)
            {
                // Spline padding is added only when the chart type's name does not begin with
                // Spline; otherwise the main LinePlotter has already handled it.
                if (!_chart.ChartType.ToString().StartsWith("Spline"))
                {
                    dataRect = LinePlotter.AdjustSplineLimits(dataRect);
                }
            }
            // In a rotated chart the bound X runs along AxisY. AxisY therefore receives the X data
            // type, labels and values, and AxisX takes the Y data type with the horizontal extent.
            if (isRotated)
            {
                // The X type from DataInfo takes precedence; the type found by BindX is used only
                // when the analysis produced none.
                DataType? dtx = _dataInfo.GetDataTypeX() ?? _xDataType;

                ax.UpdateActualLimits(_dataInfo.GetDataTypeY(), dataRect.Left, dataRect.Right, null, null);
                ay.UpdateActualLimits(dtx, dataRect.Top, dataRect.Bottom, _xlabels, _xvals);
            }
            else
            {
                DataType? dtx = _dataInfo.GetDataTypeX() ?? _xDataType;
                ax.UpdateActualLimits(dtx, dataRect.Left, dataRect.Right, _xlabels, _xvals);
                ay.UpdateActualLimits(_dataInfo.GetDataTypeY(), dataRect.Top, dataRect.Bottom, null, null);
            }

            // The chart-level font, if set, is applied before titles and axes are measured, so
            // measurements use it.
            _Style st = chart.GetStyle(null);
            if (st != null && st.Font != null)
            {
                engine.SetFont(st.Font);
            }
            // DrawTitle returns the rectangle left for the rest of the chart; the header is
            // handled first, then the footer.
            rect = this.DrawTitle(engine, rect, _chart.Header, false);
            rect = this.DrawTitle(engine, rect, _chart.Footer, true);
            //measure and layout axes, update plot rectangle
            List<IAxis> axes = _chart.GetAxes();
            // Axes after the first two get limits from their own series here, before Layout
            // measures every axis.
            UpdateAuxAxes(axes, isRotated);

            // Layout fixes _plotRect and the axis rectangles; only afterwards can the plotter
            // adjust its own layout.
            this.Layout(engine, rect, size);
            plotter.AdjustLayout();

            // OnRendering is raised after layout is complete and before any axis or data is drawn.
            _chart.OnRendering(engine, w, h);

            // False only for funnel charts, as decided by HasAxes; such charts draw no axes.
            bool renderdata = this.HasAxes();

            bool odt = plotter is HistogramPlotter;

            // Axes are drawn after the data when the AxesOnTop option is true or the main plotter
            // is the histogram plotter; otherwise they are drawn first and the data covers them. A
            // missing or non-boolean option counts as false.
            bool axesOnTop = ((chart as IChart).GetOption("AxesOnTop") as bool? ?? false) || odt;
            if (renderdata && !axesOnTop)
            {
                this.RenderAxes(engine, axes);
            }

            _chart.OnRenderingData(engine);
            this.RenderData(_chart, engine, plotter);

            if (renderdata && axesOnTop)
            {
                RenderAxes(engine, axes);
            }
            // Data labels come after both series and axes, so they paint above them, and after
            // RenderData has filled the hit tester they read.
            this.RenderDataLabels(engine);

            //render legend
            ILegend legend = _chart.Legend;
            // Render is called in both branches; a legend at Position.None is still invoked, with
            // None as its position.
            if (legend.Position != Position.None)
            {
                legend.Render(engine, _legendPosition, _legendRect);
            }
            else
            {
                legend.Render(engine, Position.None, _legendRect);
            }

            // OnRendered is raised last, after the legend.
            chart.OnRendered(engine, w, h);
        }

        private bool HasAxes()
        {
            // The first series' own type decides. With no series, or a first series without a
            // type, the chart type decides; any type other than Funnel has axes.
            IList<ISeries> S = _chart.Series;
            if (S.Count > 0)
            {
                if (S[0].ChartType.HasValue)
                {
                    return S[0].ChartType.Value != ChartType.Funnel;
                }
                else
                {
                    return _chart.ChartType != ChartType.Funnel;
                }
            }
            else
            {
                return _chart.ChartType != ChartType.Funnel;
            }
        }
        /// <summary>
        /// Partition rendering area into areas using in rendering.
        /// </summary>
        /// <param name="engine">The render engine.</param>
        /// <param name="rect">The rectangle that in which to render.</param>
        /// <param name="size">The size that in which to render.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Layout(IRenderEngine engine, _Rect rect, _Size size)
        {
            //measure legend
            if (_chart.Legend.Position != Position.None)
            {
                // The legend is measured first, so its space is removed from rect before the axes
                // and plot area are laid out.
                rect = MeasureLegend(engine, _chart.Legend, rect);
            }

            // Any plot area definition switches to the grid layout; without one a single plot area
            // is laid out.
            if (_chart.GetPlotAreas().Count > 0)
            {
                this.layoutMultiple(engine, rect, size);
            }
            else
            {
                this.layoutSingle(engine, rect, size);
            }
        }
        
        internal virtual void RenderAxes(IRenderEngine engine, IList<IAxis> axes)
        {
            // Axes are drawn in list order, so later axes paint over earlier ones where they
            // overlap.
            for (int i = 0; i < axes.Count; i++)
            {
                axes[i].Render(engine);
            }
        }
        /// <summary>
        /// Cache plotters for fast rendering. be cleared in each rendering loop.
        /// </summary>
        protected virtual void ClearPlotters()
        {
            // Called once per RenderChart. Plotters never requested have null fields and are
            // skipped.
            if (_linePlotter != null)
            {
                _linePlotter.Clear();
            }
            if (_areaPlotter != null)
            {
                _areaPlotter.Clear();
            }
            if (_columnPlotter != null)
            {
                _columnPlotter.Clear();
            }
            if(_bubblePlotter != null)
            {
                _bubblePlotter.Clear();
            }
            if (_financialPlotter != null)
            {
                _financialPlotter.Clear();
            }
            if (_waterfallPlotter != null)
            {
                _waterfallPlotter.Clear();
            }
            if (_funnelPlotter != null)
            {
                _funnelPlotter.Clear();
            }
            if (_boxWhiskerPlotter != null)
            {
                _boxWhiskerPlotter.Clear();
            }
            if (_histogramPlotter != null)
            {
                _histogramPlotter.Clear();
            }
        }
        private void RenderData(IChart chart, IRenderEngine engine, IPlotter plotter)
        {
            // Hit areas from the previous render are dropped before any series is plotted.
            this.HitTester.Clear();
            AnimatedChart core = chart as AnimatedChart;
            // An AnimatedChart supplies its list through GetActualSeries; any other chart uses its
            // Series directly.
            IList<ISeries> series = core == null ? chart.Series : core.GetActualSeries();

            // Reset on each pass, then raised to the largest SymbolSize of every series in the
            // list, including ones that are not drawn.
            symSize = 0;

            for (int i = 0; i < series.Count; i++)
            {
                ISeries ser = series[i];

                symSize = Math.Max(symSize, ser.SymbolSize);

                IPlotter sp = plotter;
                // Each series is drawn by the plotter for its own type, falling back to the chart
                // type. Because GetPlotter rewrites Flags on shared plotters, PlotSeries must
                // follow this lookup before another series is looked up.
                sp = GetPlotter(ser);

                if (IsVisible(core, ser))
                {
                    // A false return from OnRendering skips drawing that series, but OnRendered is
                    // still raised for every visible series.
                    if (ser.OnRendering(engine))
                    {
                        sp.HitTester = this.HitTester;
                        sp.PlotSeries(engine, ser);
                    }
                    ser.OnRendered(engine);
                }
            }
        }

        private bool IsVisible(AnimatedChart fc, ISeries ser)
        {
            // An animated chart that needs a data visibility check can make a series count as
            // visible. Otherwise only Visible and Plot series are drawn, so other values such as
            // Hidden and Legend skip it.
            if(fc != null && fc.NeedDataVisibilityCheck && fc.ContainsVisibleSeries(ser))
            {
                return true;
            }
            else
            {
                return ser.Visibility == SeriesVisibility.Visible || ser.Visibility == SeriesVisibility.Plot;
            }
        }

        /// <summary>
        /// Returns information about the chart at a specified point.
        /// </summary>
        /// <param name="pt">Point to test.</param>
        /// <param name="testLines">if true, consider plot lines hit. (In such case, visibility of lines are not considered.)</param>
        /// <returns>Information about the chart at a specified point.</returns>
        public virtual HitTestInfo HitTest(_Point pt, bool testLines = false)
        {
            // Before the first RenderChart, _chart is null and there is nothing to test.
            if (_chart == null)
            {
                return null;
            }

            HitTestInfo hti = new HitTestInfo(_chart, pt, ChartElement.None);

            // Header, footer and legend are tested first, in that order, and take precedence over
            // anything beneath them.
            if (_headerRect.Contains(pt.X, pt.Y))
            {
                hti.ChartElement = ChartElement.Header;
            }
            else if (_footerRect.Contains(pt.X, pt.Y))
            {
                hti.ChartElement = ChartElement.Footer;
            }
            else if (_legendRect.Contains(pt.X, pt.Y))
            {
                hti.ChartElement = ChartElement.Legend;
                // The legend's index is read as a series index; an index outside the series list
                // leaves only the Legend element set.
                int index = _chart.Legend.HitTest(pt.X, pt.Y);
                if (index >= 0 && index < _chart.Series.Count)
                {
                    hti.SetData(_chart.Series[index], -1);
                }
            }
            else
            {
                // The plot bounds are widened by symSize on each side. For example, a plot from 50
                // to 450 with symSize 10 accepts X from 40 to 460; a NaN coordinate skips the
                // check in that direction.
                bool hitX = double.IsNaN(pt.X) || ((pt.X >= (_plotRect.Left - symSize)) && (pt.X <= (_plotRect.Right + symSize)));
                bool hitY = double.IsNaN(pt.Y) || ((pt.Y >= (_plotRect.Top - symSize)) && (pt.Y <= (_plotRect.Bottom + symSize)));

                // A data point is searched first and only when a data pass has created _hitTester.
                // The element checks below run either way, so a point can carry both a data point
                // and an axis element.
                if (_hitTester != null && hitX && hitY)
                {
                    HitResult hr = _hitTester.HitTest(pt, testLines);
                    if (hr != null && hr.Area != null)
                    {
                        // The hit area's Tag is taken as the DataPoint; a tag of any other type
                        // sets a null data point.
                        hti.SetDataPoint(hr.Area.Tag as DataPoint);
                        hti.Distance = hr.Distance;
                    }
                }

                // AxisX is checked before AxisY, then the plot rectangle, so a point inside both
                // axis rectangles reports AxisX.
                if (_chart.AxisX.Rect.Contains(pt.X, pt.Y))
                {
                    hti.ChartElement = ChartElement.AxisX;
                    hti.Axis = _chart.AxisX;
                }
                else if (_chart.AxisY.Rect.Contains(pt.X, pt.Y))
                {
                    hti.ChartElement = ChartElement.AxisY;
                    hti.Axis = _chart.AxisY;
                }
                else if (_plotRect.Contains(pt.X, pt.Y))
                {
                    hti.ChartElement = ChartElement.PlotArea;
                }
                else
                {
                    // Outside the main axes and plot area, the axes after the first two are
                    // searched in order. The first whose rectangle holds the point sets Axis, and
                    // the element follows its AxisType.
                    hti.ChartElement = ChartElement.ChartArea;
                    // hittest ncec axis
                    var axes = _chart.GetAxes();
                    for (int i = 2; i < axes.Count; i++)
                    {
                        if (axes[i].Rect.Contains(pt.X, pt.Y))
                        {
                            hti.Axis = axes[i];
                            hti.ChartElement = hti.Axis.AxisType == AxisType.X ? ChartElement.AxisX : ChartElement.AxisY;
                            break;
                        }
                    }
                }
            }
            return hti;
        }

        /// <summary>
        /// HitTest the specific series.
        /// </summary>
        /// <param name="pt">Point to test.</param>
        /// <param name="seriesIndex">Series index to test.</param>
        /// <returns></returns>
        public HitTestInfo HitTest(_Point pt, int seriesIndex)
        {
            // Tests one series by index, ignoring header, legend and axes. It returns null before
            // a render, when no hit tester exists, or when no hit area is found.
            if (_chart != null && _hitTester != null)
            {
                HitResult hr = _hitTester.HitTestSeries(pt, seriesIndex, false);
                if (hr != null && hr.Area != null)
                {
                    HitTestInfo hti = new HitTestInfo(_chart, pt, ChartElement.None);
                    hti.SetDataPoint(hr.Area.Tag as DataPoint);
                    hti.Distance = hr.Distance;

                    return hti;
                }
                else { return null; }
            }

            return null;
        }
        /// <summary>
        /// Returns the plotter.
        /// </summary>
        /// <param name="series">The series.</param>
        /// <returns>Plotter.</returns>
        protected virtual IPlotter GetPlotter(ISeries series = null)
        {
            // Special series interfaces take precedence over chart type, in the order waterfall,
            // box-whisker, histogram. With series null the whole chart is scanned, so a single
            // such series selects that plotter for the chart.
            if (series is IWaterfall || (series == null && _chart.Series.Any(s => s is IWaterfall)))
            {
                return WaterfallPlotter;
            }
            if (series is IBoxWhiskerData || (series == null && _chart.Series.Any(s => s is IBoxWhiskerData)))
            {
                return BoxWhiskerPlotter;
            }
            // For a given series only IHistogramSeries matches here, while the chart-wide scan
            // also accepts IRangedHistogramSeries; an unmatched series falls through to its
            // ChartType.
            if (series is IHistogramSeries || (series == null && _chart.Series.Any(s => s is IHistogramSeries || s is IRangedHistogramSeries)))
            {
                return HistogramPlotter;
            }
            // A series without its own ChartType uses the chart's ChartType.
            ChartType chartType = series == null || series.ChartType == null ? _chart.ChartType : series.ChartType.Value;
            return GetPlotter(chartType);
        }
        /// <summary>
        /// Returns the plotter by chart type.
        /// </summary>
        /// <param name="chartType">The chart type.</param>
        /// <returns>Plotter.</returns>
        protected IPlotter GetPlotter(ChartType chartType)
        {
            // A chart type with no case below leaves plotter null, and null is returned.
            IPlotter plotter = null;
            switch (chartType)
            {
                // Line-family types share one LinePlotter and differ only in Flags. Each case
                // changes the cached instance, so the most recent request decides its mode.
                case ChartType.Line:
                    LinePlotter lp = LinePlotter;
                    lp.Flags = PlotterFlags.Lines;
                    plotter = lp;
                    break;
                case ChartType.Scatter:
                    LinePlotter sp = LinePlotter;
                    sp.Flags = PlotterFlags.Symbols;
                    plotter = sp;
                    break;
                case ChartType.LineSymbols:
                    LinePlotter lsp = LinePlotter;
                    lsp.Flags = PlotterFlags.Symbols | PlotterFlags.Lines;
                    plotter = lsp;
                    break;
                // Area clears all Flags; SplineArea and StepArea set Lines plus Splines or Step on
                // the same AreaPlotter.
                case ChartType.Area:
                    AreaPlotter ap = AreaPlotter;
                    ap.Flags = PlotterFlags.None;
                    plotter = ap;
                    break;
                case ChartType.Spline:
                    LinePlotter splp = LinePlotter;
                    splp.Flags = PlotterFlags.Lines | PlotterFlags.Splines;
                    plotter = splp;
                    break;
                case ChartType.SplineSymbols:
                    LinePlotter splsp = LinePlotter;
                    splsp.Flags = PlotterFlags.Symbols | PlotterFlags.Lines | PlotterFlags.Splines;
                    plotter = splsp;
                    break;
                case ChartType.SplineArea:
                    AreaPlotter spa = AreaPlotter;
                    spa.Flags = PlotterFlags.Lines | PlotterFlags.Splines;
                    plotter = spa;
                    break;
                case ChartType.Step:
                    LinePlotter sp1 = LinePlotter;
                    sp1.Flags = PlotterFlags.Lines | PlotterFlags.Step;
                    plotter = sp1;
                    break;
                case ChartType.StepSymbols:
                    LinePlotter ssp = LinePlotter;
                    ssp.Flags = PlotterFlags.Symbols | PlotterFlags.Lines | PlotterFlags.Step;
                    plotter = ssp;
                    break;
                case ChartType.StepArea:
                    AreaPlotter sap = AreaPlotter;
                    sap.Flags = PlotterFlags.Lines | PlotterFlags.Step;
                    plotter = sap;
                    break;
                // Column and Bar both map to the ColumnPlotter, and no Flags are changed.
                case ChartType.Column:
                    plotter = ColumnPlotter;
                    break;
                case ChartType.Bar:
                    plotter = ColumnPlotter;
                    break;
                case ChartType.Histogram:
                case ChartType.RangedHistogram:
                    plotter = HistogramPlotter;
                    break;
                case ChartType.Bubble:
                    plotter = BubblePlotter;
                    break;
                // Candlestick and HighLowOpenClose share the FinancialPlotter; only the Candle
                // flag tells them apart.
                case ChartType.Candlestick:
                    FinancialPlotter fp1 = FinancialPlotter;
                    fp1.Flags = PlotterFlags.Candle;
                    plotter = fp1;
                    break;
                case ChartType.HighLowOpenClose:
                    FinancialPlotter fp2 = FinancialPlotter;
                    fp2.Flags = PlotterFlags.None;
                    plotter = fp2;
                    break;
                case ChartType.Funnel:
                    plotter = FunnelPlotter;
                    break;
            }
            return plotter;
        }
        private void layoutSingle(IRenderEngine engine, _Rect rect, _Size size)
        {
            // The first pass works in coordinates relative to rect's top-left, measuring each axis
            // and pulling in the edges. left, top, right and bottom track the overhang at axis
            // ends; leftf, topf, rightf and bottomf track the space taken by axis bands.
            double w = rect.Width, h = rect.Height;
            // Caps the bands: an X axis may use at most 75% of the height and a Y axis at most 75%
            // of the width, so h=400 caps an X axis at 300. Y sizes are stored length first, with
            // width and height swapped.
            _Size hav = new _Size(w, 0.75 * h);
            _Size vav = new _Size(h, 0.75 * w);

            double left = 0;
            double top = 0;
            double right = w;
            double bottom = h;
            double leftf = 0;
            double topf = 0;
            double rightf = w;
            double bottomf = h;
            List<IAxis> axes = _chart.GetAxes();
            for (int i = 0; i < axes.Count; i++)
            {
                IAxis axis = axes[i];
                double orig = axis.Origin;
                if (axis.AxisType == AxisType.X)
                {
                    double actSize = axis.GetHeight(engine, w);
                    if (actSize > hav.Height)
                    {
                        actSize = hav.Height;
                    }
                    axis.DesiredSize = new _Size(hav.Width, actSize);
                    // An axis has an origin only when Origin is a number strictly between the
                    // crossing axis's limits. It is then placed at that value instead of at the
                    // edge.
                    bool hasOrigin = axis.HasOrigin = (!double.IsNaN(orig) && orig > _chart.AxisY.GetMin() && orig < _chart.AxisY.GetMax());
                    Position pos = axis.Position;
                    // For an X axis, Auto means Bottom.
                    if (pos == Position.Auto)
                    {
                        pos = Position.Bottom;
                    }
                    if (pos == Position.Bottom)
                    {
                        // The overhang reported by AxisHeaderHelper pulls the horizontal edges in;
                        // the largest overhang of any top or bottom X axis wins.
                        left = Math.Max(left, AxisHeaderHelper.GetLeftOverhang(axis));
                        right = Math.Min(right, w - AxisHeaderHelper.GetRightOverhang(axis));
                        if (hasOrigin)
                        {
                            // An axis at its origin reserves only what sticks out past the bottom
                            // edge. For example, origin at y=390 with a band of 30 and bottomf 400
                            // reserves max(0, 390+30-400) = 10.
                            double y = _convertY(orig, topf, bottomf);
                            bottomf -= Math.Max(0, y + actSize - bottomf);
                        }
                        else
                        {
                            bottomf -= actSize;
                        }
                    }
                    else if (pos == Position.Top)
                    {
                        left = Math.Max(left, AxisHeaderHelper.GetLeftOverhang(axis));
                        right = Math.Min(right, w - AxisHeaderHelper.GetRightOverhang(axis));
                        if (hasOrigin)
                        {
                            double y = _convertY(orig, topf, bottomf);
                            // Mirror of the bottom case. For example, topf 0 with the origin at
                            // y=20 and a band of 30 reserves max(0, 0-(20-30)) = 10.
                            topf += Math.Max(0, topf - (y - actSize));
                        }
                        else
                        {
                            topf += actSize;
                        }
                    }
                }
                else if (axis.AxisType == AxisType.Y)
                {
                    double actSize = axis.GetHeight(engine, h);
                    if (actSize > vav.Height)
                    {
                        actSize = vav.Height;
                    }
                    axis.DesiredSize = new _Size(vav.Width, actSize);
                    bool hasOrigin = axis.HasOrigin = (!double.IsNaN(orig) && orig > _chart.AxisX.GetMin() && orig < _chart.AxisX.GetMax());
                    Position pos = axis.Position;
                    if (pos == Position.Auto)
                    {
                        // For a Y axis, Auto means Left.
                        pos = Position.Left;
                    }
                    if (pos == Position.Left)
                    {
                        top = Math.Max(top, AxisHeaderHelper.GetTopOverhang(axis));
                        bottom = Math.Min(bottom, h - AxisHeaderHelper.GetBottomOverhang(axis));

                        if (hasOrigin)
                        {
                            // For example, leftf 0 with the origin at x=20 and a band of 30
                            // reserves max(0, 0-(20-30)) = 10 on the left.
                            double x = _convertX(orig, leftf, rightf);
                            leftf += Math.Max(0, leftf - (x - actSize));
                        }
                        else
                        {
                            leftf += actSize;
                        }
                    }
                    else if (pos == Position.Right)
                    {
                        top = Math.Max(top, AxisHeaderHelper.GetTopOverhang(axis));
                        bottom = Math.Min(bottom, h - AxisHeaderHelper.GetBottomOverhang(axis));
                        if (hasOrigin)
                        {
                            double x = _convertX(orig, leftf, rightf);
                            rightf -= Math.Max(0, x + actSize - rightf);
                        }
                        else
                        {
                            rightf -= actSize;
                        }
                    }
                }
            }
            // Explicit plot margins override the measured edges, and NaN means measure. Left and
            // top are used exactly as given, while right and bottom are measured from the full
            // size, so a width of 600 with plm.Right 20 puts the right edge at 580. Measured edges
            // take the tighter of overhang and band and are shifted by rect's offset.
            _Margin plm = _chart.GetPlotMargin();
            if (!double.IsNaN(plm.Left))
            {
                left = leftf = plm.Left;
            }
            else
            {
                left = leftf = Math.Max(left, leftf) + rect.Left;
            }

            if (!double.IsNaN(plm.Right))
            {
                right = rightf = size.Width - plm.Right;
            }
            else
            {
                right = rightf = Math.Min(right, rightf) + rect.Left;
            }

            if (!double.IsNaN(plm.Top))
            {
                top = topf = plm.Top;
            }
            else
            {
                //title is only work for Top, but not affected by LabelPosition.Top
                top = topf = Math.Max(top, topf) + rect.Top;
                // when XAxis is on Bottom and dataLabel on Top
                // datalabel may be cutted off by plot limit
                IDataLabel dl = _chart.DataLabel;
                // With data labels on top and the X axis not at the top, the top edge is pushed
                // down to at least the height of a measured "0" plus 8, leaving room for labels
                // above the highest points.
                if (dl != null && dl.Position == LabelPosition.Top && _chart.AxisX.Position != Position.Top)
                {
                    _Style dlStyle = ((IStyleProvider)_chart.DataLabel).GetStyle(null);
                    engine.SetFont(dlStyle.Font);
                    _Size lablesize = engine.MeasureString("0");
                    top = topf = Math.Max(top, lablesize.Height + 8);
                }
            }

            if (!double.IsNaN(plm.Bottom))
            {
                bottom = bottomf = size.Height - plm.Bottom;
            }
            else
            {
                bottom = bottomf = Math.Min(bottom, bottomf) + rect.Top;
            }

            // The plot size never drops below 1 by 1, even when axes and margins use up all the
            // space.
            w = Math.Max(1, right - left);
            h = Math.Max(1, bottom - top);

            _plotRect = new _Rect(left, top, w, h);

            // The plot background and border are drawn only when the Plot style has a fill or a
            // stroke.
            _Style style = _chart.GetStyle("Plot");
            if (style != null)
            {
                if (style.Fill != null || style.Stroke != null)
                {
                    engine.SetStroke(style.Stroke);
                    engine.SetStrokeThickness(style.StrokeThickness);
                    engine.SetStrokePattern(style.StrokePattern);
                    engine.SetFill(style.Fill);
                    engine.DrawRect(left, top, w, h);
                }
            }

            // The second pass places the axis bands outward from the final plot edges. bottomf,
            // topf, leftf and rightf now act as running cursors, so stacked axes on the same side
            // do not overlap.
            for (int i = 0; i < axes.Count; i++)
            {
                IAxis axis = axes[i];
                double orig = axis.Origin;

                if (axis.AxisType == AxisType.X)
                {
                    _Rect r = default(_Rect);

                    Position pos = axis.Position;
                    if (pos == Position.Auto)
                    {
                        pos = Position.Bottom;
                    }

                    // An axis without an origin, or at Position.None, sits at the plot edge; None
                    // gets a strip one unit high at the top edge.
                    if (!axis.HasOrigin || pos == Position.None)
                    {
                        if (pos == Position.Bottom)
                        {
                            r = new _Rect(left, bottomf, w, axis.DesiredSize.Height);
                            bottomf += axis.DesiredSize.Height;
                        }
                        else if (pos == Position.Top)
                        {
                            r = new _Rect(left, topf - axis.DesiredSize.Height, w, axis.DesiredSize.Height);
                            topf -= axis.DesiredSize.Height;
                        }
                        else
                        {
                            r = new _Rect(left, topf, w, 1);
                        }
                    }
                    else
                    {
                        // An axis with an origin is placed where that value maps inside the final
                        // plot rectangle.
                        double y = _convertY(orig, _plotRect.Top, _plotRect.Bottom);

                        if (pos == Position.Bottom)
                        {
                            r = new _Rect(left, y, w, axis.DesiredSize.Height);
                            bottomf += Math.Max(0, r.Bottom - _plotRect.Bottom);
                        }
                        else if (pos == Position.Top)
                        {
                            r = new _Rect(left, y - axis.DesiredSize.Height, w, axis.DesiredSize.Height);
                            topf -= Math.Max(0, _plotRect.Top - r.Top);
                        }
                    }
                    axis.Layout(r, _plotRect);
                }
                else if (axis.AxisType == AxisType.Y)
                {
                    _Rect r = default(_Rect);

                    Position pos = axis.Position;
                    if (pos == Position.Auto)
                    {
                        pos = Position.Left;
                    }

                    if (!axis.HasOrigin || pos == Position.None)
                    {
                        if (pos == Position.Left)
                        {
                            // Y axis rectangles use swapped dimensions, matching DesiredSize:
                            // width is the plot height and height is the band thickness.
                            // Position.None gives a one-unit strip at the left edge.
                            r = new _Rect(leftf - axis.DesiredSize.Height, top, h, axis.DesiredSize.Height);
                            leftf -= axis.DesiredSize.Height;
                        }
                        else if (pos == Position.Right)
                        {
                            r = new _Rect(rightf, top, h, axis.DesiredSize.Height);
                            rightf += axis.DesiredSize.Height;
                        }
                        else
                        {
                            r = new _Rect(leftf, top, h, 1);
                        }
                    }
                    else
                    {
                        double x = _convertX(orig, _plotRect.Left, _plotRect.Right);

                        if (pos == Position.Left)
                        {
                            r = new _Rect(x - axis.DesiredSize.Height, top, h, axis.DesiredSize.Height);
                            leftf -= axis.DesiredSize.Height;
                        }
                        else if (pos == Position.Right)
                        {
                            r = new _Rect(x, top, h, axis.DesiredSize.Height);
                            rightf += axis.DesiredSize.Height;
                        }
                    }
                    axis.Layout(r, _plotRect);
                }
            }
        }

        private bool ShowAxis(IAxis axis)
        {
            // If either limit is NaN, max - min is NaN; such axes are skipped throughout the grid
            // layout.
            double min = axis.GetMin();
            double max = axis.GetMax();
            return !double.IsNaN(max - min);
        }

        private void layoutMultiple(IRenderEngine engine, _Rect rect, _Size size)
        {
            double w = rect.Width, h = rect.Height;
            List<_AreaDef> colsa = new List<_AreaDef>();
            List<_AreaDef> rowsa = new List<_AreaDef>();
            List<IAxis> axes = _chart.GetAxes();
            int axesCount = axes.Count;
            IList<IPlotArea> pas = _chart.GetPlotAreas();

            Dictionary<IAxis, _Rect> axisRect = new Dictionary<IAxis, _Rect>();

            // X axes are grouped by their plot area's Column and Y axes by its Row. Axes whose
            // PlotAreaName matches no area go to column or row 0, and the lists grow so that every
            // index up to the highest exists, even if empty.
            for (int i = 0; i < axesCount; i++)
            {
                IAxis axis = axes[i];
                IPlotArea pa = GetPlotArea(pas, axis.PlotAreaName);
                if (axis.AxisType == AxisType.X)
                {
                    int c = pa != null ? pa.Column : 0;
                    while (colsa.Count <= c)
                    {
                        colsa.Add(new _AreaDef());
                    }
                    colsa[c].Axes.Add(axis);
                }
                else if (axis.AxisType == AxisType.Y)
                {
                    int row = pa != null ? pa.Row : 0;
                    while (rowsa.Count <= row)
                    {
                        rowsa.Add(new _AreaDef());
                    }
                    rowsa[row].Axes.Add(axis);
                }
            }
            int cols = colsa.Count;
            int rows = rowsa.Count;

            // Bands are capped at 30% of the height or width here, tighter than the 75% used for a
            // single plot area.
            _Size hav = new _Size(w, 0.3 * h);
            _Size vav = new _Size(h, 0.3 * w);
            double left = 0;
            double top = 0;
            double right = w;
            double bottom = h;

            // Each column is inset by its shown X axes; Bottom axes reduce its bottom and Top axes
            // raise its top. Auto and other positions reserve nothing in this pass.
            for (int i = 0; i < cols; i++)
            {
                _AreaDef adef = colsa[i];
                adef.right = w;
                adef.bottom = h;
                for (int j = 0; j < adef.Axes.Count; j++)
                {
                    IAxis axis = adef.Axes[j];
                    if (!ShowAxis(axis))
                    {
                        continue;
                    }
                    double actSize = axis.GetHeight(engine, axis.AxisType == AxisType.X ? w : h);
                    if (actSize > hav.Height)
                    {
                        actSize = hav.Height;
                    }
                    _Size as1 = new _Size(hav.Width, actSize);
                    axis.DesiredSize = as1;
                    // The first and last columns also keep half of an axis's annotation width free
                    // at the outer edges. For example, an AnnoSize.Width of 40 in column 0 moves
                    // left to at least 20.
                    if (i == 0)
                    {
                        adef.left = Math.Max(adef.left, axis.AnnoSize.Width * 0.5);
                    }
                    if (i == cols - 1)
                    {
                        adef.right = Math.Min(adef.right, w - axis.AnnoSize.Width * 0.5);
                    }
                    if (axis.Position == Position.Bottom)
                    {
                        adef.bottom -= as1.Height;
                    }
                    else if (axis.Position == Position.Top)
                    {
                        adef.top += as1.Height;
                    }
                }
            }
            // Rows work the same way for Y axes. The first and last rows keep half the annotation
            // width free at the top and bottom, and Left or Right axes take their band from the
            // sides.
            for (int i = 0; i < rows; i++)
            {
                _AreaDef adef = rowsa[i];
                adef.right = w;
                adef.bottom = h;
                for (int j = 0; j < adef.Axes.Count; j++)
                {
                    IAxis axis = adef.Axes[j];
                    if (!ShowAxis(axis))
                    {
                        continue;
                    }
                    _Size as1 = new _Size(vav.Width, axis.GetHeight(engine, axis.AxisType == AxisType.X ? w : h));
                    if (as1.Height > vav.Height)
                    {
                        as1.Height = vav.Height;
                    }
                    axis.DesiredSize = as1;
                    if (i == 0)
                    {
                        adef.top = Math.Max(adef.top, axis.AnnoSize.Width * 0.5);
                    }
                    if (i == rows - 1)
                    {
                        adef.bottom = Math.Min(adef.bottom, h - axis.AnnoSize.Width * 0.5);
                    }
                    if (axis.Position == Position.Left)
                    {
                        adef.left += (as1.Height);
                    }
                    else if (axis.Position == Position.Right)
                    {
                        adef.right -= (as1.Height);
                    }
                }
            }

            // combine all areas
            double l1 = 0;
            double t1 = 0;
            double r1 = w;
            double b1 = h;
            // The outer plot bounds are the most restrictive insets over all columns and rows. For
            // example, column lefts of 0 and 20 with a row left of 45 give l1 = 45.
            for (int i = 0; i < cols; i++)
            {
                _AreaDef area = colsa[i];
                l1 = Math.Max(l1, area.left);
                t1 = Math.Max(t1, area.top);
                r1 = Math.Min(r1, area.right);
                b1 = Math.Min(b1, area.bottom);
            }
            for (int i = 0; i < rows; i++)
            {
                _AreaDef area = rowsa[i];
                l1 = Math.Max(l1, area.left);
                t1 = Math.Max(t1, area.top);
                r1 = Math.Min(r1, area.right);
                b1 = Math.Min(b1, area.bottom);
            }

            // Plot margins override the combined insets in the same way as in layoutSingle.
            _Margin pam = _chart.GetPlotMargin();
            if (!double.IsNaN(pam.Left))
            {
                left = l1 = pam.Left;
            }
            else
            {
                l1 = left = Math.Max(left, l1) + rect.Left;
            }

            if (!double.IsNaN(pam.Right))
            {
                right = r1 = size.Width - pam.Right;
            }
            else
            {
                r1 = right = Math.Min(right, r1) + rect.Left;
            }

            if (!double.IsNaN(pam.Top))
            {
                top = t1 = pam.Top;
            }
            else
            {
                t1 = top = Math.Max(top, t1) + rect.Top;
            }

            if (!double.IsNaN(pam.Bottom))
            {
                bottom = b1 = size.Height - pam.Bottom;
            }
            else
            {
                b1 = bottom = Math.Min(bottom, b1) + rect.Top;
            }

            w = Math.Max(1, r1 - l1);
            h = Math.Max(1, b1 - t1);

            _plotRect = new _Rect(l1, t1, w, h);

            _Rect r = _plotRect;

            _Style style = _chart.GetStyle("Plot");
            if (style != null)
            {
                if (style.Fill != null || style.Stroke != null)
                {
                    engine.SetStroke(style.Stroke);
                    engine.SetStrokeThickness(style.StrokeThickness);
                    engine.SetStrokePattern(style.StrokePattern);
                    engine.SetFill(style.Fill);
                    engine.DrawRect(l1, t1, r.Width, r.Height);
                }
            }

            double begin = l1;
            // Column widths come from GridLayout over the whole plot width, and begin moves from
            // left to right across them.
            double[] cwidth = GridLayout.ComputeColumnWidths(_plotRect.Width, cols, pas);
            for (int i = 0; i < cols; i++)
            {
                // The top and bottom cursors restart for each column, so each column's X axes
                // stack independently.
                b1 = bottom;
                t1 = top;
                _AreaDef area = colsa[i];
                double w1 = cwidth[i];
                for (int j = 0; j < area.Axes.Count; j++)
                {
                    IAxis axis = area.Axes[j];
                    if (!ShowAxis(axis))
                    {
                        continue;
                    }
                    _Rect r2 = new _Rect(begin, r.Top, w1, r.Height);
                    _Rect ar = default(_Rect);
                    // Auto counts as Bottom. Any other position leaves ar empty, and the axis is
                    // still laid out against its column rectangle.
                    if (axis.Position == Position.Bottom || axis.Position == Position.Auto)
                    {
                        ar = new _Rect(begin, b1, w1, axis.DesiredSize.Height);
                        b1 += axis.DesiredSize.Height;
                    }
                    else if (axis.Position == Position.Top)
                    {
                        ar = new _Rect(begin, t1 - axis.DesiredSize.Height, w1, axis.DesiredSize.Height);
                        t1 -= axis.DesiredSize.Height;
                    }
                    // Each X axis's column span is recorded for the row pass.
                    axisRect[axis] = r2;
                    axis.Layout(ar, r2);
                }

                // Plot areas in this column get its horizontal span. During the column 0 pass,
                // areas whose column lies past the last column copy the rectangle of the first
                // area in column 0.
                var defaultPlotArea0 = pas.FirstOrDefault(a => a.Column == 0);
                for (int k = 0; k < pas.Count; k++)
                {
                    IPlotArea pa = pas[k];
                    if (pa.Column == i)
                    {
                        pa.Rect = new _Rect(begin, pa.Rect.Top, w1, pa.Rect.Height);
                    }
                    else if (pa.Column >= cols && i == 0 && defaultPlotArea0 != null)
                    {
                        pa.Rect = defaultPlotArea0.Rect;
                    }
                }
                begin += w1;
            }

            // tope moves down from the plot top, one row height at a time.
            double tope = top;

            double[] rheight = GridLayout.ComputeRowHeights(_plotRect.Height, rows, pas);
            for (int i = 0; i < rows; i++)
            {
                l1 = left;
                r1 = right;
                _AreaDef area = rowsa[i];
                double h1 = rheight[i];
                // A row whose bottom would pass the plot bottom by more than one unit gets empty
                // axis layouts and is skipped. For example, plot bottom 400, tope 350 and h1 60
                // give 409 > 400.
                if (tope + h1 - 1 > _plotRect.Bottom)
                {
                    foreach (IAxis axis in area.Axes)
                    {
                        axis.Layout(_Rect.Empty, _Rect.Empty);
                    }
                    tope += h1;
                    continue;
                }
                for (int j = 0; j < area.Axes.Count; j++)
                {
                    IAxis axis = area.Axes[j];
                    if (!ShowAxis(axis))
                    {
                        continue;
                    }
                    _Rect r2 = new _Rect(r.Left, tope, r.Width, h1);
                    // An axis with a recorded column span keeps that horizontal extent; otherwise
                    // the span starts at the plot's left with the first column's width.
                    if (axisRect.ContainsKey(axis))
                    {
                        r2.Left = axisRect[axis].Left;
                        r2.Width = axisRect[axis].Width;
                    }
                    else
                    {
                        if (cwidth != null && cwidth.Length > 0)
                        {
                            r2.Width = cwidth[0];
                        }
                    }
                    _Rect ar = default(_Rect);
                    // Left or Auto Y axes stack outward from the left edge, and Right axes stack
                    // outward from the right edge.
                    if (axis.Position == Position.Left || axis.Position == Position.Auto)
                    {
                        ar = new _Rect(l1 - axis.DesiredSize.Height, tope, h1, axis.DesiredSize.Height);
                        l1 -= axis.DesiredSize.Height;
                    }
                    else if (axis.Position == Position.Right)
                    {
                        ar = new _Rect(r1, tope, h1, axis.DesiredSize.Height);
                        r1 += axis.DesiredSize.Height;
                    }
                    axisRect[axis] = r2;
                    axis.Layout(ar, r2);
                }

                // Plot areas in this row get its vertical span. During the row 0 pass, areas whose
                // row lies past the last row copy the rectangle of the first area in row 0,
                // including any horizontal span set above.
                var defaultPlotArea0 = pas.FirstOrDefault(a => a.Row == 0);
                for (int k = 0; k < pas.Count; k++)
                {
                    IPlotArea pa = pas[k];
                    if (pa.Row == i)
                    {
                        pa.Rect = new _Rect(pa.Rect.Left, tope, pa.Rect.Width, h1);
                    }
                    else if (pa.Row >= rows && i == 0 && defaultPlotArea0 != null)
                    {
                        pa.Rect = defaultPlotArea0.Rect;
                    }
                }
                tope += h1;
            }
        }

        private IPlotArea GetPlotArea(IList<IPlotArea> list, string name)
        {
            // Returns the first area with a matching Name, or null; a null result puts the axis in
            // column or row 0.
            return list.FirstOrDefault(a => a.Name == name);
        }

        //dataLabel rendering is deferred to render stage
        private void RenderDataLabels(IRenderEngine engine)
        {
            // Passes _hitTester as it is, so no hit areas are available when no data pass has
            // created it.
            _labelRenderer.RenderDataLabels(engine, _hitTester);
        }

        private void BindX(bool cleanup = false)
        {
            // The type and both lists are reset on every call. With cleanup the method stops here,
            // leaving no X binding at all.
            _xDataType = null;
            _xlabels.Clear();
            _xvals.Clear();

            if (cleanup)
            {
                return;
            }

            // Each item adds its text to _xlabels. A double, a DateTime or an integral or decimal
            // number also adds a numeric value to _xvals.
            List<object> xl = _chart.GetXItems();
            if (xl != null)
            {
                int count = xl.Count;
                for (int i = 0; i < count; i++)
                {
                    object x = xl[i];
                    if (x is double)
                    {
                        _xvals.Add((double)x);
                        _xDataType = DataType.Number;
                    }
                    else if (x is DateTime)
                    {
                        _xvals.Add(DataUtils.ToOADate((DateTime)x));
                        _xDataType = DataType.Date;
                    }
                    else if (x is DateTime?)
                    {
                        DateTime? dt = (DateTime?)x;
                        double date = dt.HasValue ? DataUtils.ToOADate(dt.Value) : double.NaN;
                        _xvals.Add(date);
                        _xDataType = DataType.Date;
                    }
                    else if (x is long || x is int || x is short || x is decimal || x is byte)
                    {
                        _xvals.Add(System.Convert.ToDouble(x));
                        _xDataType = DataType.Number;
                    }

                    // A null item adds a null label and no value, which makes the binding
                    // categorical.
                    _xlabels.Add(x == null ? null : x.ToString());
                }
                // When every item gave a value, the values are kept and the labels dropped;
                // otherwise the values are dropped and the labels kept. So [1.0, 2.0] keeps values
                // 1 and 2, while [1.0, "B"] keeps labels for both items, and _xDataType still
                // holds the last number or date type seen.
                if (_xvals.Count == count)
                {
                    _xlabels.Clear();
                }
                else
                {
                    _xvals.Clear();
                }
            }
        }

        /// <summary>
        /// Holds the insets accumulated for one grid column or row, together with the axes placed
        /// in it. left and top start at zero, and right and bottom are set to the full size before
        /// use.
        /// </summary>
        private class _AreaDef
        {
            public double left;
            public double right;
            public double top;
            public double bottom;
            public List<IAxis> Axes
            {
                get { return _axes; }
            }
            private List<IAxis> _axes = new List<IAxis>();
        }

        private void UpdateAuxAxes(List<IAxis> axes, bool isRotated)
        {
            // Handles only the axes after the first two. Each gets limits from the series that use
            // it as AxisX or AxisY.
            for (int i = 2; i < axes.Count; i++)
            {
                IAxis ax = axes[i];
                List<ISeries> series = new List<ISeries>();
                for (int j = 0; j < _chart.Series.Count; j++)
                {
                    ISeries ser = _chart.Series[j];
                    if (ser.AxisX == ax || ser.AxisY == ax)
                    {
                        series.Add(ser);
                    }
                }
                double min = double.NaN;
                double max = double.NaN;
                for (int j = 0; j < series.Count; j++)
                {
                    ISeries ser = series[j];
                    // Hidden and Legend-only series do not affect the limits.
                    if (ser.Visibility == SeriesVisibility.Hidden || ser.Visibility == SeriesVisibility.Legend)
                    {
                        continue;
                    }
                    IPlotter plotter = GetPlotter(ser);
                    _Rect dr;
                    // Column and line plotters pad the series extent using the chart-wide data
                    // types; other plotters use the raw series rectangle.
                    if (plotter is ColumnPlotter || plotter is LinePlotter)
                    {
                        dr = plotter.AdjustLimits(DataUtils.GetDataRect(ser), _dataInfo.GetDataTypeX(), _dataInfo.GetDataTypeY());
                    }
                    else
                    {
                        dr = DataUtils.GetDataRect(ser);
                    }
                    if (dr != _Rect.Empty)
                    {
                        // The horizontal extent feeds X axes in normal charts and Y axes in
                        // rotated ones; any other case takes the vertical extent. An empty
                        // rectangle contributes nothing.
                        if ((ax.AxisType == AxisType.X && !isRotated) ||
                            (ax.AxisType == AxisType.Y && isRotated)
                            )
                        {
                            if (double.IsNaN(min) || dr.Left < min)
                            {
                                min = dr.Left;
                            }
                            if (double.IsNaN(max) || dr.Right > max)
                            {
                                max = dr.Right;
                            }
                        }
                        else
                        {
                            if (double.IsNaN(min) || dr.Top < min)
                            {
                                min = dr.Top;
                            }
                            if (double.IsNaN(max) || dr.Bottom > max)
                            {
                                max = dr.Bottom;
                            }
                        }
                    }
                }
                // Limits are updated only when some series uses the axis; if all of them were
                // hidden, min and max stay NaN and are passed as such. The data type comes from
                // the first bound series, through GetDataType(1) for an X axis and GetDataType(0)
                // otherwise.
                if (series.Count > 0)
                {
                    int axi = (ax.AxisType == AxisType.X) ? 1 : 0;
                    DataType dt = series[0].GetDataType(axi);
                    axes[i].UpdateActualLimits(dt, min, max, null, null);
                }
            }
        }

        /// <summary>
        /// Converts point from chart coordinate system into page coordinates.
        /// </summary>
        /// <param name="pt">The point to convert.</param>
        /// <param name="ax">X axis.</param>
        /// <param name="ay">Y axis.</param>
        /// <returns>Point in page coordinate system corresponding passed point.</returns>
        public virtual _Point Convert(_Point pt, IAxis ax, IAxis ay)
        {
            // Each coordinate is mapped through its own axis.
            return new _Point(ax.Convert(pt.X), ay.Convert(pt.Y));
        }

        private double _convertX(double x, double left, double right)
        {
            // Maps x linearly from the X axis limits onto left..right, mirrored when the axis is
            // reversed. For example, limits 0..100 onto 0..400 send x=25 to 100, or to 300 when
            // reversed.
            IAxis ax = _chart.AxisX;
            if (ax.Reversed)
            {
                return right - (right - left) * (x - ax.GetMin()) / (ax.GetMax() - ax.GetMin());
            }
            else
            {
                return left + (right - left) * (x - ax.GetMin()) / (ax.GetMax() - ax.GetMin());
            }
        }

        private double _convertY(double y, double top, double bottom)
        {
            // Screen Y grows downward, so unreversed values are measured up from the bottom. For
            // example, limits 0..100 onto top 0 and bottom 400 send y=25 to 300, or to 100 when
            // reversed.
            IAxis ay = _chart.AxisY;
            if (ay.Reversed)
            {
                return top + (bottom - top) * (y - ay.GetMin()) / (ay.GetMax() - ay.GetMin());
            }
            else
            {
                return bottom - (bottom - top) * (y - ay.GetMin()) / (ay.GetMax() - ay.GetMin());
            }
            
        }

        /// <summary>
        /// Gets the tooltip text.
        /// </summary>
        /// <param name="hti">The HitTestInfo.</param>
        /// <param name="binding">The binding string.</param>
        /// <param name="template">The template string.</param>
        /// <param name="chartType">The chart type.</param>
        /// <returns>Type text.</returns>
        public virtual string GetContent(HitTestInfo hti, string binding, string template, ChartType chartType)
        {
            // A default template is built only when none is given; a given template is used as it
            // is.
            ISeries s = hti.Series;
            string content = null;

            if (s != null)
            {
                if (string.IsNullOrEmpty(template))
                {
                    // The series' own binding overrides the binding argument.
                    binding = string.IsNullOrEmpty(s.Binding) ? binding : s.Binding;
                    string[] bindings = DataUtils.SplitBindings(binding);
                    int blen = bindings != null ? bindings.Length : 0;
                    // A named series puts its name on the first line of the template.
                    template = string.IsNullOrEmpty(s.Name) ? "" : s.Name + "\n";

                    // Bubble shows the first binding followed by the second in parentheses, and
                    // the financial types show H, L, O and C from bindings 0 to 3. For example, a
                    // series named Sales with bindings hi, lo, op and cl gives "Sales\nH: {hi}\nL:
                    // {lo}\nO: {op}\nC: {cl}"; too few bindings fall back to {y}.
                    if (blen >= 2 && chartType == ChartType.Bubble)
                    {
                        template += "{" + bindings[0] + "} ({" + bindings[1] + "})";
                    }
                    else if (blen >= 4 && (chartType == ChartType.Candlestick || chartType == ChartType.HighLowOpenClose))
                    {
                        template += "H: {" + bindings[0] + "}\nL: {" + bindings[1] + "}\nO: {" + bindings[2] + "}\nC: {" + bindings[3] + "}";
                    }
                    else
                    {
                        template += "{y}";
                    }
                }
            }
            else
            {
                // Without a series the default template is {y} alone, with no name line.
                if (string.IsNullOrEmpty(template))
                {
                    template = "{y}";
                }
            }

            // HitTestFormatter fills the template's placeholders from the hit data.
            HitTestFormatter f = new HitTestFormatter(hti);
            content = f.FormatTemplate(template);
            return content;
        }
    }
}
