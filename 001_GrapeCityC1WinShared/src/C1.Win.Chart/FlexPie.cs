using System;
using System.Collections;
using System.Collections.Generic;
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
    /// Represents a pie (or donut) chart: the values bound by <see cref="Binding"/> as slices named by <see cref="BindingName"/>.
    /// </summary>
    [ToolboxItem(true)]
    public class FlexPie : FlexChartBase, IPieChart
    {
        internal PieChartRenderer _renderer;
        internal bool _dirty = true;

        object _dataSource;
        string _binding;
        string _bindingName;
        double _startAngle;
        double _innerRadius;
        double _offset;
        double _selectedItemOffset;
        bool _reversed;
        Position _selectedItemPosition = Position.None;
        PieSelectionMode _selectionMode = PieSelectionMode.None;
        int _selectedIndex = -1;
        PieDataLabel _dataLabel;
        double[] _values;
        string[] _names;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPie"/> class.
        /// </summary>
        public FlexPie()
        {
            _rendEngine = _renderer = CreateChartRenderer();
            _dataLabel = new PieDataLabel(this);
            _observer = new CollectionObserver(DataChanged);
        }

        #region object model

        /// <summary>
        /// Gets or sets the data source of the slices.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexPie.DataSource", "Gets or sets the data source.")]
        [TypeConverter(typeof(DataSourceConverter))]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    _dataSource = value;
                    // a bound observable collection (e.g. FlexPieSliceCollection) redraws the pie when it changes
                    _observer.Observe(value is INotifyCollectionChanged ? new[] { (INotifyCollectionChanged)value } : null);
                    DataChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the slice values.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexPie.Binding", "Gets or sets the name of the property that contains the values.")]
        public string Binding
        {
            get { return _binding; }
            set { if (_binding != value) { _binding = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the slice names.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("FlexPie.BindingName", "Gets or sets the name of the property that contains the names.")]
        public string BindingName
        {
            get { return _bindingName; }
            set { if (_bindingName != value) { _bindingName = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the angle, in degrees, at which the first slice starts.
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("FlexPie.StartAngle", "Gets or sets the starting angle.")]
        public double StartAngle
        {
            get { return _startAngle; }
            set { if (_startAngle != value) { _startAngle = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the size of the hole of a donut, as a fraction of the radius (0 draws a pie).
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("FlexPie.InnerRadius", "Gets or sets the inner radius.")]
        public double InnerRadius
        {
            get { return _innerRadius; }
            set { if (_innerRadius != value) { _innerRadius = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the offset of all the slices from the centre, as a fraction of the radius (exploded pie).
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("FlexPie.Offset", "Gets or sets the slice offset.")]
        public double Offset
        {
            get { return _offset; }
            set { if (_offset != value) { _offset = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets whether the slices go counterclockwise.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("FlexPie.Reversed", "Gets or sets whether the slices go counterclockwise.")]
        public bool Reversed
        {
            get { return _reversed; }
            set { if (_reversed != value) { _reversed = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the offset of the selected slice, as a fraction of the radius.
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("FlexPie.SelectedItemOffset", "Gets or sets the offset of the selected slice.")]
        public double SelectedItemOffset
        {
            get { return _selectedItemOffset; }
            set { if (_selectedItemOffset != value) { _selectedItemOffset = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets where the selected slice is turned to.
        /// </summary>
        [DefaultValue(Position.None)]
        [C1Description("FlexPie.SelectedItemPosition", "Gets or sets the position of the selected slice.")]
        public Position SelectedItemPosition
        {
            get { return _selectedItemPosition; }
            set { if (_selectedItemPosition != value) { _selectedItemPosition = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets whether a click selects a slice.
        /// </summary>
        [DefaultValue(PieSelectionMode.None)]
        [C1Description("FlexPie.SelectionMode", "Gets or sets the selection mode.")]
        public PieSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set { if (_selectionMode != value) { _selectionMode = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the index of the selected slice.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { if (_selectedIndex != value) { _selectedIndex = value; Redraw(); } }
        }

        /// <summary>
        /// Gets the data labels of the slices.
        /// </summary>
        [C1Description("FlexPie.DataLabel", "Gets the data labels.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PieDataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Occurs before a slice is rendered.
        /// </summary>
        public event EventHandler<RenderSliceEventArgs> SliceRendering;

        /// <summary>
        /// Occurs after a slice is rendered.
        /// </summary>
        public event EventHandler<RenderSliceEventArgs> SliceRendered;

        /// <summary>
        /// Gets the chart element and the slice at a point of the control.
        /// </summary>
        public HitTestInfo HitTest(Point pt)
        {
            return _renderer.HitTest(new _Point(pt.X, pt.Y));
        }

        #endregion

        #region implementation

        /// <summary>
        /// Reads the values and the names of the slices from the data source.
        /// </summary>
        protected virtual void Bind()
        {
            var binding = _dataSource is IEnumerable<FlexPieSlice> ? "Value" : _binding;
            var bindingName = _dataSource is IEnumerable<FlexPieSlice> ? "Name" : _bindingName;
            var items = Items();
            _values = null;
            _names = null;
            if (items != null && !string.IsNullOrEmpty(binding))
            {
                _values = new PropertyValueReader(items.Count, binding).GetValues(items, items.Count);
                _names = items.Cast<object>().Select(o => Convert.ToString(DataUtils.GetValue(o, bindingName))).ToArray();
            }
            _dirty = false;
        }

        internal virtual PieChartRenderer CreateChartRenderer()
        {
            return new PieChartRenderer(this);
        }

        IList Items()
        {
            var src = GetItems(_dataSource);
            return src == null ? null : src as IList ?? src.Cast<object>().ToList();
        }

        void DataChanged()
        {
            _dirty = true;
            Redraw();
        }

        internal override string GetTooltipText(Point pt)
        {
            var hti = HitTest(pt);
            if (hti == null || hti.PointIndex < 0 || hti.Distance > 2)
                return null;
            return hti.Format(string.IsNullOrEmpty(ToolTip.Content) ? "{name}: {value}" : ToolTip.Content);
        }

        /// <summary>
        /// Selects the slice under the mouse.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (_selectionMode == PieSelectionMode.Point)
            {
                var hti = HitTest(e.Location);
                SelectedIndex = hti != null && hti.Distance < 2 ? hti.PointIndex : -1;
            }
        }

        #endregion

        #region IPieChart

        int IPieChart.SelectedIndex
        {
            get { return _selectedIndex; }
        }

        double IPieChart.SelectedItemOffset
        {
            get { return _selectedItemOffset; }
        }

        Position IPieChart.SelectedItemPosition
        {
            get { return _selectedItemPosition; }
        }

        bool IPieChart.Reversed
        {
            get { return _reversed; }
        }

        double IPieChart.StartAngle
        {
            get { return _startAngle; }
        }

        double IPieChart.InnerRadius
        {
            get { return _innerRadius; }
        }

        double IPieChart.Offset
        {
            get { return _offset; }
        }

        IPieDataLabel IPieChart.DataLabel
        {
            get { return _dataLabel; }
        }

        double[] IPieChart.GetValues()
        {
            if (_dirty)
                Bind();
            return _values;
        }

        string[] IPieChart.GetNames()
        {
            if (_dirty)
                Bind();
            return _names;
        }

        string[] IPieChart.GetLegendLabels()
        {
            return ((IPieChart)this).GetNames();
        }

        object IPieChart.GetItem(int index)
        {
            var items = Items();
            return items != null && index >= 0 && index < items.Count ? items[index] : null;
        }

        bool IPieChart.OnSliceRendering(IRenderEngine engine, double cx, double cy, int index, double radius, double innerRadius, double startAngle, double sweep)
        {
            var e = new RenderSliceEventArgs(engine, (float)cx, (float)cy, index, (float)radius, (float)innerRadius, (float)startAngle, (float)sweep);
            SliceRendering?.Invoke(this, e);
            return !e.Cancel;
        }

        void IPieChart.OnSliceRendered(IRenderEngine engine, double cx, double cy, int index, double radius, double innerRadius, double startAngle, double sweep)
        {
            SliceRendered?.Invoke(this, new RenderSliceEventArgs(engine, (float)cx, (float)cy, index, (float)radius, (float)innerRadius, (float)startAngle, (float)sweep));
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

        ChartSelectionMode IChartBase.SelectionMode
        {
            get { return _selectionMode == PieSelectionMode.Point ? ChartSelectionMode.Point : ChartSelectionMode.None; }
        }

        _Margin IChartBase.GetMargin()
        {
            return GetMargin();
        }

        void IChartBase.OnRendering(IRenderEngine engine, double width, double height)
        {
            OnRendering(engine);
        }

        void IChartBase.OnRendered(IRenderEngine engine, double width, double height)
        {
            OnRendered(engine);
        }

        object IPalette.GetColor(int index)
        {
            return GetColor(index);
        }

        #endregion
    }
}
