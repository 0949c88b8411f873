using System.ComponentModel;

namespace C1.Chart
{
	/// <summary>
	/// Contains information for data selection.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DataPoint
	{
		/// <summary>
		/// Fields are set only in the constructor, so a DataPoint never changes after it is
		/// created.
		/// </summary>
		private int _seriesIndex;
		private int _pointIndex;
		private double _dataX;
		private double _dataY;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataPoint"/> class.
		/// </summary>
		/// <param name="seriesIndex">the current series index </param>
		/// <param name="pointIndex">the current point index </param>
		/// <param name="dataX">the current point value relative to X axis</param>
		/// <param name="dataY">the current point value relative to Y axis</param>
		public DataPoint(int seriesIndex, int pointIndex, double dataX = double.NaN, double dataY = double.NaN)
		{
			_seriesIndex = seriesIndex;
			_pointIndex = pointIndex;
			// X and Y stay NaN when only the indices are given. Test them with double.IsNaN,
			// because NaN never equals itself under ==.
			_dataX = dataX;
			_dataY = dataY;
		}

		/// <summary>
		/// Gets the index of the series containing the data point.
		/// </summary>
		public int SeriesIndex
		{
			get { return _seriesIndex; }
		}

		/// <summary>
		/// Gets the index of the data point.
		/// </summary>
		public int PointIndex
		{
			get { return _pointIndex; }
		}

		/// <summary>
		/// Gets the x value of data point.
		/// </summary>
		public double DataX
		{
			get { return _dataX; }
		}

		/// <summary>
		/// Gets the y value of data point.
		/// </summary>
		public double DataY
		{
			get { return _dataY; }
		}
	}
}
