using C1.Chart;
using C1.Win.Chart.Toolbar.Common;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for the <see cref="FlexChart.Series"/>.
	/// </summary>
	public class SeriesMenuItem : ChartMenuItemBase
	{
		private SeriesBindingTracker seriesCollectionManager = new SeriesBindingTracker();

		/// <summary>
		/// Creates an instance of the <see cref="SeriesMenuItem"/> class.
		/// </summary>
		public SeriesMenuItem() : base(null, "Series")
		{
			// Handlers are hooked once at construction; items appear only after a chart is set.
			Init();
		}

		/// <summary>
		/// Creates an instance of the <see cref="SeriesMenuItem"/> class for a <see cref="FlexChart"/>.
		/// </summary>
		/// <param name="chart">A <see cref="FlexChart"/> to use.</param>
		public SeriesMenuItem(FlexChart chart = null) : base(chart, "Series")
		{
			Init();
		}

		void Init()
		{
			Image = GetImage("Series");

			// The tracker drives the drop-down: clear, one item per series, then an Add submenu
			// for the free bindings it reports.
			seriesCollectionManager.ItemsCleared += (s, e) =>
			{
				DropDownItems.Clear();
			};

			seriesCollectionManager.SeriesAdded += (s, e) =>
			{
				// add new menu item
				var ser = s as Series;
				// Each series item is tagged with its Series and gets a Remove command acting on
				// the chart's series.
				var seriesMenuItem = DropDownItems.Add(ser.Name) as ToolStripMenuItem;
				seriesMenuItem.Tag = ser;
				seriesMenuItem.DropDownItems.Add(
					"Remove",
					GetImage("Delete"),
					(_, __) =>
					{
						Chart.Series.Remove(ser);
					});
			};
			
			seriesCollectionManager.FreeBindingsAdded += (s, e) =>
			{
				// present the add series menu
				var bindings = s as List<string>;

				// A separator is added only when series items sit above the Add entry.
				if (DropDownItems.Count > 0)
				{
					DropDownItems.Add(new ToolStripSeparator());
				}

				var addSeriesMenuItem = DropDownItems.Add("Add") as ToolStripMenuItem;
				addSeriesMenuItem.Image = GetImage("AddSeries");
				foreach (var bnd in bindings)
				{
					var subItem = addSeriesMenuItem.DropDownItems.Add(bnd) as ToolStripMenuItem;
					subItem.Click += (_, __) =>
					{
						var series = Chart.Series;
						// A new series uses the binding name as both Name and Binding.
						series.Add(new Series() { Name = bnd, Binding = bnd });
					};
				}
			};
		}

		internal override void OnChartChanged()
		{
			base.OnChartChanged();
			UpdateItems();
		}

		private void UpdateItems()
		{
			var chart = Chart;
			if (chart != null)
			{
				// The chart is assigned before SynchronizeBindings so the tracker reads the new
				// chart's series.
				seriesCollectionManager.Chart = chart;
				seriesCollectionManager.SynchronizeBindings();
			}
			else
			{
				DropDownItems.Clear();
			}
		}
	}
}
