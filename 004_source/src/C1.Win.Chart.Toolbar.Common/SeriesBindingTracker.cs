using System;
using System.Collections.Specialized;
using System.Linq;

namespace C1.Win.Chart.Toolbar.Common
{
	/// <summary>
	/// Follows the series of a <see cref="FlexChart"/> and the number fields of its data source that no series shows.
	/// </summary>
	internal class SeriesBindingTracker
	{
		FlexChart _chart;

		/// <summary>
		/// Occurs before the series and the free bindings are reported again.
		/// </summary>
		public event EventHandler ItemsCleared;

		/// <summary>
		/// Occurs for each series of the chart; the sender is the <see cref="Series"/>.
		/// </summary>
		public event EventHandler SeriesAdded;

		/// <summary>
		/// Occurs when number fields are free; the sender is the List&lt;string&gt; of their names.
		/// </summary>
		public event EventHandler FreeBindingsAdded;

		/// <summary>
		/// Gets or sets the chart; a change of its series reports them again.
		/// </summary>
		public FlexChart Chart
		{
			get { return _chart; }
			set
			{
				if (_chart == value)
					return;
				if (_chart != null)
					_chart.Series.CollectionChanged -= Series_CollectionChanged;
				_chart = value;
				if (_chart != null)
					_chart.Series.CollectionChanged += Series_CollectionChanged;
			}
		}

		/// <summary>
		/// Reports the series of the chart and the bindings still free.
		/// </summary>
		public void SynchronizeBindings()
		{
			ItemsCleared?.Invoke(this, EventArgs.Empty);
			if (_chart == null)
				return;
			foreach (var s in _chart.Series)
				SeriesAdded?.Invoke(s, EventArgs.Empty);

			var source = new ChartDataSource();
			source.SetDataSource(ChartDataSource.GetDataSource(_chart));
			var free = source.ValueColumns.Where(c => c.Name == ColumnDataKind.Number).Select(c => ((ColumnInfo)c).Name)
				.Where(n => n != _chart.BindingX && !_chart.Series.Any(s => s.Binding == n)).ToList();
			if (free.Count > 0)
				FreeBindingsAdded?.Invoke(free, EventArgs.Empty);
		}

		void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			SynchronizeBindings();
		}
	}
}
