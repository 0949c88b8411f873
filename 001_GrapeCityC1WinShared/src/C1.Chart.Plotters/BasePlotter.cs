/*
 * Common base for plotters. It stores the chart and its data info, and offers helpers for axis
 * lookup, value-to-pixel conversion, styles and selection, clip rectangles, options and animation
 * transforms. AdjustLimits and PlotSeries do nothing here; derived plotters override them. The
 * stacking dictionaries keep running totals keyed by X across all series of one render until Clear
 * empties them.
 */
using C1.Chart;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;

namespace C1.Chart.Plotters
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BasePlotter : IPlotter
	{
		protected IChart _chart;
		protected DataInfo _dataInfo;
		/// <summary>
		/// Radius of the circular hit area added around each data point.
		/// </summary>
		protected double DEFAULT_SYM_SIZE = 10;

		/// <summary>
		/// Cumulative positive totals per X value. Each stacked series adds to them and uses the
		/// previous total as its base; stackNeg does the same for negative values.
		/// </summary>
		protected Dictionary<double, double> stackPos = new Dictionary<double, double>();
		protected Dictionary<double, double> stackNeg = new Dictionary<double, double>();

		public BasePlotter(IChart chart, DataInfo dataInfo)
		{
			this._chart = chart;
			this._dataInfo = dataInfo;
		}

		public IChart Chart
		{
			get
			{
				return this._chart;
			}
		}

		public HitTester HitTester { get; set; }

		public virtual _Rect AdjustLimits(_Rect plotRect)
		{
			return plotRect;
		}

		/// <summary>
		/// The data types are ignored; the call goes to the virtual one-argument overload.
		/// </summary>
		_Rect IPlotter.AdjustLimits(_Rect plotRect, DataType? dataTypeX, DataType? dataTypeY)
		{
			return AdjustLimits(plotRect);
		}

		public virtual void PlotSeries(IRenderEngine engine, ISeries series)
		{
		}

		public virtual void Clear()
		{
			stackPos.Clear();
			stackNeg.Clear();
		}

		PlotterFlags _flags;

		public PlotterFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public virtual void AdjustLayout() { }

		/// <summary>
		/// With the "CustomPalette" metric at 1, colors are kept as given. Otherwise an int ARGB
		/// color gets alpha 180 when the data has fewer than 1000 points. Other fill types are
		/// returned unchanged.
		/// </summary>
		protected object AddTransparency(object fill)
		{
			var metric = _chart as IMetricProvider;
			if (metric != null && metric.GetMetric("CustomPalette") == 1d)
				return fill;
			if (fill is int && _dataInfo.NPts < 1000)
			{
				var f = Color.FromArgb((int)fill);
				fill = Color.FromArgb(180, f).ToArgb();
			}
			return fill;
		}

		/// <summary>
		/// Radar positions depend on both values (angle and radius), so the converter gets both;
		/// the Cartesian one ignores y.
		/// </summary>
		protected virtual Func<double, double, double> GetConvertFuncX(IAxis ax, IAxis ay)
		{
			var rc = _chart as IRadarChart;
			if (rc != null)
			{
				return (x, y) => rc.Convert(new _Point(x, y)).X;
			}
			else
			{
				return (x, y) => ax.Convert(x);
			}
		}

		protected virtual Func<double, double, double> GetConvertFuncY(IAxis ax, IAxis ay)
		{
			var rc = _chart as IRadarChart;
			if (rc != null)
			{
				return (x, y) => rc.Convert(new _Point(x, y)).Y;
			}
			else
			{
				return (x, y) => ay.Convert(y);
			}
		}

		protected IAxis GetAxisX(ISeries series)
		{
			return series.AxisX == null ? _chart.AxisX : series.AxisX;
		}

		protected IAxis GetAxisY(ISeries series)
		{
			return series.AxisY == null ? _chart.AxisY : series.AxisY;
		}

		/// <summary>
		/// An animated chart can replace the values with in-between ones for the current frame.
		/// </summary>
		protected double[] TransformValues(double[] values, AxisType atype, ISeries ser)
		{
			if (Chart is AnimatedChart base_)
				return base_.TransformValues(values, atype, ser);
			return values;
		}

		protected bool IsAnimating
		{
			get
			{
				return (Chart is AnimatedChart base_) ? base_._animating : false;
			}
		}

		/// <summary>
		/// Animated charts return a flattened list, so an index taken from it can differ from the
		/// same series' index in Chart.Series.
		/// </summary>
		protected IList<ISeries> GetSeries()
		{
			AnimatedChart base_ = Chart as AnimatedChart;
			if (base_ == null) return this.Chart.Series;
			return base_.FlattenSeries();
		}

		/// <summary>
		/// Counts the series on each axis, skipping those whose chart type (their own, or the
		/// chart's when unset) is not in types. A series with no axis of its own is counted at
		/// column 0 for X and column 1 for Y.
		/// </summary>
		protected int[,] SeriesPerAxisCalc(ChartType[] types)
		{
			var axes = _chart.GetAxes();
			int[,] seriesPerAxis = new int[2, axes.Count];
			seriesPerAxis.Initialize();
			for (int i = 0; i < _chart.Series.Count; i++)
			{
				var ser = _chart.Series[i];
				int indx = -1, indy = -1;
				if (types != null)
				{
					if (!ser.ChartType.HasValue && !types.Contains(_chart.ChartType))
						continue;
					if (ser.ChartType.HasValue && !types.Contains(ser.ChartType.Value))
						continue;
				}
				if (ser.AxisX == null)
					seriesPerAxis[0, 0]++;
				else
				{
					indx = axes.IndexOf(ser.AxisX);
					seriesPerAxis[0, indx]++;
				}
				if (ser.AxisY == null)
					seriesPerAxis[0, 1]++;
				else
				{
					indy = axes.IndexOf(ser.AxisY);
					seriesPerAxis[0, indy]++;
				}
			}

			return seriesPerAxis;
		}

		/// <summary>
		/// A selected series gets the chart's "Selected" style combined with its own.
		/// </summary>
		protected _Style GetStyle(ISeries series)
		{
			var s = series.GetStyle(null);
			if (IsSelected(series))
			{
				var s1 = _chart.GetStyle("Selected");
				if (s1 != null) s = s1.Combine(s);
			}
			return s;
		}

		protected _Style GetSelectedSymStyle(ISeries series)
		{
			_Style style = null;
			if (this.Chart.SelectionMode == ChartSelectionMode.Point)
			{
				var std = _chart.GetStyle("Selected");
				if (std != null)
				{

					style = std.Combine(series.GetStyle("Symbol").Combine(series.GetStyle(null)));
				}
			}
			return style;
		}

		protected bool IsSelected(ISeries series)
		{
			return _chart.SelectionMode == ChartSelectionMode.Series && series == _chart.SelectedSeries;
		}

		/// <summary>
		/// True only when the series sets its own chart type and it differs from the chart's.
		/// </summary>
		protected bool IsCustomChartType(ISeries ser)
		{
			return ser.ChartType.HasValue ? !ser.ChartType.Equals(Chart.ChartType) : false;
		}

		/// <summary>
		/// Uses the plot area named by the X axis, then the one named by the Y axis, and falls back
		/// to the whole plot rect. A top of 50 with height 100 becomes a top of 49 with bottom 151.
		/// </summary>
		protected _Rect GetClipRect(IAxis ax, IAxis ay)
		{
			var plotAreas = _chart.GetPlotAreas();
			if (plotAreas.Count == 0)
				return _chart.GetPlotRect();
			var pa = plotAreas.FirstOrDefault(a => a.Name == ax.PlotAreaName);
			if (pa != null)
				return pa.Rect;
			pa = plotAreas.FirstOrDefault(a => a.Name == ay.PlotAreaName);
			if (pa != null)
			{
				var r = pa.Rect;
				// valueLine goes 1 px beyond the clip rect top probably because of rounding error, so let's make the clip rect a bit higher
				r.Top--;
				r.Height += 2;
				return r;
			}
			return _chart.GetPlotRect();
		}

		protected T GetOption<T>(string name)
		{
			// The cast fails if the option is absent or has another type; the overload below
			// returns a default instead.
			return (T)Chart.GetOption(name);
		}

		protected T GetOption<T>(string name, T defValue)
		{
			T ret = defValue;
			var val = Chart.GetOption(name);
			if (val is T)
				ret = (T)val;
			return ret;
		}
	}
}
