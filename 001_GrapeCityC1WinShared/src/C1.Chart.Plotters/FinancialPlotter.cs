/*
 * Draws financial series (high, low, open and close values per point) either as candlesticks or as
 * high-low bars with open and close ticks, chosen by the Candle flag that the constructor sets.
 * AdjustLimits widens the data bounds of series on the primary Y axis so that symbols at the edges
 * fit inside the plot. PlotSeries loads and transforms a series' value arrays into shared fields
 * and then builds one FinItem per visible point through GetItem. For each point it sets fill and
 * stroke and passes the item to DrawSymbol, or to DrawCustomSymbol when the series has a custom
 * symbol; both also register hit-test areas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Chart.Plotters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FinancialPlotter : BasePlotter
    {
        /// <summary>
        /// Per-series arrays after axis transformation. PlotSeries fills them before the drawing
        /// loop, and GetItem reads them by point index.
        /// </summary>
        protected double[] _highs, _lows, _opens, _closes;
        /// <summary>
        /// When true, the symbol width is series.SymbolSize in pixels; when false, it is a
        /// data-space width scaled by the X spacing from DataInfo.
        /// </summary>
        protected bool _isPixel = true;

        /// <summary>
        /// The Candle flag is on by default, so the candlestick branch of DrawSymbol runs unless a
        /// caller clears the flag.
        /// </summary>
        public FinancialPlotter(IChart chart, DataInfo dataInfo)
          : base(chart, dataInfo)
        {
            this.Flags = PlotterFlags.Candle;
        }

        /// <summary>
        /// In the unrotated case dy1/dy2 hold the horizontal extent and dx1/dx2 the vertical one;
        /// the names are kept as they stand.
        /// </summary>
        public override _Rect AdjustLimits(_Rect plotRect)
        {
            double dy1, dx2, dy2, dx1;

            if (this.Chart.IsRotated())
            {
                dy1 = plotRect.Top; dx1 = plotRect.Left; dy2 = plotRect.Bottom; dx2 = plotRect.Right;
            }
            else
            {
                dy1 = plotRect.Left; dx1 = plotRect.Top; dy2 = plotRect.Right; dx2 = plotRect.Bottom;
            }

            _dataInfo.getDeltaX();
            IList<ISeries> series = this.Chart.Series;
            int colCnt = series.Count;
            int maxSymbolMargin = 0;
            for (int i = 0; i < colCnt; i++)
            {
                ISeries ser = series[i];
                // Only series on the chart's primary Y axis (or with no Y axis of their own)
                // extend the value range.
                if (ser.AxisY == null || ser.AxisY == this.Chart.AxisY)
                {
                    double[] high = ser.GetValues(2);
                    double[] low = ser.GetValues(3);
                    double[] open = ser.GetValues(4);

                    // len is the shortest length among the non-null arrays; if the index-2 array
                    // is null, len stays 0 and the series adds nothing.
                    int len = 0;
                    if (high != null) len = high.Length;
                    if (low != null) len = Math.Min(len, low.Length);
                    if (open != null) len = Math.Min(len, open.Length);
                    if (len > 0)
                    {
                        int symbolSize = ser.SymbolSize;
                        // The largest symbol size among contributing series sets the pixel margin
                        // used below.
                        if (symbolSize > maxSymbolMargin) maxSymbolMargin = symbolSize;

                        for (int j = 0; j < len; j++)
                        {
                            var values = new List<double>();
                            if (high != null) values.Add(high[j]);
                            if (low != null) values.Add(low[j]);
                            if (open != null) values.Add(open[j]);
                            foreach (var value in values)
                            {
                                // Invalid values are ignored; a NaN bound from the incoming
                                // rectangle is replaced by the first valid value.
                                if (DataUtils.IsValid(value))
                                {
                                    if (Double.IsNaN(dx1) || value < dx1)
                                        dx1 = value;
                                    if (Double.IsNaN(dx2) || value > dx2)
                                        dx2 = value;
                                }
                            }
                        }
                    }
                }
            }

            // Height is the horizontal data extent despite its name.
            double Height = dy2 - dy1;

            _Rect r = this.Chart.GetPlotRect();
            if (r != _Rect.Empty && r.Width > 0)
            {
                maxSymbolMargin += 2;
                // Scales the extent so that margin pixels are freed, split evenly on both sides.
                // Example: width 400, symbol size 8 gives margin 10; extent 100 becomes
                // 400/390*100 ≈ 102.56, and dy1 moves left by about 1.28.
                double newHeight = r.Width / (r.Width - maxSymbolMargin) * Height;
                dy1 -= 0.5 * (newHeight - Height);
                Height = newHeight;
            }

            // Rebuilds the rectangle with the axes in the chart's orientation.
            if (!this.Chart.IsRotated())
            {
                return new _Rect(dy1, dx1, Height, dx2 - dx1);
            }
            else
            {
                return new _Rect(dx1, dy1, dx2 - dx1, Height);
            }
        }

        /// <summary>
        /// Indices 0 to 4 are read as high, X, low, open and close. Every array passes through
        /// TransformValues before drawing.
        /// </summary>
        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            int seriesIndex = this.Chart.Series.IndexOf(series);
            IAxis axisX = this.GetAxisX(series);
            IAxis axisY = this.GetAxisY(series);

            _highs = series.GetValues(0);
            double[] xs = series.GetValues(1);
            _lows = series.GetValues(2);
            _opens = series.GetValues(3);
            _closes = series.GetValues(4);

            double width = 1;

            bool isRotated = this.Chart.IsRotated();
            bool isCandle = (this.Flags & PlotterFlags.Candle) > 0;

            // Without high values nothing is drawn, and the fields keep their untransformed
            // arrays.
            if (_highs == null) return;

            _highs = this.TransformValues(_highs, AxisType.Y, series);
            _lows = this.TransformValues(_lows, AxisType.Y, series);
            _opens = this.TransformValues(_opens, AxisType.Y, series);
            _closes = this.TransformValues(_closes, AxisType.Y, series);
            xs = this.TransformValues(xs, AxisType.X, series);

            // With no X values on the series, the shared X values from DataInfo are used; if those
            // are absent too, point indices stand in as X.
            if (xs == null)
            {
                var l = _dataInfo.getXVals();
                if (l != null)
                    xs = l.ToArray();
            }

            if (xs != null)
            {
                double deltaX = _dataInfo.getDeltaX();
                if (deltaX > 0 && !_isPixel)
                    width *= deltaX;
            }

            // The point count is limited to the shorter of the highs and the X array.
            int len = _highs.Length;
            bool hasXs = true;
            if (xs == null)
            {
                hasXs = false;
                xs = new double[len];
            }
            else
                len = Math.Min(len, xs.Length);

            // Subclass hook, run after the arrays are transformed and before any point is built.
            this.Calculate(len);


            // In pixel mode the width comes from the series symbol size; otherwise it is the data
            // width set above.
            double symbolSize = _isPixel ? series.SymbolSize : width;
            _Style st = this.GetStyle(series);
            _Style symSt = this.GetSelectedSymStyle(series);
            // A selected-symbol style without a fill takes the series palette color; the style
            // object itself is changed.
            if (symSt != null && symSt.Fill == null)
                symSt.Fill = _chart.GetColor(seriesIndex);
            _Style altStyle = series.GetStyle("AltStyle");

            object stroke = st.Stroke != null ? st.Stroke : _chart.GetColor(seriesIndex);
            object fill = st.Fill != null ? st.Fill : _chart.GetColor(seriesIndex);
            engine.SetStroke(stroke);
            engine.SetStrokeThickness(st.StrokeThickness);
            engine.SetStrokePattern(st.StrokePattern);

            double axisXMin = isRotated ? axisY.GetMin() : axisX.GetMin();
            double axisXMax = isRotated ? axisY.GetMax() : axisX.GetMax();
            bool hasSym = series.HasCustomSymbol;

            // The clip is widened by 10 pixels on each side so that symbols centred at the axis
            // ends are not cut.
            var clip = GetClipRect(axisX, axisY);
            clip.Left -= 10;
            clip.Width += 20;
            engine.SetClipRect(clip);

            for (int i = 0; i < len; i++)
            {
                double x = hasXs ? xs[i] : i;
                // Points with an invalid X or an X outside the X range are skipped; when rotated,
                // that range comes from the Y axis.
                if (!DataUtils.IsValid(x) || x < axisXMin || axisXMax < x)
                    continue;

                FinItem item = this.GetItem(i, x);

                // Points with open at or above close use the main fill and stroke; the others use
                // the AltStyle fill and stroke.
                if (altStyle != null)
                {
                    engine.SetFill(item.Open >= item.Close ? fill : altStyle.Fill);
                    engine.SetStroke(item.Open >= item.Close ? stroke : altStyle.Stroke);
                }
                else
                {
                    // With no AltStyle, points whose open is below close get a null fill, so their
                    // bodies are left unfilled.
                    engine.SetFill(item.Open >= item.Close ? fill : null);
                    engine.SetStroke(stroke);
                }

                if (hasSym)
                    this.DrawCustomSymbol(engine, series, axisX, axisY, seriesIndex, i, symbolSize, item, isCandle);
                else
                    this.DrawSymbol(engine, axisX, axisY, seriesIndex, i, symbolSize, item, isCandle);
            }
            engine.SetClipRect(null);
        }

        /// <summary>
        /// Converts one item to pixels and draws either a candle or a high-low bar, adding a hit
        /// area tagged with the point.
        /// </summary>
        protected virtual void DrawSymbol(IRenderEngine engine, IAxis ax, IAxis ay, int si, int pi, double w, FinItem item, bool isCandle)
        {
            double x = item.X;
            double hi = item.High;
            double lo = item.Low;
            double op = item.Open;
            double cl = item.Close;
            RectArea ha;

            double a1 = double.NaN, a2 = double.NaN, s1 = double.NaN, s2 = double.NaN;
            bool isRotated = this.Chart.IsRotated();

            // The tag stores X and high in the order the chart's orientation needs.
            DataPoint tag = isRotated ? new DataPoint(si, pi, hi, x) : new DataPoint(si, pi, x, hi);

            // After the swap, ax always converts the X value and ay the price values.
            if (isRotated)
            {
                IAxis t = ay;
                ay = ax;
                ax = t;
            }

            // Data-space width: both edges are converted, then ordered, because a reversed axis
            // gives s1 > s2.
            if (!_isPixel)
            {
                s1 = ax.Convert(x - 0.5 * w);
                s2 = ax.Convert(x + 0.5 * w);
                if (s1 > s2)
                {
                    double t = s1;
                    s1 = s2;
                    s2 = t;
                }
            }

            x = ax.Convert(x);

            // Pixel width: the edges lie half the width either side of the converted X.
            if (_isPixel)
            {
                s1 = x - 0.5 * w;
                s2 = x + 0.5 * w;
            }

            if (isCandle)
            {
                if (DataUtils.IsValid(op, cl))
                {
                    op = ay.Convert(op);
                    cl = ay.Convert(cl);
                    a1 = Math.Min(op, cl);
                    // The body is at least one pixel thick, so equal open and close still show a
                    // line.
                    double h = Math.Max(1, Math.Abs(op - cl));
                    a2 = a1 + h;
                    if (isRotated)
                    {
                        engine.DrawRect(a1, s1, a2 - a1, s2 - s1);
                        ha = new RectArea(new _Rect(a1, s1, a2 - a1, s2 - s1));
                    }
                    else
                    {
                        engine.DrawRect(s1, a1, s2 - s1, a2 - a1);
                        ha = new RectArea(new _Rect(s1, a1, s2 - s1, a2 - a1));
                    }
                    ha.Tag = tag;
                    base.HitTester.Add(ha, si);
                }

                // Wicks are drawn only when a body was drawn. Unrotated, the high wick leaves the
                // body edge at a1 and the low wick the edge at a2; rotated, these are reversed.
                if (DataUtils.IsValid(hi))
                {
                    hi = ay.Convert(hi);
                    if (!double.IsNaN(a1))
                    {
                        if (isRotated)
                            engine.DrawLine(a2, x, hi, x);
                        else
                            engine.DrawLine(x, a1, x, hi);
                    }
                }
                if (DataUtils.IsValid(lo))
                {
                    lo = ay.Convert(lo);
                    if (!double.IsNaN(a2))
                    {
                        if (isRotated)
                            engine.DrawLine(a1, x, lo, x);
                        else
                            engine.DrawLine(x, a2, x, lo);
                    }
                }
            }
            else
            {
                // Bar mode: a line from low to high, with a hit rectangle as wide as the symbol.
                if (DataUtils.IsValid(hi, lo))
                {
                    hi = ay.Convert(hi);
                    lo = ay.Convert(lo);
                    a1 = Math.Min(hi, lo);
                    a2 = a1 + Math.Abs(hi - lo);
                    if (isRotated)
                    {
                        engine.DrawLine(lo, x, hi, x);
                        ha = new RectArea(new _Rect(a1, s1, a2 - a1, s2 - s1));
                    }
                    else
                    {
                        engine.DrawLine(x, lo, x, hi);
                        ha = new RectArea(new _Rect(s1, a1, s2 - s1, a2 - a1));
                    }
                    ha.Tag = tag;
                    this.HitTester.Add(ha, si);
                }

                // The open tick reaches left from the bar (s1 to x), and the close tick reaches
                // right (x to s2).
                if (DataUtils.IsValid(op))
                {
                    op = ay.Convert(op);
                    if (isRotated)
                        engine.DrawLine(op, s1, op, x);
                    else
                        engine.DrawLine(s1, op, x, op);
                }
                if (DataUtils.IsValid(cl))
                {
                    cl = ay.Convert(cl);
                    if (isRotated)
                        engine.DrawLine(cl, x, cl, s2);
                    else
                        engine.DrawLine(x, cl, s2, cl);
                }
            }
        }

        /// <summary>
        /// The custom symbol is centred on X and halfway between the converted high and low. When
        /// rotated, the coordinates are swapped.
        /// </summary>
        private void DrawCustomSymbol(IRenderEngine engine, ISeries series, IAxis ax, IAxis ay, int si, int pi, double w, FinItem item, bool isCandle)
        {
            bool isRotated = this.Chart.IsRotated();
            double x = isRotated ? 0.5 * (ax.Convert(item.High) + ax.Convert(item.Low)) : ax.Convert(item.X);
            double y = isRotated ? ay.Convert(item.X) : 0.5 * (ay.Convert(item.High) + ay.Convert(item.Low));

            // Default drawing runs only if the OnSymbolRendering handler returns true;
            // OnSymbolRendered is called in both cases.
            if (series.OnSymbolRendering(engine, pi, x, y))
                DrawSymbol(engine, ax, ay, si, pi, w, item, isCandle);
            series.OnSymbolRendered(engine, pi, x, y);
        }

        /// <summary>
        /// High is read directly because the count never exceeds its length. Low, open and close
        /// become NaN when their array is missing or shorter.
        /// </summary>
        protected virtual FinItem GetItem(int i, double x)
        {
            return new FinItem() { X = x, High = _highs[i], Low = _lows != null && i < _lows.Length ? _lows[i] : double.NaN, Open = _opens != null && i < _opens.Length ? _opens[i] : double.NaN, Close = _closes != null && i < _closes.Length ? _closes[i] : double.NaN };
        }

        /// <summary>
        /// Empty by default; receives the point count before drawing.
        /// </summary>
        protected virtual void Calculate(int len) { }


    }
}
