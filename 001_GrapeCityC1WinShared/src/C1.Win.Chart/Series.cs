using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a series of data points bound to a data source and shown by a <see cref="FlexChart"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Series : ISeries, IStyleProvider, IDisposable
    {
        string _name;
        string _binding;
        string _bindingX;
        object _dataSource;
        string _legendGroup;
        string _tooltip;
        ChartType? _chartType;
        SeriesVisibility _visibility = SeriesVisibility.Visible;
        SymbolMarker _symbolMarker = SymbolMarker.Dot;
        int _symbolSize = 10;
        int _stackingGroup = -1;
        Axis _axisX;
        Axis _axisY;
        ChartStyle _style = new ChartStyle();
        ChartStyle _altStyle;
        ChartStyle _symbolStyle = new ChartStyle();
        FlexChart _chart;
        Dictionary<int, double[]> _values = new Dictionary<int, double[]>();
        Dictionary<int, Type> _types = new Dictionary<int, Type>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Series"/> class.
        /// </summary>
        public Series()
        {
            _style.PropertyChanged += (s, e) => Invalidate();
            _symbolStyle.PropertyChanged += (s, e) => Invalidate();
        }

        #region object model

        /// <summary>
        /// Gets or sets the series name shown in the legend.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.Name", "Gets or sets the series name.")]
        public string Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the comma-separated names of the properties that give the Y values.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.Binding", "Gets or sets the name of the property that contains the Y values.")]
        public string Binding
        {
            get { return _binding; }
            set { if (_binding != value) { _binding = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the X values; the chart's BindingX when not set.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.BindingX", "Gets or sets the name of the property that contains the X values.")]
        public string BindingX
        {
            get { return _bindingX; }
            set { if (_bindingX != value) { _bindingX = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the data source of the series; the chart's DataSource when not set.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.DataSource", "Gets or sets the series data source.")]
        [TypeConverter(typeof(DataSourceConverter))]
        public object DataSource
        {
            get { return _dataSource; }
            set { if (_dataSource != value) { _dataSource = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets whether the series is shown in the plot area and in the legend.
        /// </summary>
        [DefaultValue(SeriesVisibility.Visible)]
        [C1Description("Series.Visibility", "Gets or sets the series visibility.")]
        public SeriesVisibility Visibility
        {
            get { return _visibility; }
            set { if (_visibility != value) { _visibility = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets the series style.
        /// </summary>
        [C1Description("Series.Style", "Gets the series style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Gets or sets the alternate style, used for negative values.
        /// </summary>
        [C1Description("Series.AltStyle", "Gets or sets the alternate series style.")]
        public ChartStyle AltStyle
        {
            get { return _altStyle; }
            set
            {
                if (_altStyle != value)
                {
                    _altStyle = value;
                    if (value != null)
                        value.PropertyChanged += (s, e) => Invalidate();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the style of the series symbols.
        /// </summary>
        [C1Description("Series.SymbolStyle", "Gets the symbol style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle SymbolStyle
        {
            get { return _symbolStyle; }
        }

        /// <summary>
        /// Gets or sets the size of the series symbols.
        /// </summary>
        [DefaultValue(10)]
        [C1Description("Series.SymbolSize", "Gets or sets the symbol size.")]
        public int SymbolSize
        {
            get { return _symbolSize; }
            set { if (_symbolSize != value) { _symbolSize = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the shape of the series symbols.
        /// </summary>
        [DefaultValue(SymbolMarker.Dot)]
        [C1Description("Series.SymbolMarker", "Gets or sets the symbol marker.")]
        public SymbolMarker SymbolMarker
        {
            get { return _symbolMarker; }
            set { if (_symbolMarker != value) { _symbolMarker = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets an X axis of the series; the chart's AxisX when null.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.AxisX", "Gets or sets the series x-axis.")]
        public Axis AxisX
        {
            get { return _axisX; }
            set { SetAxis(ref _axisX, value, AxisType.X); }
        }

        /// <summary>
        /// Gets or sets a Y axis of the series; the chart's AxisY when null.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.AxisY", "Gets or sets the series y-axis.")]
        public Axis AxisY
        {
            get { return _axisY; }
            set { SetAxis(ref _axisY, value, AxisType.Y); }
        }

        /// <summary>
        /// Gets or sets the group of stacked series the series belongs to.
        /// </summary>
        [DefaultValue(-1)]
        [C1Description("Series.StackingGroup", "Gets or sets the stacking group.")]
        public int StackingGroup
        {
            get { return _stackingGroup; }
            set { if (_stackingGroup != value) { _stackingGroup = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the legend group of the series.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.LegendGroup", "Gets or sets the legend group.")]
        public string LegendGroup
        {
            get { return _legendGroup; }
            set { if (_legendGroup != value) { _legendGroup = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the tooltip template of the series; the chart's ToolTip.Content when not set.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("Series.Tooltip", "Gets or sets the series tooltip.")]
        public string Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; }
        }

        /// <summary>
        /// Gets the chart that shows the series.
        /// </summary>
        [Browsable(false)]
        public FlexChart Chart
        {
            get { return _chart; }
        }

        /// <summary>
        /// Occurs before a symbol of the series is rendered.
        /// </summary>
        public event EventHandler<RenderSymbolEventArgs> SymbolRendering;

        /// <summary>
        /// Occurs after a symbol of the series is rendered.
        /// </summary>
        public event EventHandler<RenderSymbolEventArgs> SymbolRendered;

        /// <summary>
        /// Occurs before the series is rendered.
        /// </summary>
        public event EventHandler<RenderEventArgs> Rendering;

        /// <summary>
        /// Occurs after the series is rendered.
        /// </summary>
        public event EventHandler<RenderEventArgs> Rendered;

        /// <summary>
        /// Gets the values of a dimension: 0 the first Y binding, 1 the X binding, 2 and more the other Y bindings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual double[] GetValues(int dim)
        {
            double[] vals;
            if (!_values.TryGetValue(dim, out vals))
            {
                vals = ReadValues(dim);
                _values[dim] = vals;
            }
            return vals;
        }

        /// <summary>
        /// Releases the series from its chart.
        /// </summary>
        public void Dispose()
        {
            _chart = null;
        }

        #endregion

        #region protected

        /// <summary>
        /// Gets the data source used: the series DataSource or the chart's.
        /// </summary>
        protected internal object ActualItemsSource
        {
            get { return _dataSource ?? _chart?.DataSource; }
        }

        /// <summary>
        /// Gets the Y binding used.
        /// </summary>
        protected internal string ActualBinding
        {
            get { return _binding ?? _chart?.Binding; }
        }

        /// <summary>
        /// Gets the X binding used: the series BindingX or the chart's.
        /// </summary>
        protected internal string ActualBindingX
        {
            get { return string.IsNullOrEmpty(_bindingX) ? _chart?.BindingX : _bindingX; }
        }

        /// <summary>
        /// Redraws the chart of the series.
        /// </summary>
        protected internal void Invalidate()
        {
            if (_chart != null)
                _chart.Redraw();
        }

        /// <summary>
        /// Gets a style of the series: null for the series style, "AltStyle" and "Symbol".
        /// </summary>
        protected virtual _Style GetStyle(string name = null)
        {
            if (name == "AltStyle")
                return _altStyle?.ToStyle();
            if (name == "Symbol")
                return _symbolStyle.ToStyle();
            return _style.ToStyle();
        }

        /// <summary>
        /// Sets a style of the series.
        /// </summary>
        protected virtual void SetStyle(_Style style, string name)
        {
            if (name == "AltStyle")
                (_altStyle ?? (AltStyle = new ChartStyle())).FromStyle(style);
            else if (name == "Symbol")
                _symbolStyle.FromStyle(style);
            else
                _style.FromStyle(style);
        }

        /// <summary>
        /// Called when the data source or a binding changes.
        /// </summary>
        protected virtual void OnDataSourceChanged()
        {
            Invalidate();
        }

        /// <summary>
        /// Gets the chart type of the series, or null for the chart's.
        /// </summary>
        protected virtual ChartType? GetChartType()
        {
            return _chartType;
        }

        /// <summary>
        /// Called before the series is rendered; returns false to skip it.
        /// </summary>
        protected virtual bool OnRendering(IRenderEngine engine)
        {
            var e = new RenderEventArgs(engine);
            Rendering?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>
        /// Called after the series is rendered.
        /// </summary>
        protected virtual void OnRendered(IRenderEngine engine)
        {
            Rendered?.Invoke(this, new RenderEventArgs(engine));
        }

        #endregion

        #region implementation

        internal void SetChart(FlexChart chart)
        {
            _chart = chart;
            ClearValues();
        }

        internal void ClearValues()
        {
            _values.Clear();
            _types.Clear();
        }

        void DataChanged()
        {
            ClearValues();
            OnDataSourceChanged();
        }

        void SetAxis(ref Axis field, Axis value, AxisType type)
        {
            if (field != value)
            {
                field = value;
                if (value != null)
                {
                    value.AxisType = type;
                    value.Chart = _chart;
                }
                Invalidate();
            }
        }

        string GetBindingName(int dim)
        {
            if (dim == 1)
                return ActualBindingX;
            var b = ActualBinding;
            if (string.IsNullOrEmpty(b))
                return null;
            var names = b.Split(',');
            int i = dim == 0 ? 0 : dim - 1;
            return i < names.Length ? names[i].Trim() : null;
        }

        IList GetList()
        {
            var src = ActualItemsSource;
            if (src is IListSource)
                return ((IListSource)src).GetList();
            if (src is IList)
                return (IList)src;
            if (src is IEnumerable)
            {
                var l = new ArrayList();
                foreach (var o in (IEnumerable)src)
                    l.Add(o);
                return l;
            }
            return null;
        }

        double[] ReadValues(int dim)
        {
            string name = GetBindingName(dim);
            var list = GetList();
            if (string.IsNullOrEmpty(name) || list == null || list.Count == 0)
                return null;
            var reader = new PropertyValueReader(list.Count, name);
            var vals = reader.GetValues(ActualItemsSource is IListSource ? ActualItemsSource : list, list.Count);
            _types[dim] = reader.GetValueType();
            return vals;
        }

        #endregion

        #region ISeries

        ChartType? ISeries.ChartType
        {
            get { return GetChartType(); }
            set { if (_chartType != value) { _chartType = value; Invalidate(); } }
        }

        SeriesVisibility ISeries.Visibility
        {
            get { return Visibility; }
            set { Visibility = value; }
        }

        string ISeries.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        IAxis ISeries.AxisX
        {
            get { return _axisX; }
        }

        IAxis ISeries.AxisY
        {
            get { return _axisY; }
        }

        IChart ISeries.Chart
        {
            get { return _chart; }
            set { SetChart(value as FlexChart); }
        }

        double[] ISeries.GetValues(int dim)
        {
            return GetValues(dim);
        }

        DataType ISeries.GetDataType(int dim)
        {
            Type t;
            if (GetValues(dim) != null && _types.TryGetValue(dim, out t) && t == typeof(DateTime))
                return DataType.Date;
            return DataType.Number;
        }

        string ISeries.GetLegendItemName(int index)
        {
            return Name;
        }

        string ISeries.GetLegendItemGroup(int index)
        {
            return LegendGroup;
        }

        object ISeries.GetLegendItemImageSource(int index, ref _Size sz)
        {
            return null;
        }

        _Style ISeries.GetLegendItemStyle(int index)
        {
            return null;
        }

        int ISeries.GetLegendItemLength()
        {
            return 1;
        }

        int ISeries.SymbolSize
        {
            get { return SymbolSize; }
            set { SymbolSize = value; }
        }

        SymbolMarker ISeries.SymbolMarker
        {
            get { return SymbolMarker; }
            set { SymbolMarker = value; }
        }

        object ISeries.GetItem(int i)
        {
            var list = GetList();
            return list != null && i >= 0 && i < list.Count ? list[i] : null;
        }

        bool ISeries.HasCustomSymbol
        {
            get { return SymbolRendering != null; }
        }

        bool ISeries.OnSymbolRendering(IRenderEngine engine, int i, double x, double y)
        {
            var e = new RenderSymbolEventArgs(engine, this, i, new System.Drawing.PointF((float)x, (float)y));
            SymbolRendering?.Invoke(this, e);
            return !e.Cancel;
        }

        void ISeries.OnSymbolRendered(IRenderEngine engine, int i, double x, double y)
        {
            SymbolRendered?.Invoke(this, new RenderSymbolEventArgs(engine, this, i, new System.Drawing.PointF((float)x, (float)y)));
        }

        bool ISeries.OnRendering(IRenderEngine engine)
        {
            return OnRendering(engine);
        }

        void ISeries.OnRendered(IRenderEngine engine)
        {
            OnRendered(engine);
        }

        object ISeries.DataSource
        {
            get { return DataSource; }
            set { DataSource = value; }
        }

        string ISeries.Binding
        {
            get { return Binding; }
            set { Binding = value; }
        }

        string ISeries.BindingX
        {
            get { return BindingX; }
            set { BindingX = value; }
        }

        int ISeries.StackingGroup
        {
            get { return StackingGroup; }
            set { StackingGroup = value; }
        }

        string ISeries.LegendGroup
        {
            get { return LegendGroup; }
            set { LegendGroup = value; }
        }

        _Rect? ISeries.GetDataRect(_Rect currentRect)
        {
            return null;
        }

        IDataLabel ISeries.DataLabel
        {
            get { return null; }
        }

        #endregion

        #region IStyleProvider

        _Style IStyleProvider.GetStyle(string name)
        {
            return GetStyle(name);
        }

        void IStyleProvider.SetStyle(_Style style, string name)
        {
            SetStyle(style, name);
        }

        #endregion
    }
}
