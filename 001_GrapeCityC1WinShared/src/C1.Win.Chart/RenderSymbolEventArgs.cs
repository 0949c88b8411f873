using System;
using C1.Chart;

namespace C1.Win.Chart
{
	/// <summary>
	/// Provides data for the <see cref="C1.Win.Chart.C1Chart.RenderSymbol"/> event.
	/// </summary>
	public class RenderSymbolEventArgs : RenderEventArgs
	{
		private C1.Chart.ISeries _series;

		internal RenderSymbolEventArgs(C1.Chart.IRenderEngine engine, Series series, int index, System.Drawing.PointF pt)
			: base(engine)
		{
			_series = series;
			Index = index;
			Point = pt;
		}
		/// <summary>
		/// Gets the symbol point in control pixel coordinates.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("RenderSymbolEventArgs.Point", "Gets the symbol point in control pixel coordinates.")]
		public System.Drawing.PointF Point { get; set; }
		/// <summary>
		/// Gets the data point index.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("RenderSymbolEventArgs.Index", "Gets the data point index.")]
		public int Index { get; private set; }
		/// <summary>
		/// Gets the data item.
		/// </summary>
		[C1.Win.Chart.Localization.C1Description("RenderSymbolEventArgs.Item", "Gets the data item.")]
		public object Item
		{
			get
			{
				// The item is looked up from the series on every read rather than stored, so it
				// reflects the series contents at that moment.
				return _series.GetItem(Index);
			}
		}
		/// <summary>
		/// Gets the data series.
		/// </summary>
		[ C1.Win.Chart.Localization.C1Description("RenderSymbolEventArgs.Series", "Gets the data series.")]
		public C1.Win.Chart.Series Series
		{
			get
			{
				// The field is only ever assigned a Series, so this returns null only when the
				// constructor received null.
				return _series as Series;
			}
		}
	}
}
