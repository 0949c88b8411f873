using System;
using System.Collections.Generic;
using C1.Chart;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Data;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
	/// <summary>
	/// Represents FlexChart series that render number of values occurred within a given range.
	/// The RangedHistogram series is similar to Histogram series except that unlike Histogram
	/// series that bin values based on number of bins, RangedHistograms create bins based on bin width.
	/// </summary>
	public class RangedHistogram : Series, IRangedHistogramSeries, IDistributionSeries
	{
		HistogramModel _util;
		/// <summary>
		/// Initialize a new instance of <see cref="RangedHistogram"/> class.
		/// </summary>
		public RangedHistogram()
			: base()
		{
			_util = new HistogramModel();
			// Any model property change invalidates the series, so the property setters below need
			// no Invalidate of their own.
			_util.PropertyChanged += (s, e) =>
			{
				Invalidate();
			};
		}

		/// <summary>
		///  Gets the final value (points to chart control) of a given dimension specified as an array. 
		///  This function overrides the GetValues method in the Series class so that other behaviours of the Series
		///  can only resume after the new functions of the RangedHistogram are utilized to modify the given data accordingly.
		/// </summary>
		/// <param name="dim">
		///  The dimension for which to get the values. Dimension 0 is the x-value of the series, 
		///  dimension 1 is the y-value of the series, and dimension 2 is the y-range of the series.
		/// </param>
		/// <returns>
		/// An array of value for a given dimension.
		/// </returns>
		public override double[] GetValues(int dim)
		{
			// Dimension 1 is the input data and dimension 0 supplies the labels. The result is
			// recomputed on every call.
			var x = base.GetValues(1);
			var labelx = base.GetValues(0);
			__calculateResult(x, labelx);
			// The outputs cross over: dimension 0 returns the model's YValues and dimension 1
			// returns XValues. Any other dimension gets null.
			if (dim == 0)
			{
				return _util.YValues;
			}
			else if (dim == 1)
			{
				return _util.XValues;
			}
			return null;
		}
		void __calculateResult(double[] inputValues, double[] inputLabels)
		{
			// Without an X binding, the model calculates with null labels.
			if (!string.IsNullOrEmpty(ActualBindingX))
			{
				List<string> xLabels = null;
				if (this.ActualItemsSource != null &&
					!string.IsNullOrEmpty(this.ActualBindingX))
				{
					xLabels = new List<string>();
					var source = ActualItemsSource as IEnumerable;
					// A list source such as a DataTable exposes its rows only through GetList.
					if (source == null && ActualItemsSource is IListSource)
					{
						source = ((IListSource)ActualItemsSource).GetList();
					}
					if (source != null)
					{
						foreach (var obj in source)
						{
							object t = null;
							var row = obj as DataRowView;
							if (row != null)
							{
								// A missing column throws from the row indexer. It is treated as
								// null so the row still gets a label.
								try
								{
									t = row[this.ActualBindingX];
								}
								catch
								{
									t = null;
								}
							}
							else
							{
								// Looked up by name on each item's own type. When there is no such
								// property, the value stays null.
								PropertyInfo p = obj.GetType().GetProperty(this.ActualBindingX);
								if (p != null)
								{
									t = p.GetValue(obj, null);
								}
							}
							// These types are formatted as double, so the decimal 2.50 gives
							// "2.5", not "2.50". Long and other types keep their own ToString.
							if (t is int || t is float || t is decimal)
							{
								t = Convert.ToDouble(t);
							}
							// One label per item, in source order, so labels line up with item
							// positions. A null value becomes "".
							xLabels.Add(t == null ? "" : t.ToString());
						}
					}
				}
				_util.calculate(inputValues, inputLabels, this.GetChartType(), xLabels);
			}
			else
			{
				_util.calculate(inputValues, inputLabels, this.GetChartType(), null);
			}
		}
		/// <summary>
		/// Handle when DataSource is changed.
		/// </summary>
		protected override void OnDataSourceChanged()
		{
			// Drops the result computed from the previous source before the base class handles the
			// change.
			_util.ResetResult();
			base.OnDataSourceChanged();
		}
		/// <summary>
		/// Returns the chart type of the series.
		/// </summary>
		/// <returns></returns>
		protected override ChartType? GetChartType()
		{
			return C1.Chart.ChartType.RangedHistogram;
		}
		/// <summary>
		/// Gets the X labels.
		/// </summary>
		/// <returns></returns>
		public string[] GetXLabels()
		{
			// Recomputes with the same inputs as GetValues, so the labels match the values last
			// returned.
			__calculateResult(base.GetValues(1), base.GetValues(0));
			return _util.ToStrings();
		}

		/// <summary>
		/// Gets or sets the bin _mode of building a RangedHistogram.
		/// </summary>
		[C1Description("RangedHistogram.BinMode", "Gets or sets the _mode of histogram bin.")]
		public HistogramBinning BinMode
		{
			get
			{
				return _util.mode;
			}
			set
			{
				// Invalidation relies on the model raising PropertyChanged for this change,
				// through the handler added in the constructor.
				_util.mode = value;
			}
		}
		/// <summary>
		/// Gets or sets a positive decimal number for the range of a bin.
		/// </summary>
		[C1Description("RangedHistogram.BinWidth", "Gets or sets a positive decimal number for the range of a bin.")]
		public double BinWidth
		{
			get
			{
				return _util.BinWidth;
			}
			set
			{
				_util.BinWidth = value;
			}
		}
		/// <summary>
		/// Gets or sets a value to create a bin for all values above it. 
		/// Value axis label for this bin will count all items greater or equal to it.
		/// </summary>
		[C1Description("RangedHistogram.OverflowBin", "Gets or sets a value to create a bin for all values above it.")]
		public double OverflowBin
		{
			get
			{
				return _util.OverflowBin;
			}
			set
			{
				_util.OverflowBin = value;
			}
		}
		/// <summary>
		/// Gets or sets a value to create a bin for all values below or equal to it. 
		/// Value axis label for this bin will display all items less than it.
		/// </summary>
		[C1Description("RangedHistogram.UnderflowBin", "Gets or sets a value to create a bin for all values below or equal to it.")]
		public double UnderflowBin
		{
			get
			{
				return _util.UnderflowBin;
			}
			set
			{
				_util.UnderflowBin = value;
			}
		}
		/// <summary>
		/// Gets or sets the number of bins for the histogram, including the overflow and underflow bins.
		/// </summary>
		[C1Description("RangedHistogram.NumberOfBins", "Gets or sets the number of bins for the histogram, including the overflow and underflow bins.")]
		public int NumberOfBins
		{
			get
			{
				return _util.NumberOfBins;
			}
			set
			{
				_util.NumberOfBins = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the histogram shows the overflow bin.
		/// </summary>
		[C1Description("RangedHistogram.ShowOverflowBin", "Gets or sets whether the histogram shows the overflow bin.")]
		public bool ShowOverflowBin
		{
			get
			{
				return _util.ShowOverflowBin;
			}
			set
			{
				_util.ShowOverflowBin = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the histogram shows the underflow bin.
		/// </summary>
		[C1Description("RangedHistogram.ShowUnderflowBin", "Gets or sets whether the histogram shows the underflow bin.")]
		public bool ShowUnderflowBin
		{
			get
			{
				return _util.ShowUnderflowBin;
			}
			set
			{
				_util.ShowUnderflowBin = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the ranged histogram sort descending.
		/// </summary>
		[C1Description("RangedHistogram.SortDescending", "Gets or sets whether the ranged histogram sort descending.")]
		public bool SortDescending
		{
			get
			{
				return _util.SortDescending;
			}
			set
			{
				_util.SortDescending = value;
			}
		}
	}
}
