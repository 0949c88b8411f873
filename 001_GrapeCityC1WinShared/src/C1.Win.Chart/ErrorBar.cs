using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a series that shows the error amount of each value as a bar above and/or below the point,
    /// drawn by the chart type of the series (column, bar, line or scatter).
    /// </summary>
    public class ErrorBar : Series, IErrorBar, ISeries
    {
        ErrorBarDirection _direction = ErrorBarDirection.Both;
        ErrorAmount _errorAmount = ErrorAmount.FixedValue;
        ErrorBarEndStyle _endStyle = ErrorBarEndStyle.Cap;
        double _errorValue;
        double _plusValue = double.NaN;
        double _minusValue = double.NaN;
        ChartStyle _errorBarStyle = new ChartStyle();
        ErrorBarRenderer _renderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorBar"/> class.
        /// </summary>
        public ErrorBar()
        {
            _renderer = new ErrorBarRenderer(this);
            _errorBarStyle.PropertyChanged += (s, e) => Invalidate();
        }

        /// <summary>
        /// Gets or sets which error bars are shown: plus, minus or both.
        /// </summary>
        [DefaultValue(ErrorBarDirection.Both)]
        [C1Description("ErrorBar.Direction", "Gets or sets which error bars are shown.")]
        public ErrorBarDirection Direction
        {
            get { return _direction; }
            set { if (_direction != value) { _direction = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets how the error amount is calculated.
        /// </summary>
        [DefaultValue(ErrorAmount.FixedValue)]
        [C1Description("ErrorBar.ErrorAmount", "Gets or sets how the error amount is calculated.")]
        public ErrorAmount ErrorAmount
        {
            get { return _errorAmount; }
            set { if (_errorAmount != value) { _errorAmount = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the error amount: the fixed value, or the percentage as a fraction (0.1 for 10%).
        /// </summary>
        [DefaultValue(0d)]
        [C1Description("ErrorBar.ErrorValue", "Gets or sets the error value.")]
        public double ErrorValue
        {
            get { return _errorValue; }
            set { if (_errorValue != value) { _errorValue = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the plus error amount when ErrorAmount is Custom.
        /// </summary>
        [DefaultValue(double.NaN)]
        [C1Description("ErrorBar.CustomPlusErrorValue", "Gets or sets the plus error value of the custom error amount.")]
        public double CustomPlusErrorValue
        {
            get { return _plusValue; }
            set { if (!_plusValue.Equals(value)) { _plusValue = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets the minus error amount when ErrorAmount is Custom.
        /// </summary>
        [DefaultValue(double.NaN)]
        [C1Description("ErrorBar.CustomMinusErrorValue", "Gets or sets the minus error value of the custom error amount.")]
        public double CustomMinusErrorValue
        {
            get { return _minusValue; }
            set { if (!_minusValue.Equals(value)) { _minusValue = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets or sets whether the error bars end with a cap.
        /// </summary>
        [DefaultValue(ErrorBarEndStyle.Cap)]
        [C1Description("ErrorBar.EndStyle", "Gets or sets the end style of the error bars.")]
        public ErrorBarEndStyle EndStyle
        {
            get { return _endStyle; }
            set { if (_endStyle != value) { _endStyle = value; Invalidate(); } }
        }

        /// <summary>
        /// Gets the style of the error bars; the series color when no stroke is set.
        /// </summary>
        [C1Description("ErrorBar.ErrorBarStyle", "Gets the style of the error bars.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle ErrorBarStyle
        {
            get { return _errorBarStyle; }
        }

        /// <summary>
        /// Gets the upper (plus) or lower (minus) end of the error bar of each value.
        /// </summary>
        public double[] GetErrorValues(ErrorValueType valueType)
        {
            return _renderer.ComputeErrorValues(valueType);
        }

        /// <summary>
        /// Draws the error bars over the points of the series.
        /// </summary>
        protected override void OnRendered(IRenderEngine engine)
        {
            var chart = Chart;
            var values = GetValues(0);
            if (chart != null && values != null)
            {
                _renderer.Reset();
                var xs = GetValues(1);
                IAxis ax = AxisX ?? chart.AxisX, ay = AxisY ?? chart.AxisY;
                bool rotated = ((IChart)chart).IsRotated();
                int index = chart.Series.IndexOf(this);
                var areas = chart.Renderer.HitTester.GetArea(index);
                // like the symbols, the bars at the edges of the plot area are drawn whole
                engine.SetClipRect(null);
                for (int i = 0; i < values.Length; i++)
                {
                    if (!DataUtils.IsValid(values[i]))
                        continue;
                    double x = xs != null && i < xs.Length && DataUtils.IsValid(xs[i]) ? xs[i] : i;
                    // the point: a bar's middle (bars of a cluster are shifted), else the value on the axes
                    var bar = areas?.Find(a => a is RectArea && (a.Tag as DataPoint)?.PointIndex == i) as RectArea;
                    double center = rotated ? ax.Convert(values[i]) : bar != null ? bar.Rect.Left + bar.Rect.Width / 2 : ax.Convert(x);
                    double top = !rotated ? ay.Convert(values[i]) : bar != null ? bar.Rect.Top + bar.Rect.Height / 2 : ay.Convert(x);
                    _renderer.Draw(engine, i, center, top);
                }
            }
            base.OnRendered(engine);
        }

        /// <summary>
        /// Gets a style of the series; "ErrorBar" the error bar style, in the series color when it has no stroke.
        /// </summary>
        protected override _Style GetStyle(string name = null)
        {
            if (name != "ErrorBar")
                return base.GetStyle(name);
            var style = _errorBarStyle.ToStyle();
            if (style.Stroke == null && Chart != null)
                style.Stroke = base.GetStyle(null).Stroke ?? Chart.GetColor(Chart.Series.IndexOf(this));
            return style;
        }

        // the data range takes in the ends of the error bars
        _Rect? ISeries.GetDataRect(_Rect currentRect)
        {
            return _renderer.GetErrorBounds(currentRect);
        }
    }
}
