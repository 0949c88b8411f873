/*
 * Draws a line, step, spline or symbol series. PlotSeries reads the y values (channel 0) and
 * optional x values (channel 1), applies stacking, converts each point to plot coordinates and
 * collects the points in xs/ys lists, where NaN entries mark gaps. It then draws the polyline
 * through DrawLines, which chooses straight, step or spline rendering from Flags. Last, it draws
 * markers or raises the series' symbol events at each collected point. Each point and each line
 * run drawn is registered with HitTester under the series index. When splines are on, AdjustLimits
 * first widens the plot range.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
namespace C1.Chart.Plotters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LinePlotter : BasePlotter
    {
        public LinePlotter(IChart chart, DataInfo info)
            : base(chart, info)
        {
        }
        /// <summary>
        /// Widens the value-axis extent of the rectangle by 10% of its size on each side, unless
        /// that axis has a log base set. The value axis is X when the chart is rotated and Y
        /// otherwise. Example: Top 0 and Bottom 100 give wd 10, so Top becomes -10 and Height
        /// becomes 120.
        /// </summary>
        public _Rect AdjustSplineLimits(_Rect plotRect)
        {
            if (_chart.IsRotated())
            {
                if (double.IsNaN(_chart.AxisX.LogBase))
                {
                    double l = plotRect.Left;
                    double r = plotRect.Right;
                    var wd = 0.1 * (r - l);
                    l -= wd;
                    r += wd;
                    plotRect.Left = l;
                    plotRect.Width = r - l;
                }
            }
            else
            {
                if (double.IsNaN(_chart.AxisY.LogBase))
                {
                    double t = plotRect.Top;
                    double b = plotRect.Bottom;
                    var wd = 0.1 * (b - t);
                    t -= wd;
                    b += wd;
                    plotRect.Top = t;
                    plotRect.Height = b - t;
                }
            }
            return plotRect;
        }

        /// <summary>
        /// The spline widening happens before the base adjustment, and only when the Splines flag
        /// is set.
        /// </summary>
        public override _Rect AdjustLimits(_Rect plotRect)
        {
            if ((Flags & PlotterFlags.Splines) != 0)
            {
                plotRect = AdjustSplineLimits(plotRect);
            }
            return base.AdjustLimits(plotRect);
        }
        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            IAxis axx = GetAxisX(series);
            IAxis axy = GetAxisY(series);

            Func<double, double, double> convX = GetConvertFuncX(axx, axy);
            Func<double, double, double> convY = GetConvertFuncY(axx, axy);

            int index = GetSeries().IndexOf(series);
            _Rect prect = GetClipRect(axx, axy); // plot area

            // get data points
            var yvalues = series.GetValues(0);
            var xvalues = series.GetValues(1);
            if (yvalues == null)
                return;

            yvalues = TransformValues(yvalues, AxisType.Y, series);
            xvalues = TransformValues(xvalues, AxisType.X, series);

            // colors
            _Style stl = GetStyle(series);
            _Style stlSym = series.GetStyle("Symbol");
            _Style altStyle = series.GetStyle("AltStyle");

            // Only the chart's selected series gets a selected point index; -1 matches no point.
            int selected = this.Chart.SelectedSeries == series ? this.Chart.SelectedIndex : -1;
            _Style selSym = GetSelectedSymStyle(series);
            // A selected-symbol style without a fill takes this series' palette color.
            if (selSym != null && selSym.Fill == null)
                selSym.Fill = _chart.GetColor(index);

            int n = yvalues.Length;
            bool hasX = true;
            // Without x values, each point's x is its index i and the zero array only fills the
            // slot. With x values, the shorter array sets n, and the extra entries in the longer
            // one are ignored.
            if (xvalues == null)
            {
                hasX = false;
                xvalues = new double[n];
            }
            else
            {
                n = Math.Min(n, xvalues.Length);
            }

            if (n == 0)
                return;

            // drawing:
            double symSize = series.SymbolSize;
            bool symbols = (Flags & PlotterFlags.Symbols) != 0;
            bool lines = (Flags & PlotterFlags.Lines) != 0;

            object stroke = stl.Stroke;
            object fill = stl.Fill;
            // With neither stroke nor fill set, both use the palette color for this series. A
            // selected series with only a stroke gets a transparent palette fill. The symbol
            // stroke and fill fall back to these values.
            if (stroke == null && fill == null)
            {
                stroke = fill = _chart.GetColor(index);
            } else if (fill == null && IsSelected(series))
            {
                fill = _chart.GetColor(index);
                fill = AddTransparency(fill);
            }
            object symStroke = stlSym.Stroke;
            if (symStroke == null)
                symStroke = stroke;
            object symFill = stlSym.Fill;
            if (symFill == null)
                symFill = fill;

            engine.SetStroke(stroke);
            engine.SetStrokeThickness(stl.StrokeThickness);
            engine.SetStrokePattern(stl.StrokePattern);

            // plot the lines
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            // isNeg records, per kept point, whether the source y was negative. It exists only
            // when an AltStyle is defined and symbols are drawn.
            List<bool> isNeg = ((altStyle != null) && symbols) ? new List<bool>() : null;
            // For each null skipped under InterpolateNulls, stacknulls holds the xs index of the
            // last point kept before it. The symbol pass uses it to map xs positions back to data
            // indices.
            List<int> stacknulls = new List<int>();
            bool rotated = _chart.IsRotated();
            bool radar = _chart is IRadarChart;

            var stacked = _chart.Stacking;
            bool stacking = stacked != Stacking.None;
            bool stacking100pc = stacked == Stacking.Stacked100pc;
            // A custom chart type turns stacking off for this series.
            if (IsCustomChartType(series)) stacking = stacking100pc = false;

            //Setting this property for special local cases
            var interpolateNulls = this.GetOption<bool>("InterpolateNulls");
            bool hasNullValues = false;

            var customSymbol = series.HasCustomSymbol;

            // to plot line
            for (int i = 0; i < n; i++)
            {
                double x = hasX ? xvalues[i] : i;
                double y = yvalues[i];
                // An invalid source point either leaves a NaN gap marker in xs/ys, which breaks
                // the line there, or, with InterpolateNulls, adds nothing, so the line joins its
                // neighbours.
                if (!DataUtils.IsValid(x, y))
                {
                    hasNullValues = true;
                    if (interpolateNulls)
                    {
                        stacknulls.Add(xs.Count - 1);
                    }
                    else
                    {
                        xs.Add(double.NaN);
                        ys.Add(double.NaN);
                    }
                    continue;
                }

                // handle stacked data
                if (stacking)
                {
                    // With 100% stacking, y becomes its share of the absolute sum at this x; a
                    // zero sum gives 0.
                    if (stacking100pc)
                    {
                        double sum = _dataInfo.getStackedAbsSum(x);
                        y = (sum == 0) ? 0 : y / sum;
                    }
                    // Positive and negative values keep separate running totals per x in stackPos
                    // and stackNeg, and the point is plotted at the new total. Example: a stored
                    // total of 5 at x = 2 plus y = 3 stores and plots 8.
                    if (y >= 0)
                    {
                        double prevStackPos = 0;
                        stackPos.TryGetValue(x, out prevStackPos);
                        y = (stackPos[x] = prevStackPos + y);
                    }
                    else
                    {
                        double prevStackNeg = 0;
                        stackNeg.TryGetValue(x, out prevStackNeg);
                        y = (stackNeg[x] = prevStackNeg + y);
                    }
                }

                // transform point: x,y
                DataPoint p;
                double xx;
                // In a rotated chart the value runs along the horizontal axis, so the DataPoint
                // and both conversion calls take (y, x). xx keeps the value the second call still
                // needs after the first one.
                if (rotated)
                {
                    p = new DataPoint( index, i, y, x);
                    xx = convX(y, x);
                    y = convY(y, x);
                    x = xx;
                }
                else
                {
                    p = new DataPoint( index, i, x, y);
                    xx = x;
                    x = convX(xx, y);
                    y = convY(xx, y);
                }

                // add to series
                if (DataUtils.IsValid(x, y))
                {
                    xs.Add(x);
                    ys.Add(y);
                    // The sign is taken from the source value, not from the stacked total.
                    if (isNeg != null)
                        isNeg.Add(yvalues[i] < 0);

                    bool valid = true;
                    // add to hit test
                    if (Flags == PlotterFlags.Symbols)
                    {
                        double sz = GetSymbolSize(series, i);
                        if (!double.IsNaN(sz))
                        {
                            symSize = sz;
                            valid = (symSize > 0);
                        }
                        else
                        {
                            valid = false;
                        }
                    }
                    if (valid)
                    {
                        // The hit area is a circle with a radius of half the symbol size, tagged
                        // with the DataPoint.
                        CircleArea area = new CircleArea(new _Point(x, y), 0.5 * symSize);
                        area.Tag = p;
                        HitTester.Add(area, index);
                    }
                }
                else
                {
                    // A point whose converted coordinates are invalid is handled like a null
                    // source value.
                    hasNullValues = true;

                    if (!interpolateNulls)
                    {
                        xs.Add(double.NaN);
                        ys.Add(double.NaN);
                    }
                    else
                    {
                        stacknulls.Add(xs.Count - 1);
                    }
                }
            }

            // draw lines
            if (lines)
            {
                // The clip area is the plot area grown by one unit on each side.
                engine.SetClipRect(new _Rect(prect.Left - 1, prect.Top - 1, prect.Width + 2, prect.Height + 2));

                //Adding support to draw the lines broken when we have null values
                //in any place in the serie (this behaviour is really similar to the DataTips)
                if ( hasNullValues && !interpolateNulls)
                {
                    // Splits xs/ys at the NaN markers into runs. Each run of two or more points is
                    // drawn and hit-tested on its own, and a lone point gets no line. Here xs has
                    // exactly n entries, because without interpolation every input point added
                    // one.
                    List<double> tempXs = new List<double>();
                    List<double> tempYs = new List<double>();
                    for (int i = 0; i < n; i++)
                    {
                        if (double.IsNaN(xs[i]))
                        {
                            if (tempXs.Count > 1)
                            {
                                DrawLines(engine, tempXs.ToArray(), tempYs.ToArray());
                                HitTester.Add(new LinesArea(tempXs, tempYs), index);
                            }

                            tempXs.Clear();
                            tempYs.Clear();

                            continue;
                        }
                        tempXs.Add(xs[i]);
                        tempYs.Add(ys[i]);
                    }

                    // draw last polyline just in case, we have enough points to plot a serie
                    if (tempXs.Count > 1)
                    {
                        if (radar)
                        {
                            xs.Add(xs[0]);
                            ys.Add(ys[0]);
                        }

                        DrawLines(engine, tempXs, tempYs);
                        HitTester.Add(new LinesArea(tempXs, tempYs), index);
                    }
                }
                else
                {
                    // A radar chart repeats the first point, so the line closes back to its start.
                    if (radar)
                    {
                        xs.Add(xs[0]);
                        ys.Add(ys[0]);
                    }
                    DrawLines(engine, xs, ys);
                    HitTester.Add(new LinesArea(xs, ys), index);
                }
                engine.SetClipRect(null);
            }

            // draw symbols
            engine.SetStrokePattern(null);
            // markers needs the Symbols flag and a positive symSize. Custom symbols run the loop
            // even without markers, so the symbol events still fire.
            bool markers = (symbols && symSize > 0);
            bool addSymbols = customSymbol || markers;
            if (addSymbols)
            {
                // symFill composed in upper part of this function
                engine.SetFill(symFill);
                if (fill == stroke && symStroke == null)
                    engine.SetStroke(0);
                else
                    engine.SetStroke(symStroke);
                engine.SetStrokeThickness(stlSym.StrokeThickness);
                n = Math.Min(xs.Count, ys.Count);

                //Modified to avoid cuts in low precision precision cases
                prect.Left -= 0.001;
                prect.Width += 0.002;
                prect.Top -= 0.001;
                prect.Height += 0.002;

                // For these five marker kinds the fill is cleared before each draw.
                bool hasDrawSymbolProblems = markers && (
                        series.SymbolMarker == SymbolMarker.Circle ||
                        series.SymbolMarker == SymbolMarker.OpenTri ||
                        series.SymbolMarker == SymbolMarker.OpenInvertedTri ||
                        series.SymbolMarker == SymbolMarker.Square ||
                        series.SymbolMarker == SymbolMarker.OpenDiamond);

                for (int i = 0; i < n; i++)
                {
                    double x = xs[i];
                    double y = ys[i];

                    // j maps xs position i back to the data index by counting the skipped nulls
                    // before it. Example: data [a, null, c] with InterpolateNulls gives xs [a, c]
                    // and stacknulls [0]; for i = 1, 1 > 0, so j = 2, which is c's data index.
                    int j = i;
                    for (int k = 0; k < stacknulls.Count; k++)
                    {
                      if (i > stacknulls[k])
                      {
                        j++;
                      }
                    }

                    // reset style if there are different colors, hit test, overlapping symbols...

                    engine.SetFill(symFill);
                    engine.SetStroke((fill == stroke && symStroke == null) ? 0 : symStroke);
                    engine.SetStrokeThickness(stlSym.StrokeThickness);

                    if (IsValid(x, y, prect))
                    {
                        if (markers)
                        {
                            // Selection takes precedence over the negative-value AltStyle.
                            bool isSelected = selSym != null && selected == j;
                            bool isNegative = isNeg != null && j < yvalues.Length && yvalues[j] < 0;
                            if (isSelected)
                            {
                                engine.SetFill(selSym.Fill);
                                engine.SetStroke(selSym.Stroke);
                                engine.SetStrokeThickness(selSym.StrokeThickness);
                            }
                            else if (isNegative)
                            {
                                engine.SetFill(altStyle.Fill);
                                engine.SetStroke(altStyle.Stroke);
                                engine.SetStrokeThickness(altStyle.StrokeThickness);
                            }

                            if (customSymbol)
                            {
                                DrawCustomSymbol(engine, series, j, x, y, GetSymbolSize(series, j), series.SymbolMarker);
                            }
                            else
                            {
                                if(hasDrawSymbolProblems) engine.SetFill(null);
                                DrawSymbol(engine, x, y, GetSymbolSize(series, j), series.SymbolMarker);
                            }
                        }
                        else
                        {
                            // Without markers, the rendering events fire, but this class draws
                            // nothing.
                            series.OnSymbolRendering(engine, j, x, y);
                            series.OnSymbolRendered(engine, j, x, y);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Per-point size hook; here every point uses the series' SymbolSize.
        /// </summary>
        protected virtual double GetSymbolSize(ISeries series, int i)
        {
            return series.SymbolSize;
        }

        protected void DrawSymbol(IRenderEngine engine, double x, double y, double sz, SymbolMarker marker)
        {
            RenderUtils.DrawSymbol(engine, x, y, sz, marker);
        }

        /// <summary>
        /// The rendering event decides whether the standard marker is drawn; the rendered event is
        /// raised either way.
        /// </summary>
        private void DrawCustomSymbol(IRenderEngine engine, ISeries series, int i, double x, double y, double sz, SymbolMarker marker)
        {
            if (series.OnSymbolRendering(engine, i, x, y))
            {
                DrawSymbol(engine, x, y, sz, marker);
            }
            series.OnSymbolRendered(engine, i, x, y);
        }

        /// <summary>
        /// True when both coordinates are valid and the point lies inside prect, edges included.
        /// </summary>
        private bool IsValid(double x, double y, _Rect prect)
        {
            return DataUtils.IsValid(x) && DataUtils.IsValid(y) &&
                prect.Left <= x && prect.Right >= x && prect.Top <= y && prect.Bottom >= y;
        }
        /// <summary>
        /// Does nothing unless both lists have the same count, of at least two.
        /// </summary>
        private void DrawLines(IRenderEngine engine, IList<double> xs, IList<double> ys)
        {
            int nx = xs.Count;
            int ny = ys.Count;
            if (nx != ny || nx < 2)
                return;

            if ((Flags & PlotterFlags.Splines) != 0)
            {
                // Spline mode draws the curve that SplineInterpolator computes against the chart's
                // plot rectangle.
                var spline = new SplineInterpolator(xs.ToArray(), ys.ToArray());
                var line = spline.Calculate(Chart.GetPlotRect());
                engine.DrawLines(line.Item1, line.Item2);
            }
            else if ((Flags & PlotterFlags.Step) != 0)
            {
                // Step mode inserts a corner between consecutive points, horizontal first normally
                // and vertical first when rotated. Example: (0,0),(10,5) becomes
                // (0,0),(10,0),(10,5) unrotated and (0,0),(0,5),(10,5) rotated.
                List<double> stepsXs = new List<double>();
                List<double> stepsYs = new List<double>();
                // add points for a step curve
                for (int i = 0; i < nx; i++)
                {
                    stepsXs.Add(xs.ElementAt(i));
                    stepsYs.Add(ys.ElementAt(i));
                    if (i < nx - 1)
                    {
                        if (_chart.IsRotated())
                        {
                            stepsXs.Add(xs.ElementAt(i));
                            stepsYs.Add(ys.ElementAt(i + 1));
                        }
                        else
                        {
                            stepsXs.Add(xs.ElementAt(i + 1));
                            stepsYs.Add(ys.ElementAt(i));
                        }
                    }
                }

                engine.DrawLines(stepsXs.ToArray(), stepsYs.ToArray());
            }

            else
            {
                engine.DrawLines(
                    xs.ToArray(),
                    ys.ToArray()
                );
            }
        }
    }
}
