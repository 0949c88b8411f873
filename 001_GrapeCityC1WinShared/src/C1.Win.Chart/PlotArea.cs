using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
	/// <summary>
	/// Represents a plot area of <see cref="FlexChart"/>.
	/// </summary>
	public class PlotArea : IPlotArea
	{
		int _column;
		int _row;
		/// <summary>
		/// Both sizes default to Auto until set.
		/// </summary>
		GridLength _width = GridLength.Auto;
		GridLength _height = GridLength.Auto;
		string _name;

		/// <summary>
		/// Gets or sets the column index of plot area.
		/// </summary>
		[C1Description("PlotArea.Column", "Gets or sets the column index of plot area.")]
		public int Column
		{
			get { return _column; }
			set
			{
				// Only the field changes; PlotArea raises no change notification, so a new value
				// is not signalled to the chart from here.
				if (_column != value)
				{
					_column = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the row index of plot area.
		/// </summary>
		[C1Description("PlotArea.Row", "Gets or sets the row index of plot area.")]
		public int Row
		{
			get { return _row; }
			set
			{
				if (_row != value)
				{
					_row = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the plot area.
		/// </summary>
		[C1Description("PlotArea.Name", "Gets or sets the name of the plot area.")]
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of plot area.
		/// </summary>
		[C1Description("PlotArea.Width", "Gets or sets the width of plot area.")]
		public GridLength Width
		{
			get { return _width; }
			set { _width = value; }
		}

		/// <summary>
		/// Gets or sets the height of plot area.
		/// </summary>
		[C1Description("PlotArea.Height", "Gets or sets the height of plot area.")]
		public GridLength Height
		{
			get { return _height; }
			set { _height = value; }
		}

		/// <summary>
		/// Explicit interface member, so it is reachable only through IPlotArea and is not visible
		/// on PlotArea itself.
		/// </summary>
		_Rect IPlotArea.Rect
		{
			get;
			set;
		}
	}
}
