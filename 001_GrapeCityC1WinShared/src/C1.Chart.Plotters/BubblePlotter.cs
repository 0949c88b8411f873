/*
 * Plots bubble charts as line-plotter symbols whose diameter follows each point's third value.
 * AdjustLimits and PlotSeries find the minimum and maximum size values and store them in shared
 * fields. GetSymbolSize then maps each point onto the range between the minimum and maximum
 * diameters. When the chart itself is not a bubble chart, each series is scaled on its own during
 * PlotSeries, and the range is reset afterwards.
 */
using System.ComponentModel;

namespace C1.Chart.Plotters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BubblePlotter : LinePlotter
    {
        private double _minDiameter;
        private double _maxDiameter;
        /// <summary>
        /// Smallest and largest valid size values, or NaN when unknown. NaN makes GetSymbolSize
        /// return 0.
        /// </summary>
        private double _scaleMin;
        private double _scaleMax;
        private double _defaultMinDiameter = 5; // pt
        private double _defaultMaxDiameter = 30; // pt

        public BubblePlotter(IChart chart, DataInfo dataInfo)
            : base(chart, dataInfo)
        {
            Flags = PlotterFlags.Symbols;
        }

        public override _Rect AdjustLimits(_Rect plotRect)
        {
            // Options that are missing or not doubles fall back to the defaults of 5 and 30.
            var o = Chart.GetOption("BubbleMinSize");
            _minDiameter = (o is double) ? (double)o : _defaultMinDiameter;
            o = Chart.GetOption("BubbleMaxSize");
            _maxDiameter = (o is double) ? (double)o : _defaultMaxDiameter;

            var s = Chart.Series;
            int scount = s.Count;
            double minValue = double.NaN, maxValue = double.NaN;

            for (int si = 0; si < scount; si++)
            {
                var ser = s[si];
                // Series with no chart type of their own take the chart's type, so they count
                // alongside explicit bubble series.
                if (ser.ChartType != null && ser.ChartType != ChartType.Bubble)
                    continue;
                var a = ser.GetValues(2);
                if (a != null)
                {
                    var count = a.Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (!DataUtils.IsValid(a[i]))
                            continue;
                        if (double.IsNaN(minValue) || a[i] < minValue)
                            minValue = a[i];
                        if (double.IsNaN(maxValue) || a[i] > maxValue)
                            maxValue = a[i];
                    }
                }
            }

            // The range must be set before the base layout runs, so symbol sizes are known from
            // the start.
            _scaleMin = minValue;
            _scaleMax = maxValue;
            var plotRect2 = base.AdjustLimits(plotRect);

            //space for the biggest symbol
            var axisX = Chart.AxisX;
            var axisY = Chart.AxisY;
            // Non-log axes are widened so the largest bubble at an edge fits. The pixel size less
            // one maximum diameter, divided by the data span, gives the scale. For width 530,
            // diameter 30 and span 10, the scale is 50, so the left edge moves by 0.3 and the
            // width grows by 0.6.
            if (axisX.LogBase <= 0)
            {
                var scale = (plotRect.Width - _maxDiameter) / plotRect2.Width;
                plotRect2.Left = plotRect2.Left - _maxDiameter * 0.5 / scale;
                plotRect2.Width = plotRect2.Width + _maxDiameter / scale;
            }
            if (axisY.LogBase <= 0)
            {
                var scale = (plotRect.Height - _maxDiameter) / plotRect2.Height;
                plotRect2.Top = plotRect2.Top - _maxDiameter * 0.5 / scale;
                plotRect2.Height = plotRect2.Height + _maxDiameter / scale;
            }

            return plotRect2;
        }

        public override void Clear()
        {
            base.Clear();
            _scaleMin =  _scaleMax = double.NaN;
        }

        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            //calc actual min/max values
            if (_chart.ChartType != ChartType.Bubble)
            {
                // When the chart is not a bubble chart, the range comes from this series alone.
                var o = Chart.GetOption("BubbleMinSize");
                _minDiameter = (o is double) ? (double)o : _defaultMinDiameter;
                o = Chart.GetOption("BubbleMaxSize");
                _maxDiameter = (o is double) ? (double)o : _defaultMaxDiameter;

                var minValue = double.NaN;
                var maxValue = double.NaN;

                var a = series.GetValues(2);
                if (a != null)
                {
                    var count = a.Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (!DataUtils.IsValid(a[i]))
                            continue;
                        if (double.IsNaN(minValue) || a[i] < minValue)
                            minValue = a[i];
                        if (double.IsNaN(maxValue) || a[i] > maxValue)
                            maxValue = a[i];
                    }
                }

                _scaleMin = minValue;
                _scaleMax = maxValue;
            }

            base.PlotSeries(engine, series);

            if (_chart.ChartType != ChartType.Bubble)
            {
                // single-series plotting
                _scaleMin = _scaleMax = double.NaN;
            }
        }

        /// <summary>
        /// Returns a bubble diameter. It is 0 when the range is unknown or i has no size value, and
        /// NaN for an invalid value.
        /// </summary>
        protected override double GetSymbolSize(ISeries series, int i)
        {
            //calc symbol size for i-th point
            double v = 0;
            var a = series.GetValues(2);

            if (a != null && (i < a.Length) && !double.IsNaN(_scaleMin) && !double.IsNaN(_scaleMax))
            {
                v = a[i];
                if (DataUtils.IsValid(v))
                {
                    // The square root makes the bubble area, rather than its diameter, follow the
                    // value. With range 0 to 100, a value of 25 gives t = 0.5 and a diameter of 5
                    // + 25 × 0.5 = 17.5. When all values are equal, every bubble gets the maximum
                    // diameter.
                    var t = _scaleMin == _scaleMax ? 1 : System.Math.Sqrt((v - _scaleMin) / (_scaleMax - _scaleMin));
                    v = _minDiameter + (_maxDiameter - _minDiameter) * t;
                }
                else
                {
                    v = double.NaN;
                }
            }
            return v;
        }
    }
}
