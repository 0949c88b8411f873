/*
 * Draws the first series of a chart as a funnel, or as a stack of centred bars when FunnelType is
 * Rectangle. In the default shape, each point gets a share of the funnel's total area equal to its
 * share of the value sum. The segments are cut from the top down: trapezoids along the sloping
 * part, one six-sided piece where the slope meets the neck, and rectangles inside the neck. Each
 * segment is styled through setStyle and registered as a TrapezoidArea for hit testing.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace C1.Chart.Plotters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FunnelPlotter : ColumnPlotter
    {
        public FunnelPlotter(IChart chart, DataInfo dataInfo)
          : base(chart, dataInfo)
        {
        }

        /// <summary>
        /// The limits are the raw data bounds from DataInfo, swapped when the chart is rotated; no
        /// padding is added.
        /// </summary>
        public override _Rect AdjustLimits(_Rect plotRect)
        {

            var dataInfo = this._dataInfo;
            double minX = dataInfo.getMinX();
            double minY = dataInfo.getMinY();
            double maxX = dataInfo.getMaxX();
            double maxY = dataInfo.getMaxY();


            if (!this.Chart.IsRotated())
            {

                return new _Rect(minX, minY, maxX - minX, maxY - minY);
            }
            else
            {
                return new _Rect(minY, minX, maxY - minY, maxX - minX);
            }
        }

        /// <summary>
        /// Works in pixel coordinates of the plot rectangle rather than through axis conversion.
        /// </summary>
        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            int index = this.Chart.Series.IndexOf(series);
            // Only the series at index 0 (or one not found, index -1) is drawn.
            if (index > 0)
                return;
            this.Chart.GetOption("Neck");

            var values = series.GetValues(0);
            var xValues = series.GetValues(1);
            _Rect plotRect = this.Chart.GetPlotRect();
            double neckWidth = this.GetOption<double>("FunnelNeckWidth");
            // Neck width and height are fractions of the plot size, clamped to the range 0 to 1.
            neckWidth = Math.Max(Math.Min(1, neckWidth), 0);
            double neckHeight = this.GetOption<double>("FunnelNeckHeight");
            neckHeight = Math.Max(Math.Min(1, neckHeight), 0);
            FunnelChartType type = (FunnelChartType)this.Chart.GetOption("FunnelType");

            double Nw = neckWidth * plotRect.Width;
            bool reversedY = this.Chart.AxisY.Reversed;
            double w = plotRect.Width;
            double h = plotRect.Height;
            var sum = 0.0;
            var left = plotRect.Left;
            var top = plotRect.Top;
            var selIdx = -1;

            if (values == null)
            {
                return;
            };
            // A zero neck width becomes 1 pixel so that the later size / Nw divisions stay finite.
            Nw = Nw != 0 ? Nw : 1;
            int count = values.Length;
            if (xValues != null)
                count = Math.Min(count, xValues.Length);
            // Invalid values count as zero in the sum that sets each segment's share.
            for (int i = 0; i < count; i++)
                sum += DataUtils.IsValid(values[i]) ? values[i] : 0;

            selIdx = this.Chart.SelectedSeries == series ? this.Chart.SelectedIndex : -1;

            _Style symSt = this.GetSelectedSymStyle(series);
            _Style altStyle = series.GetStyle("AltStyle");
            _Style st = this.GetStyle(series);
            // Rectangle mode: each row is h / count tall, and its width is proportional to its
            // value relative to the largest value.
            if (type == FunnelChartType.Rectangle)
            {
                neckHeight = h / count;
                Nw = w;
                double? ratio=null;
                for (int i = 0; i < count; i++)
                {
                    // With a reversed Y axis the points are drawn from last to first.
                    int pointIndex = reversedY ? count - i - 1 : i;
                    double x = xValues != null ? xValues[pointIndex] : pointIndex;
                    double y = values[pointIndex];


                    setStyle(engine, st, symSt, altStyle, y, pointIndex, selIdx);

                    if (DataUtils.IsValid(x) && DataUtils.IsValid(y))
                    {
                        if (!ratio.HasValue)
                        {
                            ratio = w / values.Max();
                        }
                        double width = ratio.Value * y;
                        // Each bar is centred under the previous one. Example: w=400, max=100; the
                        // first y=100 gives width 400; the next y=50 gives width 200, and left
                        // moves by (400-200)/2 = 100.
                        left += (Nw - width) / 2;
                        engine.DrawRect(left, top, width, neckHeight);
                        IHitArea rArea = new TrapezoidArea(new _Point(left, top), width, neckHeight, width, neckHeight, false);
                        top += neckHeight;
                        Nw = width;

                        rArea.Tag = new DataPoint(index, pointIndex, x, y);
                        this.HitTester.Add(rArea, index);
                    }
                }
                return;
            }

            // topW is the neck's left edge and topH the Y where the neck starts.
            double topW = plotRect.Left + plotRect.Width * (1 - neckWidth) / 2;
            double topH = plotRect.Top + plotRect.Height * (1 - neckHeight);
            // ratioWH is the horizontal inset of each side per pixel of height along the sloping
            // part.
            double ratioWH = (1 - neckWidth) * plotRect.Width / 2 / (plotRect.Height * (1 - neckHeight));
            // A zero-height sloping part (neck height 1 or empty plot) makes the ratio non-finite,
            // so drawing starts directly in the neck.
            if (double.IsNaN(ratioWH) || double.IsInfinity(ratioWH))
            {
                w = Nw;
                left = topW;
                top = topH;
            }
            // Total funnel area: a full-height column of neck width plus the two side triangles of
            // the sloping part.
            double total = plotRect.Width * neckWidth * plotRect.Height + plotRect.Width * (1 - neckWidth) / 2 * plotRect.Height * (1 - neckHeight);
            for (int i = 0; i < count; i++)
            {
                double x = xValues != null ? xValues[i] : i;
                double y = values[i];
                double[] xs = null;
                double[] ys = null;

                setStyle(engine, st, symSt, altStyle, y, i, selIdx);

                if (DataUtils.IsValid(x) && DataUtils.IsValid(y))
                {
                    IHitArea rArea;
                    // Each segment's area is its share of the total, total * y / sum.
                    double size = total * y / sum;
                    // While the current width exceeds the neck width, the segment still starts on
                    // the sloping part.
                    if (w > Nw)
                    {
                        double height = CalcSectorHeight(w, size, ratioWH);
                        // The segment fits above the neck: it is drawn as a trapezoid, and the
                        // width shrinks by the inset on both sides.
                        if (top + height < topH)
                        {
                            double width = ratioWH * height;
                            xs = new double[] { left, left + width, left + w - width, left + w };
                            double divTop = top;
                            // With a reversed Y axis, Y positions are mirrored within the plot
                            // rectangle and segments grow upward.
                            if (reversedY)
                            {
                                divTop = plotRect.Bottom - top + plotRect.Top;
                            }
                            ys = reversedY
                                    ? new double[] { divTop, divTop - height, divTop - height, divTop }
                                    : new double[] { top, top + height, top + height, top };

                            rArea = new TrapezoidArea(new _Point(left, reversedY ? divTop - height : top), w, height, w - width * 2, 0, reversedY);
                            w -= 2 * width;
                            left += width;
                            top += height;
                        }
                        else
                        {
                            // The segment crosses into the neck: the trapezoid part runs down to
                            // topH, and the rest of its area fills a neck-wide rectangle of height
                            // sectH.
                            height = topH - top;
                            double width = ratioWH * height;
                            // Only what is left after the trapezoid part goes into the neck
                            // rectangle.
                            size -= CalcSizeOfTraps(w, ratioWH, height);
                            double sectH = size / Nw;
                            double divTop = top;
                            if (reversedY)
                            {
                                divTop = plotRect.Bottom - top + plotRect.Top;
                            }
                            xs = new double[] { left, left + width, left + width, left + width + Nw, left + width + Nw, left + w };
                            ys = reversedY
                                    ? new double[] { divTop, divTop - height, divTop - height - sectH, divTop - height - sectH, divTop - height, divTop }
                                    : new double[] { top, top + height, top + height + sectH, top + height + sectH, top + height, top };

                            rArea = new TrapezoidArea(new _Point(left, reversedY ? divTop - height - sectH : top), w, height + sectH, Nw, sectH, false);
                            w = Nw;
                            left += width;
                            top += height + sectH;
                        }
                        engine.DrawPolygon(xs, ys);
                    }
                    else
                    {
                        // Inside the neck every segment is a rectangle with height equal to its
                        // area divided by the neck width.
                        double sectH = size / Nw;
                        double divTop = top;
                        if (reversedY)
                        {
                            // When reversed, the mirrored top is moved up by sectH so the
                            // rectangle extends upward.
                            divTop = plotRect.Bottom - top + plotRect.Top - sectH;
                        }
                        engine.DrawRect(left, divTop, w, sectH);
                        rArea = new TrapezoidArea(new _Point(left, divTop), Nw, sectH, Nw, sectH, false);
                        top += sectH;
                    }
                    rArea.Tag = new DataPoint(index, i, x, y);
                    this.HitTester.Add(rArea, index);
                }
            }
        }

        /// <summary>
        /// Area of a trapezoid with top width topW whose sides move inward by height * ratioWH.
        /// Example: topW=100, ratioWH=0.5, height=20 gives 10*20 + 80*20 = 1800.
        /// </summary>
        private double CalcSizeOfTraps(double topW, double ratioWH, double height)
        {
            double halfWidth = height * ratioWH;
            return halfWidth * height + (topW - 2 * halfWidth) * height;
        }

        /// <summary>
        /// Solves topW*h - ratioWH*h² = size for the smaller root h. Example: topW=100,
        /// ratioWH=0.5, size=1800 gives 100 - sqrt(10000 - 3600) = 20. A negative discriminant is
        /// clamped to 0, which caps h at the apex.
        /// </summary>
        private double CalcSectorHeight(double topW, double size, double ratioWH)
        {
            double b = Math.Pow(topW / 2 / ratioWH, 2) - size / ratioWH;
            return topW / 2 / ratioWH - Math.Sqrt(b >= 0 ? b : 0);
        }

        private void setStyle(IRenderEngine engine, _Style st, _Style symSt, _Style altStyle, double y, int i, int selIdx)
        {
            // Without a series stroke or fill, each point takes its own palette color by point
            // index.
            object stroke = st != null && st.Stroke != null ? st.Stroke : this.Chart.GetColor(i);
            object fill = st != null && st.Fill != null ? st.Fill : this.Chart.GetColor(i);
            engine.SetStroke(stroke);
            engine.SetFill(fill);
            engine.SetStrokeThickness(st.StrokeThickness);
            engine.SetStrokePattern(st.StrokePattern);
            // A selected point uses the selected-symbol style. Otherwise a negative value uses
            // AltStyle; only the style's non-null stroke and fill override the defaults.
            _Style style = symSt != null && i == selIdx ? symSt : null;
            if (y < 0 && style == null && altStyle != null)
            {
                style = altStyle;
            }
            if (style != null)
            {
                if (style.Stroke != null) engine.SetStroke(style.Stroke);
                if (style.Fill != null) engine.SetFill(style.Fill);
                engine.SetStrokePattern(style.StrokePattern);
                engine.SetStrokeThickness(style.StrokeThickness);
            }
        }
    }
}
