using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
	/// <summary>
	/// Represents a radar series on a <see cref="FlexRadar"/> chart.
	/// </summary>
	public class RadarSeries : Series
	{
		#region properties
		private RadarChartType? _chartType;

		/// <summary>
		/// Gets or sets the chart type.
		/// </summary>
		[C1Description("RadarSeries.ChartType", "Gets or sets the chart type.")]
		public virtual RadarChartType? ChartType
		{
			get { return _chartType; }
			set
			{
				// The series is invalidated only on a real change, including a switch between null
				// and a value.
				if (_chartType != value)
				{
					_chartType = value;
					this.Invalidate();
				}
			}
		}
		#endregion
		#region overrides
		/// <summary>
		/// Gets the series chart type.
		/// </summary>
		/// <returns></returns>
		protected override C1.Chart.ChartType? GetChartType()
		{
			RadarChartType? rt = ChartType;
			// A null ChartType, or a value outside the four cases below, makes this return null.
			if (rt != null)
			{
				switch (rt)
				{
					case RadarChartType.Area:
						return C1.Chart.ChartType.Area;
					case RadarChartType.Line:
						return C1.Chart.ChartType.Line;
					case RadarChartType.LineSymbols:
						return C1.Chart.ChartType.LineSymbols;
					case RadarChartType.Scatter:
						return C1.Chart.ChartType.Scatter;
				}
			}
			return null;
		}
		#endregion
	}
}
