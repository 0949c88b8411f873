/*
 * Draws box-and-whisker series. AdjustLimits counts the chart's box-whisker series and widens the
 * data limits. PlotSeries then splits each X slot's group width among those series, converts each
 * box's statistics to pixels, registers hit areas and passes the drawing to DrawBoxWhisker. The
 * series count is shared state: AdjustLimits adds to it and Clear resets it, so Clear must run
 * before AdjustLimits, and AdjustLimits before PlotSeries, or box widths are divided by a stale or
 * zero count. Vertical and rotated charts follow mirrored code paths with the roles of the two
 * axes swapped.
 */
namespace C1.Chart.Plotters
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BoxWhiskerPlotter : BasePlotter
    {
        /// <summary>
        /// Radius in pixels of the outlier and inner-point circles. AdjustLimits also pads the
        /// value range by this many pixels, so circles at the extremes are not cut off.
        /// </summary>
        const double CircleSymbol = 3d;
        /// <summary>
        /// Half-size in pixels of each arm of the cross drawn at the mean.
        /// </summary>
        const double CrossSymbol = 4d;
        /// <summary>
        /// Number of box-whisker series on the chart. AdjustLimits adds to it, Clear resets it, and
        /// PlotSeries divides the group width by it.
        /// </summary>
        int _seriesCount;
        double _meanValue;

        public BoxWhiskerPlotter(IChart chart, DataInfo dataInfo)
            : base(chart, dataInfo)
        {
        }

        /// <summary>
        /// Returns the data limits widened so that boxes and symbols fit. The value range grows by
        /// a few pixels' worth of data, and X grows by half a slot on each side. When the chart has
        /// no box-whisker series, the limits are returned unchanged.
        /// </summary>
        public override _Rect AdjustLimits(_Rect plotRect)
        {
            var chart = this.Chart;
            var minX = _dataInfo.getMinX();
            var minY = _dataInfo.getMinY();
            var maxX = _dataInfo.getMaxX();
            var maxY = _dataInfo.getMaxY();
            // Only adds to the count, with no reset here, so Clear has to zero it between layouts.
            for (int si = 0; si < chart.Series.Count; si++)
            {
                var series = chart.Series[si];
                if (series is IBoxWhiskerData)
                {
                    _seriesCount++;
                }
            }

            if (_seriesCount == 0)
            {
                return plotRect;
            }

            // A non-positive X spacing, for example with a single X value, falls back to one unit
            // per slot.
            double dx = _dataInfo.getDeltaX();
            if (dx <= 0)
            {
                dx = 1.0;
            }

            _Rect area = chart.GetPlotRect(); // plotRect holds the data limits: the pixels are the chart's
            double size = chart.IsRotated() ? area.Width : area.Height;
            // Converts the circle radius from pixels to data units. With a value range of 100 over
            // 300 pixels, the pad is 3 * 100 / 300 = 1, so the limits grow by 1 at each end. An
            // empty plot area gives no pad and avoids a division by zero.
            double pad = size > 0 ? CircleSymbol * (maxY - minY) / size : 0;
            maxY += pad;
            minY -= pad;

            if (chart.IsRotated())
            {
                // On a rotated chart the value range runs horizontally, so the rectangle's axes
                // are swapped.
                return new _Rect(minY, minX - 0.5 * dx, maxY - minY, maxX - minX + dx);
            }
            // With minX 1, maxX 5 and dx 1, X runs from 0.5 to 5.5, so the outer boxes centred on
            // 1 and 5 each get a full slot.
            return new _Rect(minX - 0.5 * dx, minY, maxX - minX + dx, maxY - minY);
        }

        /// <summary>
        /// Draws one box already converted to pixels. mean is the box's centre across the slot,
        /// meanTop is the median line, midValue is where the mean cross goes, and minValue/maxValue
        /// are the whisker ends. The outlier and inner-point lists may be null only when their Show
        /// flags are off.
        /// </summary>
        void DrawBoxWhisker(IRenderEngine engine, IBoxWhiskerData series, int seriesIndex, _Rect rect, _Style symStyle, double mean, double minValue, double meanTop, double maxValue, double midValue, List<double> outliers, List<double> innerPoints)
        {
            // Without a style, the engine keeps the stroke and fill that PlotSeries set just
            // before the call.
            if (symStyle != null)
            {
                engine.SetStroke(symStyle.Stroke);
                engine.SetFill(symStyle.Fill);
                engine.SetStrokeThickness(symStyle.StrokeThickness);
            }

            engine.DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);

            if (!this.Chart.IsRotated())
            {
                // mean - rect.Left is half the box width, so delta is 3/8 of the width and each
                // whisker cap spans the middle quarter. For a 40-pixel box, delta is 15 and the
                // cap is 10 pixels long.
                double delta = System.Math.Abs(mean - rect.Left) * 3 / 4;
                engine.DrawLine(rect.Left, meanTop, rect.Right, meanTop);
                // Pixel Y grows downward, so the minimum lies below the box when it is at or past
                // rect.Bottom. A whisker is drawn only if it lies outside the box.
                if (minValue >= rect.Bottom)
                {
                    engine.DrawLine(rect.Left + delta, minValue, rect.Right - delta, minValue);
                    engine.DrawLine(mean, minValue, mean, rect.Bottom);
                }
                if (maxValue < rect.Top)
                {
                    engine.DrawLine(rect.Left + delta, maxValue, rect.Right - delta, maxValue);
                    engine.DrawLine(mean, maxValue, mean, rect.Top);
                }

                if (series.ShowMeanMarks)
                {
                    // Two diagonals of half-size CrossSymbol form an X centred on the mean value.
                    engine.DrawLine(mean - CrossSymbol, midValue - CrossSymbol, mean + CrossSymbol, midValue + CrossSymbol);
                    engine.DrawLine(mean - CrossSymbol, midValue + CrossSymbol, mean + CrossSymbol, midValue - CrossSymbol);
                }
                if (series.ShowOutliers)
                {
                    foreach (var outlier in outliers)
                    {
                        engine.DrawEllipse(mean, outlier, CircleSymbol, CircleSymbol);
                    }
                }
                if (series.ShowInnerPoints)
                {
                    foreach (var point in innerPoints)
                    {
                        engine.DrawEllipse(mean, point, CircleSymbol, CircleSymbol);
                    }
                }
            }
            else
            {
                // Rotated: the box runs horizontally, so mean is its vertical centre and the
                // whiskers extend left and right.
                double delta = System.Math.Abs(mean - rect.Top) * 3 / 4;
                engine.DrawLine(meanTop, rect.Top, meanTop, rect.Bottom);

                // Here, smaller values lie to the left, so the minimum whisker is drawn only when
                // it ends at or before the box's left edge.
                if (minValue <= rect.Left)
                {
                    engine.DrawLine(minValue, rect.Top + delta, minValue, rect.Bottom - delta);
                    engine.DrawLine(minValue, mean, rect.Left, mean);
                }
                if (maxValue >= rect.Right)
                {
                    engine.DrawLine(maxValue, rect.Top + delta, maxValue, rect.Bottom - delta);
                    engine.DrawLine(maxValue, mean, rect.Right, mean);
                }
                if (series.ShowMeanMarks)
                {
                    engine.DrawLine(midValue - CrossSymbol, mean - CrossSymbol, midValue + CrossSymbol, mean + CrossSymbol);
                    engine.DrawLine(midValue - CrossSymbol, mean + CrossSymbol, midValue + CrossSymbol, mean - CrossSymbol);
                }
                if (series.ShowOutliers)
                {
                    foreach (var outlier in outliers)
                    {
                        engine.DrawEllipse(outlier, mean, CircleSymbol, CircleSymbol);
                    }
                }
                if (series.ShowInnerPoints)
                {
                    foreach (var point in innerPoints)
                    {
                        engine.DrawEllipse(point, mean, CircleSymbol, CircleSymbol);
                    }
                }
            }
        }

        /// <summary>
        /// Draws every valid box of one series. The series must implement IBoxWhiskerData, because
        /// its cast result is used without a check. AdjustLimits must already have set the series
        /// count.
        /// </summary>
        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            var ser = series as IBoxWhiskerData;
            List<BoxPlotSeries> boxWhiskerData = ser.CalculateBoxes();
            if (boxWhiskerData.Count == 0)
            {
                return;
            }

            // index is this series' position among box-whisker series only, so it picks which
            // sub-slot of the group the box occupies.
            int index = 0;
            int globalIndex = this.Chart.Series.IndexOf(series);
            for (int si = 0; si < globalIndex; si++)
            {
                if (this.Chart.Series[si] is IBoxWhiskerData)
                {
                    index++;
                }
            }
            var groupWidth = ser.GroupWidth;
            var axisX = this.GetAxisX(series);
            var axisY = this.GetAxisY(series);

            // The group width is a fraction of one X slot, shared equally. With GroupWidth 0.8 and
            // two box series, each box is 0.4 wide.
            double boxWidth = groupWidth / _seriesCount;
            // Actual values.
            var x = series.GetValues(1);

            if (x != null)
            {
                // Duplicate X values are collapsed, so box i pairs with the i-th distinct X value.
                x = x.Distinct().ToArray();

                double delta = _dataInfo.getDeltaX();
                // With no spacing from the data info, the gap between the first two distinct X
                // values sets the slot size.
                if (delta <= 0 && x.Length > 1)
                {
                    delta = System.Math.Abs(x[1] - x[0]);
                }
                if (delta > 0)
                {
                    // Group and box widths are scaled from slot fractions to X data units.
                    groupWidth *= delta;
                    boxWidth *= delta;
                }
            }

            int seriesIndex = this.Chart.Series.IndexOf(series);
            var style = GetStyle(series);
            var selectedStyle = GetSelectedSymStyle(series);
            if (selectedStyle != null)
            {
                // A selected style without its own fill takes the series palette colour.
                if (selectedStyle.Fill == null)
                    selectedStyle.Fill = _chart.GetColor(seriesIndex);
            }
            var altStyle = series.GetStyle("AltStyle");
            // Each box reserves nine point indices (see stysetIndex), so dividing the selected
            // point index by 9 gives the selected box. Any other series gets -1, which matches no
            // box.
            int selIndex = (this.Chart.SelectedSeries == series) ? this.Chart.SelectedIndex / 9 : -1;
            object sym_stroke = style.Stroke, sym_fill = style.Fill;

            // With no stroke or fill set, both come from the palette colour, with transparency
            // added to the fill. A selected series with only a stroke still gets a translucent
            // palette fill.
            if (sym_stroke == null && sym_fill == null)
            {
                sym_stroke = sym_fill = _chart.GetColor(seriesIndex);
                sym_fill = AddTransparency(sym_fill);
            }
            else if (sym_fill == null && IsSelected(series))
            {
                sym_fill = _chart.GetColor(seriesIndex);
                sym_fill = AddTransparency(sym_fill);
            }

            // Only as many boxes are drawn as there are both computed boxes and distinct X values.
            int ys_length = boxWhiskerData.Count;
            if (x != null)
            {
                ys_length = System.Math.Min(ys_length, x.Length);
            }

            var meanValue = this._meanValue;

            var hasCustomSymbol = series.HasCustomSymbol;
            var isRotated = this.Chart.IsRotated();
            var plotRect = this.Chart.GetPlotRect();

            // Drawing is clipped to the plot area until the clip is cleared at the end.
            engine.SetClipRect(plotRect);

            if (!isRotated)
            {
                if (meanValue < axisY.GetMin())
                {
                    meanValue = axisY.GetMin();
                }
                else if (meanValue > axisY.GetMax())
                {
                    meanValue = axisY.GetMax();
                }
                axisY.Convert(meanValue);
                // Despite their names, these hold the X axis limits, used to skip boxes outside
                // the visible slot range.
                double minYRange = axisX.GetMin();
                double maxYRange = axisX.GetMax();

                List<double> meanLinePointsX = null, meanLinePointsY = null;
                if (ser.ShowMeanLine)
                {
                    meanLinePointsX = new List<double>();
                    meanLinePointsY = new List<double>();
                }


                // Without X values, the box index itself serves as the X position.
                for (int i = 0; i < ys_length; i++)
                {
                    double x0 = (x != null) ? x[i] : i;
                    var value = boxWhiskerData[i];

                    if (DataUtils.IsValid(x0) && value.Valid())
                    {
                        // Point indices for box i start at i * 9, and the seven hit areas below
                        // use offsets 0 to 6.
                        int stysetIndex = i * 9;

                        axisY.Convert(meanValue);
                        engine.SetFill(sym_fill);
                        engine.SetStroke(sym_stroke);
                        engine.SetStrokeThickness(style.StrokeThickness);

                        // Sub-slot edges in data units. For x0 = 3, groupWidth 0.8, boxWidth 0.4
                        // and index 1, x1 = 3.0 and x2 = 3.4.
                        double x1 = x0 - 0.5 * groupWidth + index * boxWidth;
                        double x2 = x0 - 0.5 * groupWidth + (index + 1) * boxWidth;

                        // A box is skipped only when both edges fall on the same side outside the
                        // axis range. A partly visible box is still drawn and clipped.
                        if ((x1 < minYRange && x2 < minYRange) || (x1 > maxYRange && x2 > maxYRange))
                        {
                            continue;
                        }

                        x1 = axisX.Convert(x1);
                        x2 = axisX.Convert(x2);
                        if (!DataUtils.IsValid(x1) || !DataUtils.IsValid(x2))
                        {
                            continue;
                        }
                        // GapWidth is a fraction of the sub-slot's pixel width, split equally
                        // between the two sides of the box.
                        var gw = ser.GapWidth * System.Math.Abs(x2 - x1);

                        double q1 = axisY.Convert(value.Q1);
                        double q3 = axisY.Convert(value.Q3);
                        double yMid = axisY.Convert(value.Median);
                        double yMax = axisY.Convert(value.Max);
                        double yMean = axisY.Convert(value.Mean);
                        double yMin = axisY.Convert(value.Min);

                        // Q1 and Q3 may convert in either order, depending on axis direction, so
                        // the top edge is taken as the smaller pixel value.
                        double y = System.Math.Min(q1, q3);
                        double h = System.Math.Abs(q1 - q3);

                        var rect = new _Rect(System.Math.Min(x1, x2) + gw / 2, y, System.Math.Abs(x2 - x1) - gw, h);
                        // average x-value.
                        var mean = rect.Left + 0.5 * rect.Width;

                        List<double> outliers = null;
                        // Outliers are converted only when they will be drawn, so the list stays
                        // null otherwise.
                        if (ser.ShowOutliers)
                        {
                            outliers = new List<double>();
                            for (int j = 0; j < value.Outliers.Count; j++)
                            {
                                double tt = value.Outliers[j];
                                double at = axisY.Convert(tt);
                                outliers.Add(at);
                            }
                        }
                        // Mean-line vertices collect box centres and mean pixels in drawing order,
                        // so they can be joined after the loop.
                        if (ser.ShowMeanLine)
                        {
                            meanLinePointsX.Add(mean);
                            meanLinePointsY.Add(yMean);
                        }

                        List<double> innerPoints = null;
                        if (ser.ShowInnerPoints)
                        {
                            innerPoints = new List<double>();
                            for (int j = 0; j < value.InnerPoints.Count; j++)
                            {
                                double tt = value.InnerPoints[j];
                                double at = axisY.Convert(tt);
                                // Values equal to Min or Max are left out, since the whisker ends
                                // already mark them.
                                if (tt != value.Min && tt != value.Max)
                                {
                                    innerPoints.Add(at);
                                }
                            }
                        }

                        // Each of the seven values in Coords gets a hit area tagged with its own
                        // point index.
                        for (int j = 0; j < 7; j++)
                        {
                            if (double.IsNaN(value.Coords[j]))
                            {
                                // A NaN coordinate has no point, so its hit area covers the whole
                                // sub-slot between the first and last data values.
                                double min = value.Data.First(), max = value.Data.Last();
                                double minc = axisY.Convert(min);
                                double maxc = axisY.Convert(max);
                                var area = new RectArea(new _Rect(System.Math.Min(x1, x2), System.Math.Min(minc, maxc), System.Math.Abs(x1 - x2), System.Math.Abs(minc - maxc)))
                                {
                                    Tag = new DataPoint(seriesIndex, stysetIndex + j, x0, value.Coords[j])
                                };
                                HitTester.Add(area, seriesIndex);
                            }
                            else
                            {
                                // A valid coordinate gets a 3×3-pixel square at the box centre.
                                double r = 1.5;
                                var area = new RectArea(new _Rect(mean - r, axisY.Convert(value.Coords[j]) - r, 2 * r, 2 * r))
                                {
                                    Tag = new DataPoint(seriesIndex, stysetIndex + j, x0, value.Coords[j])
                                };
                                this.HitTester.Add(area, seriesIndex);
                            }
                        }

                        // The selected style applies only to the selected box. Otherwise, AltStyle
                        // is used for boxes whose Q1 is negative.
                        var selSym = (selectedStyle != null && i == selIndex) ? selectedStyle : null;
                        if (altStyle != null && selSym == null && value.Q1 < 0)
                        {
                            selSym = altStyle;
                        }

                        // yMid fills the meanTop parameter and yMean fills midValue, so the median
                        // line and the mean cross land where DrawBoxWhisker expects them.
                        DrawBoxWhisker(engine, ser, seriesIndex, rect, selSym, mean, yMin, yMid, yMax, yMean, outliers, innerPoints);
                    }
                }
                if (ser.ShowMeanLine)
                {
                    // One polyline through the means of all drawn boxes.
                    engine.DrawLines(meanLinePointsX.ToArray(), meanLinePointsY.ToArray());
                }
            }
            else
            {
                // Rotated branch: the value axis is axisX and the slot positions come from axisY.
                if (meanValue < axisX.GetMin())
                {
                    meanValue = axisX.GetMin();
                }
                else if (meanValue > axisY.GetMax())
                {
                    meanValue = axisX.GetMax();
                }
                axisX.Convert(meanValue);
                // The Y axis limits bound the slot positions, which run vertically on a rotated
                // chart.
                double minXRange = axisY.GetMin();
                double maxXRange = axisY.GetMax();

                List<double> meanLinePointsX = null, meanLinePointsY = null;
                if (ser.ShowMeanLine)
                {
                    meanLinePointsX = new List<double>();
                    meanLinePointsY = new List<double>();
                }

                for (int i = 0; i < ys_length; i++)
                {
                    double x0 = (x != null) ? x[i] : i;
                    var value = boxWhiskerData[i];

                    if (DataUtils.IsValid(x0) && value.Valid())
                    {
                        int stysetIndex = i * 9;

                        axisY.Convert(meanValue);
                        engine.SetFill(sym_fill);
                        engine.SetStroke(sym_stroke);
                        engine.SetStrokeThickness(style.StrokeThickness);

                        double x1 = x0 - 0.5 * groupWidth + index * boxWidth;
                        double x2 = x0 - 0.5 * groupWidth + (index + 1) * boxWidth;

                        if ((x1 < minXRange && x2 < minXRange) || (x1 > maxXRange && x2 > maxXRange))
                        {
                            continue;
                        }

                        // Slot edges are converted through the Y axis, because slots run
                        // vertically here.
                        x1 = axisY.Convert(x1);
                        x2 = axisY.Convert(x2);

                        if (!DataUtils.IsValid(x1) || !DataUtils.IsValid(x2))
                        {
                            continue;
                        }

                        var gw = ser.GapWidth * System.Math.Abs(x2 - x1);

                        double q1 = axisX.Convert(value.Q1);
                        double q3 = axisX.Convert(value.Q3);
                        double yMid = axisX.Convert(value.Median);
                        double yMax = axisX.Convert(value.Max);
                        double yMean = axisX.Convert(value.Mean);
                        double yMin = axisX.Convert(value.Min);

                        double left = System.Math.Min(q1, q3);
                        double w = System.Math.Abs(q1 - q3);

                        // The box spans the quartiles horizontally and the sub-slot vertically,
                        // less the gap.
                        var rect = new _Rect(left, System.Math.Min(x1, x2) + gw / 2, w, System.Math.Abs(x1 - x2) - gw);
                        // Average y-value.
                        var mean = rect.Top + 0.5 * rect.Height;

                        List<double> outliers = null;
                        if (ser.ShowOutliers)
                        {
                            outliers = new List<double>();
                            for (int j = 0; j < value.Outliers.Count; j++)
                            {
                                double tt = value.Outliers[j];
                                double at = axisX.Convert(tt);
                                outliers.Add(at);
                            }
                        }

                        if (ser.ShowMeanLine)
                        {
                            // Vertices are stored as (mean pixel X, box centre Y), the reverse of
                            // the vertical branch.
                            meanLinePointsX.Add(yMean);
                            meanLinePointsY.Add(mean);
                        }

                        List<double> innerPoints = null;
                        if (ser.ShowInnerPoints)
                        {
                            innerPoints = new List<double>();
                            for (int j = 0; j < value.InnerPoints.Count; j++)
                            {
                                double tt = value.InnerPoints[j];
                                double at = axisX.Convert(tt);
                                if (tt != value.Min && tt != value.Max)
                                {
                                    innerPoints.Add(at);
                                }
                            }
                        }

                        for (int j = 0; j < 7; j++)
                        {
                            if (double.IsNaN(value.Coords[j]))
                            {
                                double min = value.Data.First(), max = value.Data.Last();
                                double minc = axisX.Convert(min);
                                double maxc = axisX.Convert(max);
                                // For a NaN coordinate, the hit area spans the data range
                                // horizontally and the sub-slot vertically.
                                var area = new RectArea(new _Rect(System.Math.Min(minc, maxc), System.Math.Min(x1, x2), System.Math.Abs(minc - maxc), System.Math.Abs(x1 - x2)))
                                {
                                    Tag = new DataPoint(seriesIndex, stysetIndex + j, value.Coords[j], x0)
                                };
                                HitTester.Add(area, seriesIndex);
                            }
                            else
                            {
                                double r = 1.5;
                                // A 3×3-pixel square at the converted coordinate, on the box's
                                // vertical centre.
                                var area = new RectArea(new _Rect(axisX.Convert(value.Coords[j]) - r, mean - r, 2 * r, 2 * r))
                                {
                                    Tag = new DataPoint(seriesIndex, stysetIndex + j, value.Coords[j], x0)
                                };
                                HitTester.Add(area, seriesIndex);
                            }
                        }

                        var sel_sym = (selectedStyle != null && i == selIndex) ? selectedStyle : null;
                        if (altStyle != null && sel_sym == null && value.Q1 < 0)
                        {
                            sel_sym = altStyle;
                        }

                        DrawBoxWhisker(engine, ser, seriesIndex, rect, sel_sym, mean, yMin, yMid, yMax, yMean, outliers, innerPoints);
                    }
                }
                if (ser.ShowMeanLine)
                {
                    engine.DrawLines(meanLinePointsX.ToArray(), meanLinePointsY.ToArray());
                }
            }

            // Removes the plot-area clip so later drawing is not restricted.
            engine.SetClipRect(null);
        }

        /// <summary>
        /// Zeroes the series count so the next AdjustLimits can count again from scratch.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            this._seriesCount = 0;
        }
    }
}
