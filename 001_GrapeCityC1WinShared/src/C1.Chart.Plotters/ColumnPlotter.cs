/*
 * Draws column and bar series as rectangles, one per valid data point, and registers each
 * rectangle with the hit tester. AdjustLimits pads the category range by half a category spacing
 * on each side and stretches the value range to include range-end values and the origin; it also
 * stores the origin that PlotSeries later reads. PlotSeries either places side-by-side cluster
 * slots, using the per-axis series count and running slot index in seriesPerAxis, or stacks values
 * onto running sums kept per category, and per stack group when series are grouped. These counters
 * and sums carry over between PlotSeries calls, so series are plotted in order and Clear resets
 * them between passes. Rotated charts swap the roles of the X and Y axes throughout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using C1.Util;

namespace C1.Chart.Plotters
{
	/// <summary>
	/// Plotter for column chart.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ColumnPlotter : BasePlotter, IPlotter
	{
		/// <summary>
		/// Default width of the column in the relative scale ranging from 0 to 1.
		/// </summary>
		private const double DEFAULT_WIDTH = 0.7;

		/// <summary>
		/// Specifies whether to use relative scale for column widths.
		/// </summary>
		public bool IsRelative
		{
			// When true, IsRanged reports false for every series and PlotSeries ignores
			// ClusterSize, using the whole category width with no fixed bar size.
			get;
			set;
		}

		/// <summary>
		/// Value-axis origin computed in AdjustLimits, where a NaN axis origin becomes 0;
		/// PlotSeries reads this field, so it keeps its previous value (0 initially) if
		/// AdjustLimits has not run.
		/// </summary>
		private double _origin;
		/// <summary>
		/// Row 0 holds the number of column/bar series per axis index, and row 1 the slot of the
		/// next series to plot on that axis; it is built lazily and row 1 is incremented at the end
		/// of each PlotSeries call.
		/// </summary>
		private int[,] seriesPerAxis = null;
		/// <summary>
		/// Running positive totals for grouped stacking, keyed first by category value and then by
		/// the series' stack-group id from GroupData.
		/// </summary>
		protected Dictionary<double, Dictionary<int, double>> stackGroupPos = new Dictionary<double, Dictionary<int, double>>();
		/// <summary>
		/// Negative counterpart of stackGroupPos; zero values also land here, because only values
		/// above zero go to the positive side.
		/// </summary>
		protected Dictionary<double, Dictionary<int, double>> stackGroupNeg = new Dictionary<double, Dictionary<int, double>>();

		/// <summary>
		/// Creates a new instance of ColumnPlotter.
		/// </summary>
		/// <param name="chart">Chart to use.</param>
		/// <param name="info">Data info.</param>
		public ColumnPlotter(IChart chart, DataInfo info) : base(chart, info)
		{
		}

		/// <summary>
		/// Dropping seriesPerAxis forces a recount and resets every slot index to its start, and
		/// clearing the group sums makes the next pass stack from zero.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			seriesPerAxis = null;
			stackGroupPos.Clear();
			stackGroupNeg.Clear();
		}

		/// <summary>
		/// Adjusts limits for the plotting rectangle to make sure it includes all necessary elements.
		/// </summary>
		/// <param name="plotRect">Initial plotting rectangle.</param>
		/// <param name="dataTypeX">Data type for the X axis.</param>
		/// <param name="dataTypeY">Data type for the Y axis.</param>
		/// <returns>Copy of the <paramref name="plotRect"/> with adjusted limits.</returns>
		_Rect IPlotter.AdjustLimits(_Rect plotRect, DataType? dataTypeX, DataType? dataTypeY)
		{
			IChart chart = this.Chart;
			// Computed once and shared with PlotSeries, so both methods see the same counts until
			// Clear.
			if (seriesPerAxis == null)
			{
				seriesPerAxis = SeriesPerAxisCalc(new ChartType[] { ChartType.Column, ChartType.Bar });
			}
			// Reads the series count at axis index 1 when rotated and 0 otherwise; with no column
			// or bar series counted there, the rectangle is returned unchanged.
			int serisCount = chart.IsRotated() ? seriesPerAxis[0, 1] : seriesPerAxis[0, 0];
			if (serisCount == 0)
				return plotRect; // no need to adjust.

			double minx, maxx, miny, maxy;
			// When rotated, categories run vertically, so top/bottom become the category range and
			// left/right the value range.
			if (chart.IsRotated())
			{
				minx = plotRect.Top;
				miny = plotRect.Left;
				maxx = plotRect.Bottom;
				maxy = plotRect.Right;
			}
			else
			{
				minx = plotRect.Left;
				miny = plotRect.Top;
				maxx = plotRect.Right;
				maxy = plotRect.Bottom;
			}
			// Category spacing from the data; zero or negative spacing is treated as 1 so the
			// half-category padding is never zero.
			double dx = _dataInfo.getDeltaX();
			if (dx <= 0) dx = 1;

			// For each series that resolves to Column or Bar and is ranged, its third value array
			// widens the value range, so bar bases lie inside the plot.
			for (int si = 0; si < chart.Series.Count; si++)
			{
				ISeries series = chart.Series[si];
				var ctype = series.ChartType ?? chart.ChartType;
				if (ctype == ChartType.Column || ctype == ChartType.Bar)
				{
					if (IsRanged(series))
					{
						series.GetValues(2).ToList().ForEach(v =>
						{
							if (v < miny) miny = v;
							if (v > maxy) maxy = v;
						});
					}
				}
			}

			if (chart.IsRotated())
			{
				bool isDate = dataTypeY == DataType.Date;
				// Stored for PlotSeries. The origin is pulled into the value range only for a
				// non-log, non-date axis, e.g. miny 5, maxy 20, origin 0 gives miny 0.
				_origin = Double.IsNaN(chart.AxisY.Origin) ? 0 : chart.AxisY.Origin;
				if (Double.IsNaN(Chart.AxisY.LogBase) && !isDate)
				{
					if (_origin > maxy) maxy = _origin;
					else if (_origin < miny) miny = _origin;
				}
				// Example: categories 0..4 with dx 1 span -0.5 to 4.5, height 5, so the first and
				// last bars fit fully; the value range goes on the horizontal side.
				return new _Rect(miny, minx - 0.5 * dx, (maxy - miny), maxx - minx + dx);
			}
			else
			{
				bool isDate = dataTypeX == DataType.Date;
				_origin = Double.IsNaN(chart.AxisX.Origin) ? 0 : chart.AxisX.Origin;
				if (Double.IsNaN(Chart.AxisY.LogBase) && !isDate)
				{
					if (_origin > maxy) maxy = _origin;
					else if (_origin < miny) miny = _origin;
				}
				return new _Rect(minx - 0.5 * dx, miny, (maxx - minx + dx), maxy - miny);
			}
		}

		/// <summary>
		/// Gets the symbol origin value for the specified item.
		/// </summary>
		/// <param name="ser">Series to render.</param>
		/// <param name="origin">Origin value for the series.</param>
		/// <param name="i">Index of the data item to render.</param>
		/// <param name="len">Length of the data arrays.</param>
		/// <returns>The symbol origin value.</returns>
		public virtual double GetSymbolOrigin(ISeries ser, double origin, int i, int len)
		{
			// Hook: PlotSeries converts the result to screen units as the base of each non-stacked
			// bar, unless a valid range value replaces it.
			return origin;
		}

		/// <summary>
		/// Gets custom style used for rendering symbol for the specified item.
		/// </summary>
		/// <param name="ser">Series to render.</param>
		/// <param name="i">Index of the data item to render.</param>
		/// <param name="len">Length of the data arrays.</param>
		/// <returns>Style to use for rendering, or null to use the default series style.</returns>
		public virtual _Style GetSymbolStyle(ISeries ser, int i, int len)
		{
			// A non-null result replaces the fill and stroke for this item; the replacement is
			// kept for later items until another non-null style is returned.
			return null;
		}

		private bool IsRanged(ISeries series)
		{
			// Ranged means a non-empty third value array, whose values serve as each bar's base
			// instead of the origin.
			if (IsRelative) return false;
			double[] values2 = series.GetValues(2);
			if (values2 == null || values2.Length == 0)
				return false;
			return true;
		}

		public override void PlotSeries(IRenderEngine engine, ISeries series)
		{
			int ibar = 0, cntBar = 0;
			bool useAx = false;
			var slist = this.GetSeries();
			int seriesIndex = slist.IndexOf(series);
			IAxis axisX = GetAxisX(series);
			IAxis axisY = GetAxisY(series);
			int axIndex;
			// Cluster slots are used only when the chart-level type is Column or Bar; otherwise
			// each series gets one full-width slot, stacking is turned off, and no slot counter is
			// advanced.
			if (this.Chart.ChartType == ChartType.Column || this.Chart.ChartType == ChartType.Bar)
			{
				if (seriesPerAxis == null)
				{
					seriesPerAxis = SeriesPerAxisCalc(new ChartType[] { ChartType.Column, ChartType.Bar });
				}

				if (_chart.IsRotated())
				{
					// IndexOf gives -1 for an axis missing from the chart's axis list, and the
					// slot lookup below is then skipped.
					axIndex = series.AxisX == null ? 0 : _chart.GetAxes().IndexOf(series.AxisX);
				}
				else
				{
					axIndex = series.AxisY == null ? 1 : _chart.GetAxes().IndexOf(series.AxisY);
				}

				if (axIndex >= 0)
				{
					cntBar = seriesPerAxis[0, axIndex];
					ibar = seriesPerAxis[1, axIndex];
				}
			}
			else
			{
				cntBar = 1;
				ibar = 0;
				useAx = true;
				axIndex = -1;
			}
			double start;
			double w;
			double gw = DEFAULT_WIDTH;
			// With grouped stacking, len becomes the number of distinct stack-group ids that pass
			// the type check, or 1 if none pass.
			int len = _dataInfo.GroupLength;
			if (len > 1)
			{
				int gcnt = 0;
				foreach (var gr in _dataInfo.GroupData.Select(p => p.Value).Distinct())
				{
					if (_dataInfo.GroupData.Where(p => p.Value == gr).Select(p => p.Key).All(p => !slist[p].ChartType.HasValue && this.Chart.ChartType == ChartType.Column || this.Chart.ChartType == ChartType.Bar))
						gcnt++;
				}
				len = gcnt > 0 ? gcnt : 1;
			}
			// A percentage cluster size sets gw as a fraction of a category (e.g. 70 gives 0.7).
			// Any other size type keeps the full category and stores the size in start, which
			// later caps each bar's width in plot coordinates.
			var clSize = GetOption<ElementSize>("ClusterSize");
			if (clSize.SizeType == ElementSizeType.Percentage)
			{
				start = 0;
				gw = clSize.Value / 100;
			}
			else
			{
				start = clSize.Value;
				gw = 1;
			}
			if (IsRelative)
			{
				start = 0;
				gw = 1;
			}
			// Width of one cluster slot, e.g. gw 0.7 with 3 series gives about 0.233 of a
			// category.
			w = gw / cntBar;

			double[] values0 = series.GetValues(0);
			double[] values1 = series.GetValues(1);
			bool isRanged = IsRanged(series);
			double[] values2 = null;
			if (isRanged)
				values2 = series.GetValues(2);

			if (values0 == null)
				return;

			// Values index 0 holds bar values and index 1 holds category positions; each is
			// transformed for its own axis.
			values0 = TransformValues(values0, AxisType.Y, series);
			values1 = TransformValues(values1, AxisType.X, series);

			if (values1 != null)
			{
				// Widths are scaled from category units to data units. Example: X values 0,10,20
				// with no delta from the data info give dx 10, so gw 0.7 becomes 7. Without X
				// values, indices are used and widths stay in index units.
				double dx = _dataInfo.getDeltaX();
				if (dx <= 0 && values1.Length > 1)
					dx = Math.Abs(values1[1] - values1[0]);
				if (dx > 0)
				{
					gw *= dx;
					w *= dx;
				}
			}

			int index = slist.IndexOf(series);
			var style = GetStyle(series);
			var symStyle = GetSelectedSymStyle(series);
			// The selected-point style falls back to the series palette color when it has no fill.
			if (symStyle != null && symStyle.Fill == null) symStyle.Fill = _chart.GetColor(index);

			// This style is used only for negative values on points that aren't the selected one.
			var _negStyle = series.GetStyle("AltStyle");

			// -1 never matches a loop index, so only the selected series highlights a point.
			int selIndex = this.Chart.SelectedSeries == series ? this.Chart.SelectedIndex : -1;

			var stroke = style.Stroke;
			var fill = style.Fill;
			// With neither stroke nor fill, both take the palette color and the fill is made
			// translucent; with only a stroke, the fill alone comes from the palette.
			if (stroke == null && fill == null)
			{
				stroke = fill = _chart.GetColor(index);
				fill = this.AddTransparency(fill);
			}
			else if (fill == null)
			{
				fill = _chart.GetColor(index);
				fill = this.AddTransparency(fill);
			}

			// Only points that have both a value and a category are drawn.
			int valuesLength = values0.Length;
			if (values1 != null)
				valuesLength = Math.Min(valuesLength, values1.Length);

			var origin = _origin;

			var stack = Chart.Stacking;
			bool stacked = stack != Stacking.None;
			bool stacked100pc = stack == Stacking.Stacked100pc;

			// Series with their own chart type, and non-column chart types, are never stacked.
			if (IsCustomChartType(series) | useAx)
				stacked = stacked100pc = false;

			bool addCustomSymbol = series.HasCustomSymbol;

			bool isRotated = this.Chart.IsRotated();
			_Rect clipRect = GetClipRect(axisX, axisY);
			// Bars are clipped to the axes' area; the clip is removed after the loop.
			engine.SetClipRect(clipRect);

			if (!isRotated)
			{
				// The origin is clamped to the axis, e.g. origin 0 on a 10..50 Y axis makes bars
				// start at 10.
				if (origin < axisY.GetMin()) origin = axisY.GetMin();
				else if (origin > axisY.GetMax()) origin = axisY.GetMax();

				double originY = axisY.Convert(origin);

				double symMin = axisX.GetMin(), symMax = axisX.GetMax();
				for (int i = 0; i < valuesLength; i++)
				{
					// Without X values, the point index is the category position.
					double xValue = values1 != null ? values1[i] : i;
					double yValue = values0[i];

					_Style symSpecStyle = this.GetSymbolStyle(series, i, valuesLength);
					if (symSpecStyle != null)
					{
						fill = symSpecStyle.Fill;
						stroke = symSpecStyle.Stroke;
					}

					originY = axisY.Convert(this.GetSymbolOrigin(series, origin, i, valuesLength)); // for CustomMarkerRenderer

					if (isRanged)
					{
						// In ranged mode a valid second value replaces the base; an invalid one
						// keeps the origin.
						double y2Value = values2[i];
						if (DataUtils.IsValid(y2Value))
						{
							originY = axisY.Convert(y2Value);
						}
					}
					engine.SetFill(fill);
					engine.SetStroke(stroke);
					engine.SetStrokeThickness(style.StrokeThickness);
					engine.SetStrokePattern(style.StrokePattern);

					if (!DataUtils.IsValid(xValue, yValue)) continue;

					if (stacked)
					{
						// Stacked bars fill the whole cluster width with no slot offset, e.g. x 2,
						// gw 0.7 spans 1.65..2.35.
						double xStart = xValue - 0.5 * gw;
						double xEnd = xValue + 0.5 * gw;
						// Skips bars that lie completely on one side of the axis range.
						if (xStart < symMin && xEnd < symMin) continue;
						else if (xStart > symMax && xEnd > symMax) continue;

						xStart = axisX.Convert(xStart);
						xEnd = axisX.Convert(xEnd);
						if (!DataUtils.IsValid(xStart, xEnd)) continue;

						double absSum = 0;
						double yStart = 0;
						double yEnd = 0;
						double currSum;
						// Values become fractions of the absolute sum at this category, summed per
						// group when grouped. Example: 30 and -10 give 40, so 0.75 and -0.25. A
						// zero or NaN sum gives 0.
						if (stacked100pc)
						{
							if (len > 1)
							{
								int gl = 0;
								_dataInfo.GroupData.TryGetValue(seriesIndex, out gl);
								absSum = _dataInfo.getStackedAbsSum(gl, xValue);
								yValue = (double.IsNaN(absSum) || absSum == 0) ? 0 : yValue / absSum; ;
							}
							else
							{
								absSum = _dataInfo.getStackedAbsSum(xValue);
								yValue = (double.IsNaN(absSum) || absSum == 0) ? 0 : yValue / absSum; ;
							}
						}
						currSum = 0;
						RectArea area;
						_Rect rect = _Rect.Empty;
						// The current group sum is read before GetStackedItemRect advances it, so
						// the hit-test tag below gets the new running total.
						if (len > 1)
						{
							Dictionary<int, double> curDic = null;
							int gIndex = 0;
							_dataInfo.GroupData?.TryGetValue(seriesIndex, out gIndex);

							if (yValue > 0)
							{
								stackGroupPos.TryGetValue(xValue, out curDic);
								curDic?.TryGetValue(gIndex, out currSum);
							}
							else
							{
								stackGroupNeg.TryGetValue(xValue, out curDic);
								curDic?.TryGetValue(gIndex, out currSum);
							}
							rect = this.GetStackedItemRect(axisY, xValue, yValue, xStart, xEnd, seriesIndex, len, false);
						}
						else
						{
							// Positive values stack above the previous positive total at this
							// category and others below the negative total; these dictionaries
							// persist across series, e.g. A=5 then B=3 at x=1 puts B at 5..8.
							if (yValue > 0)
							{
								stackPos.TryGetValue(xValue, out currSum);
								yStart = axisY.Convert(currSum);
								yEnd = axisY.Convert(currSum + yValue);
								stackPos[xValue] = currSum + yValue;
							}
							else
							{
								stackNeg.TryGetValue(xValue, out currSum);
								yStart = axisY.Convert(currSum);
								yEnd = axisY.Convert(currSum + yValue);
								stackNeg[xValue] = currSum + yValue;
							}
							rect = new _Rect(Math.Min(xStart, xEnd), Math.Min(yStart, yEnd), Math.Abs(xEnd - xStart), Math.Abs(yEnd - yStart));
						}
						// A fixed size shrinks the bar about its center to at most start. Example:
						// width 40, start 10 gives a=0.75; left moves 15 of the 20 to the center,
						// and the width becomes 10.
						if (start > 0)
						{
							double a = 1 - start / rect.Width;
							if (a < 0) a = 0;
							double st = rect.Left + 0.5 * rect.Width;
							rect.Left += (st - rect.Left) * a;
							rect.Width = Math.Min(start, rect.Width);
						}
						area = new RectArea(rect);

						// The selected-point style takes priority; AltStyle applies only to
						// negative values.
						_Style style0 = symStyle != null && i == selIndex ? symStyle : null;
						if (_negStyle != null && style0 == null && yValue < 0)
						{
							style0 = _negStyle;
						}

						// Custom symbols are anchored at the bar's horizontal center and its
						// stacked end.
						if (addCustomSymbol)
							this.DrawCustomSymbol(engine, series, i, 0.5 * (xStart + xEnd), yEnd, rect, style0);
						else
							this.DrawSymbol(engine, rect, style0);
						// The tag carries the cumulative stacked value, not the raw value.
						area.Tag = new DataPoint(seriesIndex, i, xValue, currSum + yValue);
						HitTester.Add(area, seriesIndex);
					}
					else
					{
						// Slot for this series, e.g. x 2, gw 0.7, cntBar 2, w 0.35, ibar 1 gives
						// 2.0..2.35.
						double symStart = xValue - 0.5 * gw + ibar * w;
						double symEnd = xValue - 0.5 * gw + (ibar + 1) * w;
						if (symStart < symMin && symEnd < symMin) continue;
						else if (symStart > symMax && symEnd > symMax) continue;

						symStart = axisX.Convert(symStart);
						symEnd = axisX.Convert(symEnd);
						if (!DataUtils.IsValid(symStart) || !DataUtils.IsValid(symEnd)) continue;

						var yPos = axisY.Convert(yValue);

						// The rectangle spans from the value to the base, so it works both above
						// and below the base.
						_Rect rect = new _Rect(Math.Min(symStart, symEnd), Math.Min(yPos, originY), Math.Abs(symEnd - symStart), Math.Abs(originY - yPos));

						// Each slot gets start/cntBar in width, and its left edge is pulled toward
						// the category center; f 0 means the bar is already narrower than that.
						if (start > 0)
						{
							double w2 = start / (cntBar);
							var f = 1 - w2 / rect.Width;
							if (f < 0) f = 0;
							var o = axisX.Convert(xValue);
							rect.Left += (o - rect.Left) * f;
							rect.Width = Math.Min(w2, rect.Width);
						}
						RectArea area = new RectArea(rect);

						var style0 = symStyle != null && i == selIndex ? symStyle : null;
						if (_negStyle != null && style0 == null && yValue < 0)
						{
							style0 = _negStyle;
						}

						if (addCustomSymbol)
							this.DrawCustomSymbol(engine, series, i, 0.5 * (symStart + symEnd), yPos, rect, style0);
						else
							this.DrawSymbol(engine, rect, style0);

						// Ranged bars report the value at the rectangle's top edge, converted back
						// to data units.
						if (isRanged)
						{
							area.Tag = new DataPoint(seriesIndex, i, xValue, axisY.ConvertBack(rect.Top));
						}
						else
							area.Tag = new DataPoint(seriesIndex, i, xValue, yValue);
						HitTester.Add(area, seriesIndex);
					}
				}
			}
			else
			{
				// Rotated branch: values run along X and categories along Y, with the same steps
				// as above.
				if (origin < axisX.GetMin()) origin = axisX.GetMin();
				else if (origin > axisX.GetMax()) origin = axisX.GetMax();

				double originX = axisX.Convert(origin);

				double symMin = axisY.GetMin();
				double symMax = axisY.GetMax();
				for (int i = 0; i < valuesLength; i++)
				{
					double yValue = values1 != null ? values1[i] : i;
					double xValue = values0[i];

					originX = axisX.Convert(this.GetSymbolOrigin(series, origin, i, valuesLength)); // for CustomMarkerRenderer

					if (isRanged)
					{
						double x2Value = values2[i];
						if (DataUtils.IsValid(x2Value))
						{
							originX = axisX.Convert(x2Value);
						}
					}

					_Style symSpecStyle = GetSymbolStyle(series, i, valuesLength);
					if (symSpecStyle != null)
					{
						fill = symSpecStyle.Fill;
						stroke = symSpecStyle.Stroke;
					}

					engine.SetFill(fill);
					engine.SetStroke(stroke);
					engine.SetStrokeThickness(style.StrokeThickness);
					engine.SetStrokePattern(style.StrokePattern);

					// Invalid points are skipped after the style is already set on the engine.
					if (DataUtils.IsValid(yValue) && DataUtils.IsValid(xValue))
					{
						if (stacked)
						{
							double yStart = yValue - 0.5 * gw;
							double yEnd = yValue + 0.5 * gw;
							if (yStart < symMin && yEnd < symMin) continue;
							else if (yStart > symMax && yEnd > symMax) continue;

							yStart = axisY.Convert(yStart);
							yEnd = axisY.Convert(yEnd);

							double absSum = 0;
							double xStart = 0;
							double xEnd = 0;
							double currSum;
							if (stacked100pc)
							{
								if (len > 1)
								{
									int gl = -1;
									_dataInfo.GroupData.TryGetValue(seriesIndex, out gl);
									absSum = _dataInfo.getStackedAbsSum(gl, yValue);
									xValue = (double.IsNaN(absSum) || absSum == 0) ? 0 : xValue / absSum;
								}
								else
								{
									absSum = _dataInfo.getStackedAbsSum(yValue);
									xValue = (double.IsNaN(absSum) || absSum == 0) ? 0 : xValue / absSum;
								}
							}
							currSum = 0;
							RectArea area;
							_Rect rect = _Rect.Empty;
							if (len > 1)
							{
								Dictionary<int, double> curDic = null;
								int gIndex = 0;
								_dataInfo.GroupData?.TryGetValue(seriesIndex, out gIndex);

								if (xValue > 0)
								{
									stackGroupPos.TryGetValue(yValue, out curDic);
									curDic?.TryGetValue(gIndex, out currSum);
								}
								else
								{
									stackGroupNeg.TryGetValue(yValue, out curDic);
									curDic?.TryGetValue(gIndex, out currSum);
								}

								// Rotated grouped stacking places each group's slice within the
								// category height.
								rect = this.GetStackedItemRect(axisX, yValue, xValue, yStart, yEnd, seriesIndex, len, true);
							}
							else
							{
								if (xValue > 0)
								{
									stackPos.TryGetValue(yValue, out currSum);
									xStart = axisX.Convert(currSum);
									xEnd = axisX.Convert(currSum + xValue);
									stackPos[yValue] = currSum + xValue;
								}
								else
								{
									stackNeg.TryGetValue(yValue, out currSum);
									xStart = axisX.Convert(currSum);
									xEnd = axisX.Convert(currSum + xValue);
									stackNeg[yValue] = currSum + xValue;
								}
								rect = new _Rect(Math.Min(xStart, xEnd), Math.Min(yStart, yEnd), Math.Abs(xEnd - xStart), Math.Abs(yEnd - yStart));
							}
							// The fixed size caps the bar height here, centered as in the upright
							// case.
							if (start > 0)
							{
								double a = 1 - start / rect.Height;
								if (a < 0) a = 0;
								double st = rect.Top + 0.5 * rect.Height;
								rect.Top += (st - rect.Top) * a;
								rect.Height = Math.Min(start, rect.Height);
							}

							area = new RectArea(rect);
							_Style style0 = symStyle != null && i == selIndex ? symStyle : null;
							if (_negStyle != null && style0 == null && xValue < 0)
							{
								style0 = _negStyle;
							}

							if (addCustomSymbol)
								this.DrawCustomSymbol(engine, series, i, xEnd, 0.5 * (yStart + yEnd), rect, style0);
							else
								this.DrawSymbol(engine, rect, style0);
							area.Tag = new DataPoint(seriesIndex, i, currSum + xValue, yValue);
							HitTester.Add(area, seriesIndex);
						}
						else
						{
							double symStart = yValue - 0.5 * gw + ibar * w;
							double symEnd = yValue - 0.5 * gw + (ibar + 1) * w;

							if (symStart < symMin && symEnd < symMin) continue;
							else if (symStart > symMax && symEnd > symMax) continue;

							symStart = axisY.Convert(symStart);
							symEnd = axisY.Convert(symEnd);

							var xPos = axisX.Convert(xValue);

							_Rect rect = new _Rect(Math.Min(xPos, originX), Math.Min(symStart, symEnd), Math.Abs(originX - xPos), Math.Abs(symEnd - symStart));

							if (start > 0)
							{
								double h2 = start / (cntBar);
								double f = 1 - h2 / rect.Height;
								if (f < 0) f = 0;
								var o = axisY.Convert(yValue);
								rect.Top += (o - rect.Top) * f;
								rect.Height = Math.Min(h2, rect.Height);
							}

							RectArea area = new RectArea(rect);

							_Style style0 = symStyle != null && i == selIndex ? symStyle : null;
							if (_negStyle != null && style0 == null && xValue < 0)
							{
								style0 = _negStyle;
							}

							if (addCustomSymbol)
								this.DrawCustomSymbol(engine, series, i, xPos, 0.5 * (symStart + symEnd), rect, style0);
							else
								this.DrawSymbol(engine, rect, style0);

							if (isRanged)
							{
								// Ranged bars report the value at the rectangle's right edge.
								area.Tag = new DataPoint(seriesIndex, i, axisX.ConvertBack(rect.Right), yValue);
							}
							else
							{
								area.Tag = new DataPoint(seriesIndex, i, xValue, yValue);
							}
							HitTester.Add(area, seriesIndex);
						}
					}
				}
			}
			engine.SetClipRect(null);

			// Advances the slot so the next series on this axis takes the next cluster position.
			if (!useAx && axIndex >= 0)
				seriesPerAxis[1, axIndex]++;
		}
		private void Stackplotter()
		{

		}

		/// <summary>
		/// Stacks one grouped value onto its group's running sum at this category, stores the new
		/// sum, and gives each group an equal slice of the category span. The slice index is the
		/// group id's position among the distinct GroupData values, e.g. a 60-unit span with 3
		/// groups gives group position 1 the slice from 20 to 40.
		/// </summary>
		private _Rect GetStackedItemRect(IAxis axis, double datax, double datay, double stableValue0, double stableValue1, int si, int groupLen, bool isRotated = false)
		{
			_Rect rect = _Rect.Empty;
			double ystart = 0;
			double yend = 0;
			double curAxisVal = 0.0;
			var gd = _dataInfo.GroupData;
			int gIndex = 0;
			gd.TryGetValue(si, out gIndex);
			// Group order follows the first appearance of each id in GroupData's values.
			int groupItemIndex = gd.Values.Distinct().ToList().IndexOf(gIndex);
			Dictionary<int, double> curDic = null;
			if (datay > 0)
			{
				stackGroupPos.TryGetValue(datax, out curDic);
				curDic?.TryGetValue(gIndex, out curAxisVal);
				ystart = axis.Convert(curAxisVal);
				yend = axis.Convert(curAxisVal + datay);
				if (!stackGroupPos.Keys.Contains(datax))
					stackGroupPos.Add(datax, new Dictionary<int, double>());
				stackGroupPos[datax][gIndex] = curAxisVal + datay;
			}
			else
			{
				stackGroupNeg.TryGetValue(datax, out curDic);
				curDic?.TryGetValue(gIndex, out curAxisVal);
				ystart = axis.Convert(curAxisVal);
				yend = axis.Convert(curAxisVal + datay);
				if (!stackGroupNeg.Keys.Contains(datax))
					stackGroupNeg.Add(datax, new Dictionary<int, double>());
				stackGroupNeg[datax][gIndex] = curAxisVal + datay;
			}
			// When rotated, slices are counted down from the larger edge of the span, so position
			// 0 takes the top slice.
			if (isRotated)
			{
				rect = new _Rect(
					Math.Min(ystart, yend),
					Math.Max(stableValue0, stableValue1) - Math.Abs(stableValue1 - stableValue0) / groupLen * (groupItemIndex + 1),
					Math.Abs(yend - ystart),
					Math.Abs(stableValue1 - stableValue0) / groupLen);
			}
			else
			{
				rect = new _Rect(
					Math.Min(stableValue0, stableValue1) + Math.Abs(stableValue1 - stableValue0) / groupLen * groupItemIndex,
					Math.Min(ystart, yend),
					Math.Abs(stableValue1 - stableValue0) / groupLen,
					Math.Abs(yend - ystart));
			}
			return rect;
		}

		/// <summary>
		/// A non-null style overrides the fill and stroke already set for the point; null keeps the
		/// engine's current state.
		/// </summary>
		private void DrawSymbol(IRenderEngine engine, _Rect rect, _Style style)
		{
			if (style != null)
			{
				engine.SetFill(style.Fill);
				style.SetStroke(engine);
			}
			engine.DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);
		}

		/// <summary>
		/// The series' rendering callback decides whether the default rectangle is drawn, and the
		/// rendered callback is called either way.
		/// </summary>
		private void DrawCustomSymbol(IRenderEngine engine, ISeries series, int i, double x, double y, _Rect rect, _Style style)
		{
			if (style != null)
			{
				engine.SetFill(style.Fill);
				style.SetStroke(engine);
			}
			if (series.OnSymbolRendering(engine, i, x, y))
			{
				engine.DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);
			}
			series.OnSymbolRendered(engine, i, x, y);
		}
	}
}
