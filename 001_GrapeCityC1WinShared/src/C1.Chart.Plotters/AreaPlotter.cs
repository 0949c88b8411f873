/*
 * Draws one series as a filled area. AdjustLimits widens the value-axis range so that the upper
 * values at index 2 and the baseline origin fit. PlotSeries turns the data into pixel points and
 * closes them into a polygon down to the origin, to the previous stacked level, or to the lower
 * edge of a range. It then fills that polygon and strokes the top edge. When there are gaps and
 * nulls are not interpolated, RenderMissingData draws each unbroken run on its own. Stacked totals
 * build up across PlotSeries calls in the inherited stackPos/stackNeg dictionaries, which only
 * Clear resets, so each series stacks on those plotted before it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace C1.Chart.Plotters
{
	/// <summary>
	/// Displays only one series by drawing a filled area.
	/// Generally used for a secondary dataset or an primary dataset included in a mixed chart.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AreaPlotter : BasePlotter
	{
		/// <summary>
		/// Largest point count the engine takes in one polygon, read in PlotSeries. It is zero for
		/// radar charts, and zero makes DrawPolygon draw the whole shape in one call.
		/// </summary>
		int _bufferLength;

		public AreaPlotter(IChart chart, DataInfo dataInfo)
			: base(chart, dataInfo)
		{
		}

		#region Autoscale

		/// <summary>
		/// Splines can overshoot the data, so with that flag on a linear value axis the range is
		/// first padded by 10% on each side; for example 0..100 becomes -10..110. The range is then
		/// widened to cover every series' index 2 values and the origin.
		/// </summary>
		public override _Rect AdjustLimits(_Rect plotRect)
		{
			// add spacers
			if ((Flags & PlotterFlags.Splines) != 0)
			{
				if (_chart.IsRotated())
				{
					if (Double.IsNaN(_chart.AxisX.LogBase))
					{
						Double plotTop = plotRect.Left,
						plotBottom = plotRect.Right;
						Double t = .1 * (plotBottom - plotTop);
						plotTop -= t;
						plotBottom += t;
						plotRect.Left = plotTop;
						plotRect.Width = plotBottom - plotTop;
					}
				}
				else if (Double.IsNaN(_chart.AxisY.LogBase))
				{
					Double plotTop = plotRect.Top,
					plotBottom = plotRect.Bottom;
					Double t = .1 * (plotBottom - plotTop);
					plotTop -= t;
					plotBottom += t;
					plotRect.Top = plotTop;
					plotRect.Height = plotBottom - plotTop;
				}
			}

			// BasePlotter.AdjustLimits returns the rect unchanged, so newRect starts as the padded
			// plotRect.
			_Rect newRect = base.AdjustLimits(plotRect);

			if (_chart.IsRotated())
			{
				if (Double.IsNaN(_chart.AxisX.LogBase))
				{
					Double xmin = plotRect.Left;
					Double xmax = plotRect.Right;

					for (int n = 0; n < _chart.Series.Count; n++)
					{
						var ser = _chart.Series[n];
						if (SerHasValues(ser))
						{
							// Index 2 holds the upper values of range series, which may lie
							// outside the limits worked out so far.
							ser.GetValues(2).ToList().ForEach(ymax => {
								if (ymax < xmin)
									xmin = ymax;
								else if (ymax > xmax)
									xmax = ymax;
							});
						}
					}
					// The fill runs down to the other axis' origin, or to 0 when no origin is set,
					// so that value must be inside the range for the baseline to show.
					double originx = double.IsNaN(_chart.AxisY.Origin) ? 0.0 : _chart.AxisY.Origin;
					if (Double.IsNaN(_chart.AxisY.LogBase) && _chart.Series.Count > 0)
					{
						if (originx > xmax)
							xmax = originx;
						else if (originx < xmin)
							xmin = originx;
					}
					newRect.Left = xmin;
					newRect.Width = xmax - xmin;
				}
			}
			else if (Double.IsNaN(_chart.AxisY.LogBase))
			{
				Double ymin = newRect.Top;
				Double ymax = newRect.Bottom;

				for (int n = 0; n < _chart.Series.Count; n++)
				{
					var ser = _chart.Series[n];
					if (SerHasValues(ser))
					{
						ser.GetValues(2).ToList().ForEach(xmax => {
							if (xmax < ymin)
								ymin = xmax;
							else if (xmax > ymax)
								ymax = xmax;
						});
					}
				}
				double originy = double.IsNaN(_chart.AxisX.Origin) ? 0.0 : _chart.AxisX.Origin;
				if (Double.IsNaN(Chart.AxisY.LogBase) && _chart.Series.Count > 0)
				{
					if (originy > ymax)
						ymax = originy;
					else if (originy < ymin)
						ymin = originy;
				}
				newRect.Top = ymin;
				newRect.Height = ymax - ymin;
			}

			return base.AdjustLimits(newRect);
		}

		/// <summary>
		/// Baseline value for the fill: the other axis' origin (0 when NaN), clamped to the value
		/// axis' current limits. For example, origin 0 on an axis of 5..50 gives 5, so the polygon
		/// ends at the axis edge.
		/// </summary>
		double GetOrigin()
		{
			double origin = 0.0;
			var chart = _chart;
			if (chart.IsRotated())
			{
				origin = double.IsNaN(chart.AxisY.Origin) ? 0.0 : chart.AxisY.Origin;
				if (origin > chart.AxisX.GetMax())
					origin = chart.AxisX.GetMax();
				else if (origin < chart.AxisX.GetMin())
					origin = chart.AxisX.GetMin();
			}
			else
			{
				origin = double.IsNaN(chart.AxisX.Origin) ? 0.0 : chart.AxisX.Origin;
				if (origin > chart.AxisY.GetMax())
					origin = chart.AxisY.GetMax();
				else if (origin < chart.AxisY.GetMin())
					origin = chart.AxisY.GetMin();
			}
			return origin;
		}

		/// <summary>
		/// Returns a Boolean value that indicates whether the series has any values.
		/// </summary>
		/// <param name="a">Series to test.</param>
		/// <returns>true if series has values, false otherwise.</returns>
		private bool SerHasValues(ISeries series)
		{
			// A series with values at index 2 is drawn as a band between its index 0 and index 2
			// values.
			double[] values = series.GetValues(2);
			return values != null && values.Length != 0;
		}

		#endregion

		#region Plotting

		public override void PlotSeries(IRenderEngine engine, ISeries series)
		{
			var ax = GetAxisX(series);
			var ay = GetAxisY(series);
			var cvtx = GetConvertFuncX(ax, ay);
			var cvty = GetConvertFuncY(ax, ay);
			var sers = GetSeries();
			var clip = GetClipRect(ax, ay);
			// Position in the possibly flattened series list; it is the series index used for hit
			// testing.
			int istk = sers.IndexOf(series);
			ISeries s0 = series;
			// Index 0 holds the Y values and index 1 the X values; X may be null.
			var y = series.GetValues(0);
			var x = series.GetValues(1);
			List<double> syLow = null;
			List<double> syHigh = null;
			if (SerHasValues(series))
			{
				syLow = series.GetValues(0).ToList();
				syHigh = series.GetValues(2).ToList();

				// Swaps each pair so that low <= high; a low of 8 with a high of 3 becomes low 3
				// and high 8.
				for (int i = 0; i < y.Length; i++)
				{
					if (syHigh[i] < syLow[i])
					{
						double tmp = syLow[i];
						syLow[i] = syHigh[i];
						syHigh[i] = tmp;
					}
				}
			}
			if (y == null)
				return;

			y = TransformValues(y, AxisType.Y, s0);
			x = TransformValues(x, AxisType.X, s0);

			int count = y.Length;
			bool hasXLength = true;
			if (x == null)
			{
				hasXLength = false; // default X=0,1,2..
				x = new double[count];
			}
			else
			{
				// Only points that have both an X and a Y are drawn, so count is the shorter
				// length.
				if (x.Length < count)
					count = x.Length;
			} // HERE COUNT represents NUMBER OF POINTS!!!
			if (count == 0)
				return;
			// sorted arrays
			if (hasXLength)
			{
				// Sorts by X and carries the original indices in order, so Y, low and high follow
				// their points and the area is traced from left to right. For example, x={3,1,2}
				// gives order={1,2,0}, so y[0] takes ySrc[1].
				y = (double[])y.Clone();
				var order = Enumerable.Range(0, x.Length).ToArray();
				Array.Sort(x, order);
				var ySrc = (double[])y.Clone();
				for (int k = 0; k < order.Length; k++)
					y[k] = ySrc[order[k]];
				if (syLow != null)
				{
					var lowSrc = syLow.ToArray();
					var highSrc = syHigh.ToArray();
					for (int k = 0; k < order.Length; k++)
					{
						syLow[k] = lowSrc[order[k]];
						syHigh[k] = highSrc[order[k]];
					}
				}
			}

			var xs = new List<double>();
			var ys = new List<double>();
			var xs2 = new List<double>();
			var ys2 = new List<double>();
			List<double> realYValues = null;
			List<double> realXValues = null;
			bool stacked = Chart.Stacking != Stacking.None;
			bool stacked100 = Chart.Stacking == Stacking.Stacked100pc;
			// A series whose own chart type differs from the chart's is never stacked.
			if (IsCustomChartType(s0))
				stacked=stacked100 = false;

			bool rotated = Chart.IsRotated();
			bool polar = _chart is IRadarChart;
			bool miss = false;
			bool interpolateNulls = GetOption<bool>("InterpolateNulls");
			// Radar charts skip polygon splitting.
			_bufferLength = polar ? 0 : RenderUtils.GetValue<int>(engine, "DrawPolygonBufferLength");

			var maxX = Double.NaN;
			var minX = Double.NaN;
			var ymin = GetOrigin();

			// Custom symbol callbacks run only for non-stacked, non-radar series.
			bool customSymbol = series.HasCustomSymbol && !stacked && !polar;
			if (customSymbol)
			{
				realYValues = new List<double>();
				realXValues = new List<double>();
			}

			// Each point updates the X extent used for the baseline corners and is converted to
			// pixels. When stacked, it is also added to the running total, and its base goes into
			// xs2/ys2. Invalid points become NaN markers.
			for (int i = 0; i < count; i++)
			{
				double valuex = hasXLength ? x[i] : i;
				double valuey = y[i];
				if (double.IsNaN(maxX) || valuex > maxX)
					maxX = valuex;
				if (double.IsNaN(minX) || valuex < minX)
					minX = valuex;

				if (DataUtils.IsValid(valuex, valuey)) // block process point if X or Y is Double.Nan
				{
					// When rotated, X data runs along the vertical axis, so cvty(valuey, valuex)
					// gives ay.Convert(valuex).
					var cx = rotated ? cvty(valuey, valuex) : cvtx(valuex, valuey);
					if (stacked)
					{
						if (stacked100)
						{
							// Stacked100 divides by the sum of absolute values at this X; values
							// 30 and -10 give a total of 40, so 30 becomes 0.75.
							double total = _dataInfo.getStackedAbsSum(valuex);
							valuey = total != 0 ? valuey / total : 0;
						}
						var prev = 0.0;
						// Positive and negative values stack on separate totals. prev becomes this
						// point's base; if series A plots 5 and then B plots 3 at the same X, A
						// spans 0..5 and B spans 5..8.
						if (valuey >= 0.0)
							valuey = stackPos[valuex] = (stackPos.TryGetValue(valuex, out prev) ? prev : 0.0) + valuey;
						else
							valuey = stackNeg[valuex] = (stackNeg.TryGetValue(valuex, out prev) ? prev : 0.0) + valuey;

						if (rotated)
						{
							// The base is clamped to the axis minimum so the lower edge stays
							// inside the axis range.
							if (prev < ax.GetMin())
								prev = ax.GetMin();
							xs2.Add(ax.Convert(prev));
							ys2.Add(cx);
						}
						else
						{
							xs2.Add(cvtx(valuex, prev));
							if (prev < ay.GetMin())
								prev = ay.GetMin();
							ys2.Add(cvty(valuex, prev));
						}
					}

					if (rotated)
					{
						var cy = ax.Convert(valuey);
						if (!Double.IsNaN(cx) && !Double.IsNaN(cy))
						{
							// For range series the top edge uses the high value; the low values
							// become the lower edge after the loop.
							if (syLow != null)
							{
								var cymax = ax.Convert(syHigh[i]);
								xs.Add(cymax);
								ys.Add(cx);
							}
							else
							{
								xs.Add(cy);
								ys.Add(cx);
							}
							// Only points inside the clip rect get a hit area.
							if (clip.Contains(cy, cx))
								HitTester.Add(new CircleArea(new _Point(cy, cx), DEFAULT_SYM_SIZE) { Tag = syLow != null ? new DataPoint(istk, i, syHigh[i], valuex) : new DataPoint(istk, i, valuey, valuex) }, istk);
						}
						else
						{
							// The value was valid, but a coordinate came out NaN. Outside
							// stacking, a NaN marker splits the area into segments.
							miss = true;
							if (!stacked && !interpolateNulls)
							{
								xs.Add(double.NaN);
								ys.Add(double.NaN);
							}
						}
					}
					else
					{
						var cy = cvty(valuex, valuey);
						cx = cvtx(valuex, valuey);
						if (!Double.IsNaN(cx) && !Double.IsNaN(cy))
						{
							if (syLow != null)
							{
								var cymax = ay.Convert(syHigh[i]);
								xs.Add(cx);
								ys.Add(cymax);
							}
							else
							{
								xs.Add(cx);
								ys.Add(cy);
							}
							if (clip.Contains(cx, cy))
								HitTester.Add(new CircleArea(new _Point(cx, cy), DEFAULT_SYM_SIZE) { Tag = syLow != null ? new DataPoint(istk, i, valuex, syHigh[i]) : new DataPoint(istk, i, valuex, valuey) }, istk);
						}
						else
						{
							miss = true;
							if (!stacked && !interpolateNulls)
							{
								xs.Add(double.NaN);
								ys.Add(double.NaN);
							}
						}
					}
				}
				else
				{
					// NaN markers go into both lists, and into the base lists when stacked. This
					// keeps every index lined up with the source points, which RenderMissingData
					// relies on.
					miss = true;
					if (!interpolateNulls)
					{
						xs.Add(double.NaN);
						ys.Add(double.NaN);
						if (stacked)
						{
							xs2.Add(double.NaN);
							ys2.Add(double.NaN);
						}
					}
				}
			} //FOR LOOP FINISH
			var style = GetStyle(s0);

			var untrans = style.Fill;
			var ustroke = style.Stroke;

			// ChartType.Area
			int iser = sers.IndexOf(series);
			// With no fill and no stroke set, both take the palette color for this series, and the
			// fill is made translucent.
			if (ustroke == null && untrans == null)
			{
				ustroke = untrans = _chart.GetColor(iser);
				untrans = AddTransparency(untrans);
			}
			// apply transparency if selected
			else if (untrans == null && IsSelected(series))
			{
				untrans = _chart.GetColor(iser);
				untrans = AddTransparency(untrans);
			}
			var linewidth = style.StrokeThickness;

			engine.SetClipRect(clip);

			//Symbol custime Area
			if (customSymbol)
			{
				// Captures the top-edge pixel positions before any closing points are appended to
				// xs/ys.
				realYValues.AddRange(xs);
				realXValues.AddRange(ys);
			}
			// Gaps that are not interpolated need one polygon per run of valid points.
			if (!interpolateNulls && miss)
			{
				var context = new PlotContext
				{
					Engine = engine,
					XAxis = ax,
					YAxis = ay,
					FillBrush = untrans,
					StrokeStyle = ustroke,
					StrokeThickness = linewidth,
					XPoints = xs,
					YPoints = ys,
					BaseXPoints = xs2,
					BaseYPoints = ys2
				};
				RenderMissingData(context, istk, count, syLow, ymin, rotated, stacked, polar, syLow != null);
			}
			else
			{
				SplineFunctions(xs, ys);
				if (stacked)
				{
					SplineFunctions(xs2, ys2);

					if (!polar)
					{
						// Walking the base backwards closes the shape: top a,b,c plus base
						// a',b',c' becomes a,b,c,c',b',a'.
						xs2.Reverse();
						ys2.Reverse();
						xs.AddRange(xs2);
						ys.AddRange(ys2);
					}
					else if (istk > 0)
					{
						// In radar charts, each series after the first closes both rings by
						// repeating their first point and joins them, so the fill is a band
						// between this ring and the one below.
						xs.Add(xs.First());
						ys.Add(ys.First());
						xs2.Add(xs2.First());
						ys2.Add(ys2.First());
						xs2.Reverse();
						ys2.Reverse();
						xs.AddRange(xs2);
						ys.AddRange(ys2);
					}
				}
				else if (!polar)
				{
					// With nulls interpolated, xs/ys have no entries for missing points, so NaN
					// bounds are dropped to keep the lower edge roughly matched to them.
					if (interpolateNulls && syLow != null)
					{
						// drop missing values from the range bounds
						var tmpLow = new List<double>();
						foreach (var val in syLow)
						{
							if (!double.IsNaN(val))
								tmpLow.Add(val);
						}
						syLow.Clear();
						syLow.AddRange(tmpLow);

						tmpLow.Clear();
						foreach (var val in syHigh)
						{
							if (!double.IsNaN(val))
								tmpLow.Add(val);
						}
						syHigh.Clear();
						syHigh.AddRange(tmpLow);

						tmpLow.Clear();
					}

					if (rotated)
					{
						if (syLow != null)
						{
							// Traces the lower edge backwards and reuses the top edge's converted
							// position ys[i].
							for (int i = syLow.Count - 1; i >= 0; i--)
							{
								var valuey = syLow[i];
								var ycoord = ax.Convert(valuey);
								xs.Add(ycoord);
								ys.Add(ys[i]); // the convert has occured already
							}
						}
						else
						{
							// Adds two corners at the origin under the last and first X. For X
							// 1..5 and origin 0, the shape closes through (5,0) and (1,0) in data
							// terms.
							ys.Add(ay.Convert(maxX));
							ys.Add(ay.Convert(minX));
							xs.Add(ax.Convert(ymin));
							xs.Add(ax.Convert(ymin));
						}
					}
					else
					{
						if (syLow != null)
						{
							for (int i = syLow.Count - 1; i >= 0; i--)
							{
								var valuex = hasXLength ? x[i] : i;
								var valuey = syLow[i];
								var ycoord = cvty(valuex, valuey);
								xs.Add(xs[i]);
								ys.Add(ycoord);
							}
						}
						else
						{
							xs.Add(ax.Convert(maxX));
							xs.Add(ax.Convert(minX));
							ys.Add(ay.Convert(ymin));
							ys.Add(ay.Convert(ymin));
						}
					}
				}

				// The fill is drawn without an outline, and the outline is stroked separately
				// afterwards.
				engine.SetFill(untrans);
				engine.SetStroke(null);
				DrawPolygon(engine, xs.ToArray(), ys.ToArray(), _bufferLength, rotated, stacked);
				if (!polar)
				{
					if (stacked)
					{
						// Removing the closing points makes the stroke follow only the top edge.
						// Range series keep theirs, so their lower edge is stroked too.
						xs.RemoveRange(xs.Count - xs2.Count, xs2.Count);
						ys.RemoveRange(ys.Count - ys2.Count, ys2.Count);
					}
					else if (syLow == null)
					{
						xs.RemoveRange(xs.Count - 2, 2);
						ys.RemoveRange(ys.Count - 2, 2);
					}
				}

				engine.SetStroke(ustroke);
				engine.SetStrokeThickness(linewidth);
				engine.SetFill(null);
				engine.DrawLines(xs.ToArray(), ys.ToArray());
				HitTester.Add(new LinesArea(xs, ys), istk);
			}
			if (customSymbol)
			{
				// Fires the symbol events for each captured point that lies inside the clip rect.
				int len = Math.Min(realYValues.Count, realXValues.Count);
				for (int i = 0; i < len; i++)
				{
					double x1 = realYValues[i];
					double y1 = realXValues[i];
					if (Contains(x1, y1, clip))
					{
						s0.OnSymbolRendering(engine, i, x1, y1);
						s0.OnSymbolRendered(engine, i, x1, y1);
					}
				}
			}
			engine.SetClipRect(null);
		}

		/// <summary>
		/// Walks the point lists and splits them at NaN X entries. Each run of two or more points
		/// is smoothed, stroked and given a hit area, then closed the same way as in PlotSeries and
		/// filled. A run of a single point draws nothing. Range fills are also outlined.
		/// </summary>
		private void RenderMissingData(PlotContext context, int seriesIndex, int count, List<double> lowValues, double origin, bool rotated, bool stacked, bool polar, bool hasRange)
		{
			var engine = context.Engine;
			var xs = context.XPoints;
			var ys = context.YPoints;
			var xs2 = context.BaseXPoints;
			var ys2 = context.BaseYPoints;
			List<double> segmentx = new List<double>();
			List<double> segmenty = new List<double>();
			List<double> segmentLow = null;
			List<double> segmentx2 = null;
			List<double> segmenty2 = null;
			if (hasRange)
				segmentLow = new List<double>();
			if (stacked)
			{
				segmentx2 = new List<double>();
				segmenty2 = new List<double>();
			}
			for (int i = 0; i < count; i++)
			{
				// xs can be shorter than count when stacked points were skipped without a marker.
				if (i >= xs.Count)
					break;

				if (double.IsNaN(xs[i])) // if missing (positional consideration)
				{
					if (segmentx.Count > 1)
					{
						SplineFunctions(segmentx, segmenty);
						engine.SetStroke(context.StrokeStyle);
						engine.SetStrokeThickness(context.StrokeThickness);
						engine.SetFill(null);
						engine.DrawLines(segmentx.ToArray(), segmenty.ToArray());
						HitTester.Add(new LinesArea(segmentx, segmenty), seriesIndex);
						if (!polar)
						{
							if (rotated)
							{
								if (hasRange)
								{
									for (int j = segmenty.Count - 1; j >= 0; j--)
									{
										// segmentLow holds raw values, so each one is converted
										// here; the position is copied from the top edge.
										double cval = context.XAxis.Convert(segmentLow[j]);

										segmenty.Add(segmenty[j]);
										segmentx.Add(cval);
									}
								}
								else if (stacked)
								{
									segmentx2.Reverse();
									segmenty2.Reverse();
									segmentx.AddRange(segmentx2);
									segmenty.AddRange(segmenty2);
								}
								else
								{
									segmenty.Add(segmenty[segmenty.Count - 1]);
									segmenty.Add(segmenty[0]);
									segmentx.Add(context.XAxis.Convert(origin));
									segmentx.Add(context.XAxis.Convert(origin));
								}
							}
							else if (hasRange)
							{
								for (int j = segmentx.Count - 1; j >= 0; j--)
								{
									double cval = context.YAxis.Convert(segmentLow[j]);

									segmentx.Add(segmentx[j]);
									segmenty.Add(cval);
								}
							}
							else if (stacked)
							{
								segmentx2.Reverse();
								segmenty2.Reverse();
								segmentx.AddRange(segmentx2);
								segmenty.AddRange(segmenty2);
							}
							else
							{
								segmentx.Add(segmentx[segmentx.Count - 1]);
								segmentx.Add(segmentx[0]);
								segmenty.Add(context.YAxis.Convert(origin));
								segmenty.Add(context.YAxis.Convert(origin));
							}
						}

						// start draw previous line
						engine.SetFill(context.FillBrush);
						engine.SetStroke(null);
						if (hasRange)
							engine.SetStroke(context.StrokeStyle);
						DrawPolygon(engine, segmentx.ToArray(), segmenty.ToArray(), _bufferLength, rotated, stacked);
					}
					// The run has been drawn or dropped, so every buffer starts again after the
					// gap.
					segmentx.Clear();
					segmenty.Clear();
					if (hasRange)
						segmentLow.Clear();
					if (stacked)
					{
						segmentx2.Clear();
						segmenty2.Clear();
					}
				}
				else
				{
					segmentx.Add(xs[i]);
					segmenty.Add(ys[i]);
					if (hasRange)
						segmentLow.Add(lowValues[i]);
					if (stacked)
					{
						segmentx2.Add(xs2[i]);
						segmenty2.Add(ys2[i]);
					}
				}
			}

			// The last run has no trailing NaN to flush it.
			if (segmentx.Count > 1)
			{
				SplineFunctions(segmentx, segmenty);

				engine.SetStroke(context.StrokeStyle);
				engine.SetStrokeThickness(context.StrokeThickness);
				engine.SetFill(null);
				engine.DrawLines(segmentx.ToArray(), segmenty.ToArray());
				HitTester.Add(new LinesArea(segmentx, segmenty), seriesIndex);

				if (!polar)
				{
					if (rotated)
					{
						if (hasRange)
						{
							for (int j = segmenty.Count - 1; j >= 0; j--)
							{
								double cxval = context.XAxis.Convert(segmentLow[j]);

								segmenty.Add(segmenty[j]);
								segmentx.Add(cxval);
							}
						}
						else if (stacked)
						{
							segmentx2.Reverse();
							segmenty2.Reverse();
							segmentx.AddRange(segmentx2);
							segmenty.AddRange(segmenty2);
						}
						else
						{
							segmenty.Add(segmenty[segmenty.Count - 1]);
							segmenty.Add(segmenty[0]);
							segmentx.Add(context.XAxis.Convert(origin));
							segmentx.Add(context.XAxis.Convert(origin));
						}
					}
					else if (hasRange)
					{
						for (int j = segmentx.Count - 1; j >= 0; j--)
						{
							double cyval = context.YAxis.Convert(segmentLow[j]);

							segmentx.Add(segmentx[j]);
							segmenty.Add(cyval);
						}
					}
					else if (stacked)
					{
						segmentx2.Reverse();
						segmenty2.Reverse();
						segmentx.AddRange(segmentx2);
						segmenty.AddRange(segmenty2);
					}
					else
					{
						segmentx.Add(segmentx[segmentx.Count - 1]);
						segmentx.Add(segmentx[0]);
						segmenty.Add(context.YAxis.Convert(origin));
						segmenty.Add(context.YAxis.Convert(origin));
					}
				}

				engine.SetFill(context.FillBrush);
				engine.SetStroke(context.StrokeStyle);
				DrawPolygon(engine, segmentx.ToArray(), segmenty.ToArray(), _bufferLength, rotated, stacked);
			}
		}

		#endregion

		#region Functions

		/// <summary>
		/// Replaces the lists in place. The Splines flag takes precedence over Step, and a single
		/// point is never smoothed.
		/// </summary>
		private void SplineFunctions(List<double> x, List<double> y)
		{
			// apply spline after main drawing
			if ((Flags & PlotterFlags.Splines) != 0 && x.Count > 1)
			{
				var xy = SplineInterpolator.BSpline(x, y);
				x.Clear();
				x.AddRange(xy.xNew);
				y.Clear();
				y.AddRange(xy.yNew);
			}
			else if ((Flags & PlotterFlags.Step) != 0) // apply steps after main drawing
			{
				Step(x, y);
			}
		}

		/// <summary>
		/// Splits a polygon longer than ncut into several polygons, with consecutive chunks sharing
		/// one point so no seams show. A stacked polygon is its top half forward plus its base half
		/// reversed. For length 12 and ncut 8, ncut becomes 4 and the half is 6. Chunk one takes
		/// points 0..3 and 8..11; chunk two takes 3..5 and 6..8. Otherwise the last two points are
		/// the baseline corners, and each chunk closes at their baseline coordinate.
		/// </summary>
		private void DrawPolygon(IRenderEngine engine, double[] x, double[] y, int ncut, bool rotated, bool stacked)
		{
			int length = x.Length;
			if (ncut > 0 && length > ncut)
			{
				if (stacked)
				{
					ncut /= 2;

					for (int i = 0; i < length / 2; i += ncut - 1)
					{
						int seglen = i + ncut >= length / 2 ? length / 2 - i : ncut;
						double[] nx = new double[seglen * 2];
						double[] ny = new double[seglen * 2];
						Array.Copy(x, i, nx, 0, seglen);
						Array.Copy(y, i, ny, 0, seglen);
						Array.Copy(x, length - i - seglen, nx, seglen, seglen);
						Array.Copy(y, length - i - seglen, ny, seglen, seglen);

						engine.DrawPolygon(nx, ny); // fully stacked		 
					}
				}
				else
				{
					for (int i = 0; i < length - 2; i += ncut - 1)
					{
						int seglen = i + ncut >= length - 2 ? length - i : ncut;
						double[] nx = new double[seglen + 2];
						double[] ny = new double[seglen + 2];

						Array.Copy(x, i, nx, 0, seglen);
						Array.Copy(y, i, ny, 0, seglen);
						if (rotated)
						{
							nx[seglen] = x[length - 1];
							nx[seglen + 1] = x[length - 1];
							ny[seglen] = ny[seglen - 1];
							ny[seglen + 1] = ny[0];
						}
						else
						{
							nx[seglen] = nx[seglen - 1];
							nx[seglen + 1] = nx[0];
							ny[seglen] = y[length - 1];
							ny[seglen + 1] = y[length - 1];
						}

						engine.DrawPolygon(nx, ny);
					}
				}
			}
			else
			{
				engine.DrawPolygon(x, y);
			}
		}


		/// <summary>
		/// Inserts a corner between each pair, working backwards so the indices still to be visited
		/// do not shift. Unrotated, (0,1),(2,3) becomes (0,1),(2,1),(2,3); rotated, it becomes
		/// (0,1),(0,3),(2,3). Lists of unequal length, or with fewer than two points, are left
		/// unchanged.
		/// </summary>
		private void Step(List<double> x, List<double> y)
		{
			int length = x.Count;
			int len2 = y.Count;
			if (length != len2 || length < 2)
				return;

			for (int i = length - 2; i >= 0; i--)
			{
				if (_chart.IsRotated())
				{
					x.Insert(i + 1, x.ElementAt(i));
					y.Insert(i + 1, y.ElementAt(i + 1));
				}
				else
				{
					x.Insert(i + 1, x.ElementAt(i + 1));
					y.Insert(i + 1, y.ElementAt(i));
				}
			}
		}

		/// <summary>
		/// Bounds are inclusive, and both coordinates must pass DataUtils.IsValid.
		/// </summary>
		bool Contains(double x, double y, _Rect r)
		{
			return DataUtils.IsValid(x) && DataUtils.IsValid(y)
				&& r.Left <= x && r.Right >= x
				&& r.Top <= y && r.Bottom >= y;
		}

		#endregion

		/// <summary>
		/// Drawing state passed to RenderMissingData. The Base lists hold the stacked lower edge,
		/// aligned index for index with the X/Y points.
		/// </summary>
		private class PlotContext
		{
			public IRenderEngine Engine;
			public IAxis XAxis;
			public IAxis YAxis;
			public List<double> XPoints;
			public List<double> YPoints;
			public List<double> BaseXPoints;
			public List<double> BaseYPoints;
			public object StrokeStyle;
			public object FillBrush;
			public double StrokeThickness;
		}
	}
}
