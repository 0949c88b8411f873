/*
 * Computes the data ranges a chart needs for its axes from a list of series. Analyse first resets
 * every cached value and scans the shared x values. It then scans each visible series and widens
 * the ranges with each series' own data rectangle. Last, it adjusts the y range for stacked or
 * 100% stacked layouts and for logarithmic axes. Results are read back afterwards through the
 * getter methods, and the per-x absolute totals kept for 100% stacking are looked up with
 * getStackedAbsSum. Grouped stacking of bar and column charts needs InitGroupData to run before
 * Analyse; without it every series goes into one stack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using C1.Chart.Plotters;
namespace C1.Chart
{
	/// <summary>
	/// Preview-only: used internally by the chart engine to calculate visible data range.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataInfo
	{
		/// <summary>
		/// Data-space bounds. NaN means nothing has set them yet, which is why every comparison
		/// below tests IsNaN first.
		/// </summary>
		private double minY, maxY, minX, maxX;
		/// <summary>
		/// Smallest strictly positive x and y seen, used as the axis minimum when the axis is
		/// logarithmic.
		/// </summary>
		private double minXp, minYp;
		private DataType? dataTypeX, dataTypeY;
		private List<double> _xvals;
		/// <summary>
		/// Smallest gap between consecutive x values; 0 until a first gap has been measured.
		/// </summary>
		private double dx;
		/// <summary>
		/// Total count of dim-0 values over all series in the list, hidden ones included.
		/// </summary>
		private int npts;
		/// <summary>
		/// Per-x sums of absolute y values kept from the last single-stack 100% analysis and read
		/// by getStackedAbsSum.
		/// </summary>
		private Dictionary<double, double> stackAbs = new Dictionary<double, double>();
		/// <summary>
		/// Same as stackAbs but split by stacking group index, for grouped bar and column charts.
		/// </summary>
		private Dictionary<int, Dictionary<double, double>> stackGroupAbs = new Dictionary<int, Dictionary<double, double>>();
		/// <summary>
		/// This is an internal method.
		/// Preview-only: used internally by chart engine to fill model object with data.
		/// </summary>
		public void Analyse(IList<ISeries> seriesList, bool isRotated, Stacking stacking,
			List<double> xvals, bool logx, bool logy)
		{
			// Histogram charts get their values through HistogramPlotter instead of reading raw
			// series values; the first series' chart decides this for the whole list.
			Func<ISeries, int, double[]> ftnGetValues = GetValues;
			if (seriesList.Count > 0 && seriesList[0].Chart.ChartType == ChartType.Histogram)
			{
				ftnGetValues = GetValuesHistogram;
			}

			// Resetting to NaN lets the first valid value seed each bound, so values from a
			// previous call don't carry over.
			minY = maxY = minX = maxX = minXp = minYp = double.NaN;
			dx = 0;
			Dictionary<double, double> yssPositiveStacked = new Dictionary<double, double>();//For calculation the max Y for stacked case
			Dictionary<double, double> yssNegativeStacked = new Dictionary<double, double>();//For calculation the min Y for stacked case
			Dictionary<double, double> yssAbsStacked = new Dictionary<double, double>();//For calculation stacked 100%
			Dictionary<int, Dictionary<double, double>> yssPositiveGroupStacked = new Dictionary<int, Dictionary<double, double>>();//Store the sum of positive value for each group.
			Dictionary<int, Dictionary<double, double>> yssNegativeGroupStacked = new Dictionary<int, Dictionary<double, double>>();//Store the sum of negative value for each group.
			Dictionary<int, Dictionary<double, double>> yssGroupStackedAbs = new Dictionary<int, Dictionary<double, double>>();//Store the abs sum of value for each group.
			dataTypeX = null;
			dataTypeY = null;
			_xvals = xvals;
			npts = 0;
			int ns = seriesList.Count;
			// This count runs before the visibility check, so hidden series add to NPts too.
			for (int i = 0; i < ns; i++)
			{
				double[] values = ftnGetValues(seriesList[i], 0);
				if (values != null)
				{
					npts += values.Length;
				}
			}
			// Shared x values seed the x range, minXp and dx before any series is examined; for
			// example 1, 4, 6 gives minX 1, maxX 6 and dx 2.
			if (xvals != null)
			{
				var count = xvals.Count;
				for (int i = 0; i < count; i++)
				{
					double x = xvals[i];
					if (double.IsNaN(minX) || minX > x)
					{
						minX = x;
					}
					if (double.IsNaN(maxX) || maxX < x)
					{
						maxX = x;
					}
					if (x > 0)
					{
						if (double.IsNaN(minXp) || minXp > x)
						{
							minXp = x;
						}
					}
					if (i > 0)
					{
						double d = Math.Abs(x - xvals[i - 1]);
						if (!double.IsNaN(d))
						{
							if (d < dx || dx == 0)
							{
								dx = d;
							}
						}
					}
				}
			}
			// Index-based fallback x range, used only if minX or maxX are still NaN after all
			// series.
			double xMinForAllSeries = double.NaN, xMaxForAllSeries = double.NaN;
			for (int i = 0; i < ns; i++)
			{
				var series = seriesList[i];
				var isOtherChartType = series.ChartType.HasValue && series.ChartType != series.Chart.ChartType;
				// check visibility
				var visibility = series.Visibility;
				// Series that are hidden or shown only in the legend contribute nothing to ranges
				// or stacks.
				if (visibility == SeriesVisibility.Hidden || visibility == SeriesVisibility.Legend)
				{
					continue;
				}
				// we only analyze valid points
				// so if we have some series that defines x values - need to use those for all series
				double[] xvalues = null;
				// A series' own x values are read only when it has no x axis of its own; both
				// orientations do the same here.
				if (isRotated)
				{
					if (series.AxisX == null)
					{
						xvalues = ftnGetValues(series, 1);
					}
				}
				else
				{
					if (series.AxisX == null)
					{
						xvalues = ftnGetValues(series, 1);
					}
				}

				// calc min/max for type parse
				if (xvalues != null)
				{
					// The x data type comes from the first series that has any x values.
					if (!dataTypeX.HasValue && xvalues.Length > 0)
					{
						dataTypeX = series.GetDataType(1);
					}

					for (int j = 0; j < xvalues.Length; j++)
					{
						double x = xvalues[j];
						if (DataUtils.IsValid(x))
						{
							if (double.IsNaN(minX) || minX > x)
							{
								minX = x;
							}
							if (double.IsNaN(maxX) || maxX < x)
							{
								maxX = x;
							}
							if (x > 0)
							{
								if (double.IsNaN(minXp) || minXp > x)
								{
									minXp = x;
								}
							}
							// The gap is taken from the previous raw entry; if that entry was
							// invalid, the NaN difference is dropped below.
							if (j > 0)
							{
								double d = Math.Abs(x - xvalues[j - 1]);
								if (!double.IsNaN(d))
								{
									if (d < dx || dx == 0)
									{
										dx = d;
									}
								}
							}
						}
					}
				}

				// y values are used with x values, but are seperately checked for min/max
				double[] yvalues = null;
				bool hasDatesY = false;
				// When the value axis is the series' own (AxisX if rotated, AxisY otherwise),
				// hasDatesY is set and its y values are left out of the range, type and stacking.
				if (isRotated)
				{
					hasDatesY = (series.AxisX != null);
					yvalues = ftnGetValues(series, 0);
				}
				else
				{
					hasDatesY = (series.AxisY != null);
					yvalues = ftnGetValues(series, 0);
				}

				if (yvalues != null)
				{
					// we ignore null x values at the moment
					// so nulled x values are auto-assigned to be 0..n
					if (xvalues == null)
					{
						// Without own x values, box-whisker series span group indices 0..groups-1,
						// and other series with no shared xvals span 0..n-1, so 5 values give
						// 0..4.
						if (series is IBoxWhiskerData)
						{
							if (double.IsNaN(minX) || minX > 0)
							{
								minX = 0;
							}
							if (double.IsNaN(maxX) || maxX < ((IBoxWhiskerData)series).CalculateDistinctGroupCount() - 1)
							{
								maxX = ((IBoxWhiskerData)series).CalculateDistinctGroupCount() - 1;
							}
						}
						else if (xvals == null)
						{
							if (double.IsNaN(minX) || minX > 0)
							{
								minX = 0;
							}
							if (double.IsNaN(maxX) || maxX < yvalues.Length - 1)
							{
								maxX = yvalues.Length - 1;
							}
						}
					}

					// The y data type comes from the first series whose y values are scanned.
					if (!dataTypeY.HasValue && !hasDatesY)
					{
						dataTypeY = series.GetDataType(0);
					}

					// The first series with y values sets the fallback span from its own length
					// even if it has x values; later series widen it only when they fall back to
					// indices.
					if (double.IsNaN(xMinForAllSeries))
					{
						xMinForAllSeries = 0;
					}
					else if (xvalues == null && xvals == null)
					{
						xMinForAllSeries = Math.Min(xMinForAllSeries, 0);
					}
					if (double.IsNaN(xMaxForAllSeries))
					{
						xMaxForAllSeries = yvalues.Length - 1;
					}
					else if (xvalues == null && xvals == null)
					{
						xMaxForAllSeries = Math.Max(xMaxForAllSeries, yvalues.Length - 1);
					}

					if (!hasDatesY)
					{
						for (int j = 0; j < yvalues.Length; j++)
						{
							double v = yvalues[j];
							// The stack key is the point's own x value, else the shared x value at
							// that index, else the index itself, so values from different series
							// at the same x add together.
							double x = (xvalues != null && xvalues.Length > j) ? xvalues[j] :
									(xvals != null && xvals.Count > j) ? xvals[j] :
									j;
							if (DataUtils.IsValid(v))
							{
								if (double.IsNaN(minY) || minY > v)
								{
									minY = v;
								}
								if (double.IsNaN(maxY) || maxY < v)
								{
									maxY = v;
								}
								if (v > 0)
								{
									if (double.IsNaN(minYp) || minYp > v)
									{
										minYp = v;
									}
								}

								// calculate the data for stacked/stacked100 cases to get the appropriated Max/Min Y value.
								if (!isOtherChartType && stacking != Stacking.None)
								{
									// Series whose ChartType differs from the chart's are not
									// stacked. The single-stack path is used unless this is a bar
									// or column chart with more than one stacking group. Zero
									// values go into the negative sums, where they change nothing.
									if ((series.Chart.ChartType != ChartType.Bar && series.Chart.ChartType != ChartType.Column)
										|| groupData == null
										|| groupLength <= 1)
									{
										if (v > 0.0)
										{
											if (!yssPositiveStacked.ContainsKey(x))
											{
												yssPositiveStacked[x] = v;
											}
											else
											{
												yssPositiveStacked[x] += v;
											}
										}
										else
										{
											if (!yssNegativeStacked.ContainsKey(x))
											{
												yssNegativeStacked[x] = v;
											}
											else
											{
												yssNegativeStacked[x] += v;
											}
										}
										if (!yssAbsStacked.ContainsKey(x))
										{
											yssAbsStacked[x] = Math.Abs(v);
										}
										else
										{
											yssAbsStacked[x] += Math.Abs(v);
										}
									}
									else
									{
										int groupIndex = 0;
										// A series index missing from groupData gives group 0,
										// because TryGetValue sets its out value to default on a
										// miss.
										groupData.TryGetValue(i, out groupIndex);
										if (v > 0.0)
										{
											if (!yssPositiveGroupStacked.Keys.Contains(groupIndex))
											{
												yssPositiveGroupStacked[groupIndex] = new Dictionary<double, double>();
											}
											var stackDataLine = yssPositiveGroupStacked[groupIndex];
											if (!stackDataLine.ContainsKey(x))
											{
												stackDataLine[x] = v;
											}
											else
											{
												stackDataLine[x] += v;
											}
										}
										else
										{
											if (!yssNegativeGroupStacked.Keys.Contains(groupIndex))
											{
												yssNegativeGroupStacked[groupIndex] = new Dictionary<double, double>();
											}
											var stackDataLine = yssNegativeGroupStacked[groupIndex];
											if (!stackDataLine.ContainsKey(x))
											{
												stackDataLine[x] = v;
											}
											else
											{
												stackDataLine[x] += v;
											}
										}
										if (!yssGroupStackedAbs.Keys.Contains(groupIndex))
										{
											yssGroupStackedAbs[groupIndex] = new Dictionary<double, double>();
										}
										var stackDataLineAbs = yssGroupStackedAbs[groupIndex];
										if (!stackDataLineAbs.ContainsKey(x))
										{
											stackDataLineAbs[x] = Math.Abs(v);
										}
										else
										{
											stackDataLineAbs[x] += Math.Abs(v);
										}
									}
								}
							}
						}
					}
				}

				// The series may report a data rectangle that widens the bounds; it receives the
				// running rectangle accumulated over all series so far, not only its own points.
				_Rect? rc = series.GetDataRect(new _Rect(minX, minY, maxX - minX, maxY - minY));
				if (rc != null)
				{
					if (double.IsNaN(minX) || minX > rc.Value.Left)
					{
						minX = rc.Value.Left;
					}
					if (double.IsNaN(maxX) || maxX < rc.Value.Right)
					{
						maxX = rc.Value.Right;
					}
					if (double.IsNaN(minY) || minY > rc.Value.Top)
					{
						minY = rc.Value.Top;
					}
					if (double.IsNaN(maxY) || maxY < rc.Value.Bottom)
					{
						maxY = rc.Value.Bottom;
					}
				}
			}
			// Only when no series and no shared x value set an x bound do the index-based
			// fallbacks apply.
			if (double.IsNaN(minX))
			{
				minX = xMinForAllSeries;
			}
			if (double.IsNaN(maxX))
			{
				maxX = xMaxForAllSeries;
			}

			if (stacking == Stacking.Stacked)
			{
				// For plain stacking the largest positive total at any x becomes maxY and the most
				// negative total becomes minY; values 2 and 3 at one x give maxY 5.
				if (seriesList == null || seriesList.Count <= 0
					|| (seriesList[0].Chart.ChartType != ChartType.Bar && seriesList[0].Chart.ChartType != ChartType.Column)
					|| groupData == null
					|| groupLength <= 1)
				{
					foreach (var key in yssPositiveStacked.Keys)
					{
						if (yssPositiveStacked[key] > maxY)
						{
							maxY = yssPositiveStacked[key];
						}
					}
					foreach (var key in yssNegativeStacked.Keys)
					{
						if (yssNegativeStacked[key] < minY)
						{
							minY = yssNegativeStacked[key];
						}
					}
				}
				else
				{
					// Each group stacks separately, so maxY is the largest total within a single
					// group at one x.
					foreach (var stackDataLine in yssPositiveGroupStacked.Values)
					{
						foreach (var key in stackDataLine.Keys)
						{
							if (stackDataLine[key] > maxY)
							{
								maxY = stackDataLine[key];
							}
						}
					}
					foreach (var stackDataLine in yssNegativeGroupStacked.Values)
					{
						foreach (var key in stackDataLine.Keys)
						{
							if (stackDataLine[key] < minY)
							{
								minY = stackDataLine[key];
							}
						}
					}
				}
			}
			else if (stacking == Stacking.Stacked100pc)
			{
				// 100% stacking replaces the range with fractions of each x's absolute total,
				// starting from 0 so the range always includes zero.
				minY = 0;
				maxY = 0;
				if (GroupLength <= 1
					|| seriesList == null || seriesList.Count <= 0
					|| (seriesList[0].Chart.ChartType != ChartType.Bar && seriesList[0].Chart.ChartType != ChartType.Column)
					|| groupData == null
					|| groupLength <= 1)
				{
					foreach (var key in yssAbsStacked.Keys)
					{
						var absValue = yssAbsStacked[key];
						if (!double.IsInfinity(absValue) && absValue != 0)
						{
							double positiveSum = double.NaN, negtiveSum = double.NaN;
							// A key with no positive or no negative entry reads back as 0 from
							// TryGetValue and adds a fraction of 0. Example: values 3 and -1 at
							// one x give an absolute total of 4, so maxY is at least 0.75 and minY
							// at most -0.25.
							yssPositiveStacked.TryGetValue(key, out positiveSum);
							yssNegativeStacked.TryGetValue(key, out negtiveSum);
							if (!double.IsNaN(positiveSum))
							{
								maxY = positiveSum / absValue > maxY ? positiveSum / absValue : maxY;
								positiveSum = Math.Min(positiveSum / absValue, maxY);
							}
							if (!double.IsNaN(negtiveSum))
							{
								minY = negtiveSum / absValue < minY ? negtiveSum / absValue : minY;
								negtiveSum = Math.Max(negtiveSum / absValue, minY);
							}
						}
					}
					//Must also do this here or chart engine won't be able to paint data correctly.
					this.stackAbs = yssAbsStacked;
				}
				else
				{
					foreach (var valueForSeries in yssGroupStackedAbs)
					{
						var stackLineAbs = valueForSeries.Value;
						int groupIndex = valueForSeries.Key;
						foreach (var key in stackLineAbs.Keys)
						{
							var absValue = stackLineAbs[key];
							// A group with no positive or no negative entries gives null here; the
							// ?. call is then skipped, the sum stays NaN and that side is ignored.
							var yssPositive = yssPositiveGroupStacked.Count > 0 && yssPositiveGroupStacked.Keys.Contains(groupIndex) ? yssPositiveGroupStacked[groupIndex] : null;
							var yssNegtive = yssNegativeGroupStacked.Count > 0 && yssNegativeGroupStacked.Keys.Contains(groupIndex) ? yssNegativeGroupStacked[groupIndex] : null;
							if (!double.IsInfinity(absValue) && absValue != 0)
							{
								double positiveSum = double.NaN, negtiveSum = double.NaN;
								yssPositive?.TryGetValue(key, out positiveSum);
								yssNegtive?.TryGetValue(key, out negtiveSum);
								if (!double.IsNaN(positiveSum))
								{
									maxY = positiveSum / absValue > maxY ? positiveSum / absValue : maxY;
									positiveSum = Math.Min(positiveSum / absValue, maxY);
								}
								if (!double.IsNaN(negtiveSum))
								{
									minY = negtiveSum / absValue < minY ? negtiveSum / absValue : minY;
									negtiveSum = Math.Max(negtiveSum / absValue, minY);
								}
							}
						}
					}
					//Must also do this here or chart engine won't be able to paint data correctly.
					this.stackGroupAbs = yssGroupStackedAbs;
				}
			}
			// for logarithmic scaling the minimum is the smallest positive value, or 1 if there is none
			if (logx)
			{
				// Rotation swaps the axes, so logx bounds the y data and logy bounds the x data.
				if (isRotated)
				{
					minY = double.IsNaN(minYp) ? 1 : minYp;
				}
				else
				{
					minX = double.IsNaN(minXp) ? 1 : minXp;
				}
			}
			if (logy)
			{
				if (isRotated)
				{
					minX = double.IsNaN(minXp) ? 1 : minXp;
				}
				else
				{
					minY = double.IsNaN(minYp) ? 1 : minYp;
				}
			}
		}

		/// <summary>
		/// Counts stacks: each distinct non-negative group is one stack and all negative groups
		/// together make one more, so groups 0, 0, 1, -1, -2 give 3.
		/// </summary>
		private void GetGroupLength()
		{
			if (groupData == null)
			{
				return;
			}

			int invalid = groupData.Where(p => p.Value < 0).Select(p => p.Value).Count();
			int valid = groupData.Where(p => p.Value >= 0).Select(p => p.Value).Distinct().Count();
			groupLength = valid + (invalid > 0 ? 1 : 0);
		}

		private Dictionary<int, int> groupData;
		private int groupLength;
		/// <summary>
		/// Maps each series' position in the list to its StackingGroup; Analyse looks groups up by
		/// the same position, so this must run first with the series in the same order.
		/// </summary>
		internal void InitGroupData(IList<ISeries> series)
		{
			groupData = new Dictionary<int, int>();
			groupLength = 0;
			for (int i = 0; i < series.Count; i++)
			{
				var originalOrder = i;
				var group = series[i].StackingGroup;
				groupData.Add(originalOrder, group);
			}
			GetGroupLength();
		}

		internal Dictionary<int, int> GroupData
		{
			get
			{
				return groupData;
			}
		}

		internal int GroupLength
		{
			get
			{
				return groupLength;
			}
		}
		/// <summary>
		/// Gets the min y value of logic value.
		/// </summary>
		public double getMinY()
		{
			return minY;
		}
		/// <summary>
		/// Gets the max y value of logic value.
		/// </summary>
		public double getMaxY()
		{
			return maxY;
		}
		/// <summary>
		/// Gets the min x value of logic value.
		/// </summary>
		public double getMinX()
		{
			return minX;
		}
		/// <summary>
		/// Gets the max x value of logic value.
		/// </summary>
		public double getMaxX()
		{
			return maxX;
		}
		/// <summary>
		/// Gets the min x value of positive value.
		/// </summary>
		public double getMinXp()
		{
			return minXp;
		}
		/// <summary>
		/// Gets the min y value of positive value.
		/// </summary>
		public double getMinYp()
		{
			return minYp;
		}
		/// <summary>
		/// Gets the delta x value.
		/// </summary>
		public double getDeltaX()
		{
			// Stays 0 when fewer than two x values were seen.
			return dx;
		}
		public DataType? GetDataTypeX()
		{
			return dataTypeX;
		}
		public DataType? GetDataTypeY()
		{
			return dataTypeY;
		}
		/// <summary>
		/// Returns the absolute total at x from the last single-stack 100% analysis; a missing key
		/// or a stored NaN both give 0.
		/// </summary>
		public double getStackedAbsSum(double key)
		{
			double abs = double.NaN;
			stackAbs.TryGetValue(key, out abs);
			if (double.IsNaN(abs))
			{
				return 0;
			}
			return abs;
		}
		/// <summary>
		/// Grouped form of the lookup above: 0 when the group or the x key is absent.
		/// </summary>
		public double getStackedAbsSum(int groupIndex, double key)
		{
			Dictionary<double, double> stackDataLine = null;
			stackGroupAbs.TryGetValue(groupIndex, out stackDataLine);
			if (stackDataLine == null)
			{
				return 0;
			}
			double abs = double.NaN;
			stackDataLine.TryGetValue(key, out abs);
			if (double.IsNaN(abs))
			{
				return 0;
			}
			return abs;
		}
		public List<double> getXVals()
		{
			return _xvals;
		}
		/// <summary>
		/// Gets the number of pts in the data.
		/// </summary>
		public int NPts
		{
			get
			{
				return npts;
			}
		}

		/// <summary>
		/// dim 0 holds y values and dim 1 x values, as Analyse requests them.
		/// </summary>
		private double[] GetValues(ISeries series, int dim)
		{
			return series.GetValues(dim);
		}

		private double[] GetValuesHistogram(ISeries series, int dim)
		{
			return HistogramPlotter.GetValues(series, dim, null);
		}
	}
}
