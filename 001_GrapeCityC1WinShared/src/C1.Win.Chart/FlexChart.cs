using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a cartesian chart that shows bound series with axes, legend, titles and data labels.
    /// </summary>
    [ToolboxItem(true)]
    public class FlexChart : FlexChartBase, IChart
    {
        Axis _axisX;
        Axis _axisY;
        SeriesCollection _series = new SeriesCollection();
        ChartType _chartType = ChartType.Column;
        Stacking _stacking;
        object _dataSource;
        string _bindingX;
        string _binding;
        DataLabel _dataLabel;
        ChartOptions _options;
        ObservableCollection<PlotArea> _plotAreas = new ObservableCollection<PlotArea>();
        ChartSelectionMode _selectionMode = ChartSelectionMode.None;
        ChartStyle _selectionStyle = new ChartStyle();
        Series _selectedSeries;
        int _selectedIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexChart"/> class.
        /// </summary>
        public FlexChart()
        {
            _axisX = new Axis { AxisType = AxisType.X, Position = Position.Bottom };
            _axisY = new Axis { AxisType = AxisType.Y, Position = Position.Left, MajorGrid = true, AxisLine = false, MajorTickMarks = TickMark.None };
            _axisX.Chart = _axisY.Chart = this;
            _series.CollectionChanged += OnSeriesChanged;
            _plotAreas.CollectionChanged += (s, e) => Redraw();
            _selectionStyle.PropertyChanged += (s, e) => Redraw();
            _dataLabel = new DataLabel(this);
            _options = new ChartOptions(this);
            _rendEngine = CreateChartRenderer();
        }

        #region object model

        /// <summary>
        /// Gets the main X axis.
        /// </summary>
        [C1Description("FlexChart.AxisX", "Gets the main X axis.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Axis AxisX
        {
            get { return _axisX; }
        }

        /// <summary>
        /// Gets the main Y axis.
        /// </summary>
        [C1Description("FlexChart.AxisY", "Gets the main Y axis.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Axis AxisY
        {
            get { return _axisY; }
        }

        /// <summary>
        /// Gets the collection of series.
        /// </summary>
        [C1Description("FlexChart.Series", "Gets the collection of series.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series
        {
            get { return _series; }
        }

        /// <summary>
        /// Gets or sets the default chart type of the series.
        /// </summary>
        [DefaultValue(ChartType.Column)]
        [C1Description("FlexChart.ChartType", "Gets or sets the chart type.")]
        public ChartType ChartType
        {
            get { return _chartType; }
            set
            {
                if (_chartType != value)
                {
                    _chartType = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether and how the series are stacked.
        /// </summary>
        [DefaultValue(Stacking.None)]
        [C1Description("FlexChart.Stacking", "Gets or sets the stacking of the series.")]
        public Stacking Stacking
        {
            get { return _stacking; }
            set
            {
                if (_stacking != value)
                {
                    _stacking = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source of the series.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexChart.DataSource", "Gets or sets the data source.")]
        [TypeConverter(typeof(DataSourceConverter))]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;
                    DataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the X values of the series.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexChart.BindingX", "Gets or sets the name of the property that contains the X values.")]
        public string BindingX
        {
            get { return _bindingX; }
            set
            {
                if (_bindingX != value)
                {
                    _bindingX = value;
                    DataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the Y values of the series without a Binding.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexChart.Binding", "Gets or sets the name of the property that contains the Y values.")]
        public string Binding
        {
            get { return _binding; }
            set
            {
                if (_binding != value)
                {
                    _binding = value;
                    DataChanged();
                }
            }
        }

        /// <summary>
        /// Gets the data labels of the chart.
        /// </summary>
        [C1Description("FlexChart.DataLabel", "Gets the data labels.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Gets the options of the chart types.
        /// </summary>
        [C1Description("FlexChart.Options", "Gets the chart options.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Gets the plot areas of the chart.
        /// </summary>
        [C1Description("FlexChart.PlotAreas", "Gets the plot areas.")]
        public ObservableCollection<PlotArea> PlotAreas
        {
            get { return _plotAreas; }
        }

        /// <summary>
        /// Gets or sets what a click on the chart selects.
        /// </summary>
        [DefaultValue(ChartSelectionMode.None)]
        [C1Description("FlexChart.SelectionMode", "Gets or sets the selection mode.")]
        public ChartSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                if (_selectionMode != value)
                {
                    _selectionMode = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets the style of the selected series or point.
        /// </summary>
        [C1Description("FlexChart.SelectionStyle", "Gets the selection style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle SelectionStyle
        {
            get { return _selectionStyle; }
        }

        /// <summary>
        /// Gets or sets the selected series.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Series SelectedSeries
        {
            get { return _selectedSeries; }
            set
            {
                if (_selectedSeries != value)
                {
                    _selectedSeries = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected point.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    Redraw();
                }
            }
        }

        // bars are drawn with the axes swapped
        internal bool IsRotated
        {
            get { return _chartType == ChartType.Bar; }
        }

        /// <summary>
        /// Creates the renderer that lays out and paints the chart.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual ChartRenderer CreateChartRenderer()
        {
            return new ChartRenderer(this);
        }

        /// <summary>
        /// Gets the chart element and the data point at a point of the control.
        /// </summary>
        public HitTestInfo HitTest(Point pt)
        {
            return Renderer.HitTest(new _Point(pt.X, pt.Y));
        }

        /// <summary>
        /// Converts a point of the control to the values of the main axes (AxisX is horizontal, also in bar charts).
        /// </summary>
        public PointF PointToData(Point pt)
        {
            return new PointF((float)_axisX.ConvertBack(pt.X), (float)_axisY.ConvertBack(pt.Y));
        }

        /// <summary>
        /// Gets the range of the data of the series along X (dim 1) or Y (dim 0): the minimum and the maximum.
        /// </summary>
        public double[] GetDataRange(int dim)
        {
            var vals = _series.Where(s => s.Visibility == SeriesVisibility.Visible || s.Visibility == SeriesVisibility.Plot)
                .SelectMany(s => s.GetValues(dim) ?? new double[0]).Where(v => !double.IsNaN(v)).ToArray();
            return vals.Length == 0 ? null : new[] { vals.Min(), vals.Max() };
        }

        /// <summary>
        /// Gets the X items of the data source bound by BindingX: the category labels or the X values.
        /// </summary>
        public List<object> GetXItems()
        {
            IEnumerable src = GetItems(_dataSource);
            if (src == null || string.IsNullOrEmpty(_bindingX))
                return null;
            var items = new List<object>();
            foreach (var o in src)
                items.Add(DataUtils.GetValue(o, _bindingX));
            // the start, intermediate total and total bars of a waterfall have labels of their own; boxes one a category
            _series.OfType<IWaterfall>().FirstOrDefault()?.UpdateXItems(items);
            var box = _series.OfType<IBoxWhiskerData>().FirstOrDefault();
            return box != null ? box.UpdateXItems(items) : items;
        }

        #endregion

        #region implementation

        /// <summary>
        /// Gets whether the chart is shown with its default data: in the designer, before any series is added.
        /// </summary>
        internal bool HasDefaultData()
        {
            return DesignMode && _series.Count == 0;
        }

        internal ChartRenderer Renderer
        {
            get { return (ChartRenderer)_rendEngine; }
        }

        void DataChanged()
        {
            foreach (var s in _series)
                s.ClearValues();
            Redraw();
        }

        void OnSeriesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Series s in e.NewItems)
                {
                    s.SetChart(this);
                    if (s.AxisX != null) s.AxisX.Chart = this;
                    if (s.AxisY != null) s.AxisY.Chart = this;
                }
            }
            Redraw();
        }

        internal override void RenderChart(IRenderEngine engine, double w, double h)
        {
            // re-read the bound data, it may have changed since the last paint
            foreach (var s in _series)
                s.ClearValues();
            Renderer.RenderChart(this, engine, w, h);
        }

        internal override string GetTooltipText(Point pt)
        {
            var hti = HitTest(pt);
            if (hti == null || hti.Series == null || hti.PointIndex < 0 || hti.Distance > 5)
                return null;
            var s = hti.Series as Series;
            string template = s != null && !string.IsNullOrEmpty(s.Tooltip) ? s.Tooltip : ToolTip.Content;
            return Renderer.GetContent(hti, _binding, template, hti.Series.ChartType ?? _chartType);
        }

        /// <summary>
        /// Selects the series or the point under the mouse.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (_selectionMode == ChartSelectionMode.None)
                return;
            var hti = HitTest(e.Location);
            BeginUpdate();
            SelectedSeries = hti?.Series as Series;
            SelectedIndex = hti != null && _selectionMode == ChartSelectionMode.Point ? hti.PointIndex : -1;
            EndUpdate();
        }

        #endregion

        #region IChart

        IList<ISeries> IChart.Series
        {
            get { return _series.List; }
        }

        IAxis IChart.AxisX
        {
            get { return _axisX; }
        }

        IAxis IChart.AxisY
        {
            get { return _axisY; }
        }

        List<IAxis> IChart.GetAxes()
        {
            var axes = new List<IAxis> { _axisX, _axisY };
            foreach (var s in _series)
            {
                if (s.AxisX != null && !axes.Contains(s.AxisX)) axes.Add(s.AxisX);
                if (s.AxisY != null && !axes.Contains(s.AxisY)) axes.Add(s.AxisY);
            }
            return axes;
        }

        bool IChart.IsRotated()
        {
            return IsRotated;
        }

        ChartType IChart.ChartType
        {
            get { return ChartType; }
            set { ChartType = value; }
        }

        Stacking IChart.Stacking
        {
            get { return _stacking; }
        }

        object IPalette.GetColor(int index)
        {
            return GetColor(index);
        }

        object IChart.GetOption(string name)
        {
            var p = typeof(ChartOptions).GetProperty(name);
            return p == null ? null : p.GetValue(_options, null);
        }

        ISeries IChart.SelectedSeries
        {
            get { return _selectedSeries; }
        }

        int IChart.SelectedIndex
        {
            get { return _selectedIndex; }
        }

        ChartSelectionMode IChartBase.SelectionMode
        {
            get { return _selectionMode; }
        }

        _Rect IChart.GetPlotRect()
        {
            return Renderer.PlotRect;
        }

        IList<IPlotArea> IChart.GetPlotAreas()
        {
            return _plotAreas.Cast<IPlotArea>().ToList();
        }

        _Margin IChart.GetPlotMargin()
        {
            // NaN: the plot area is laid out automatically
            return new _Margin(double.NaN, double.NaN, double.NaN, double.NaN);
        }

        List<object> IChart.GetXItems()
        {
            return GetXItems();
        }

        IDataLabel IChart.DataLabel
        {
            get { return _dataLabel; }
        }

        string IChartBase.Header
        {
            get { return Header.Content; }
        }

        string IChartBase.Footer
        {
            get { return Footer.Content; }
        }

        ILegend IChartBase.Legend
        {
            get { return Legend; }
        }

        _Margin IChartBase.GetMargin()
        {
            return GetMargin();
        }

        void IChartBase.OnRendering(IRenderEngine engine, double w, double h)
        {
            OnRendering(engine);
        }

        void IChart.OnRenderingData(IRenderEngine engine)
        {
            // FlexChart draws nothing between the axes and the series
        }

        void IChartBase.OnRendered(IRenderEngine engine, double w, double h)
        {
            Render.ZeroLineRenderer.Render(this, engine);
            OnRendered(engine);
        }

        /// <summary>
        /// Gets the chart style or the style of a named chart element.
        /// </summary>
        protected override _Style GetStyle(string name)
        {
            if (name == "Selected")
                return _selectionStyle.ToStyle();
            return base.GetStyle(name);
        }

        #endregion
    }
}
