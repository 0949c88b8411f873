/*
 * Builds a chart tools tab inside a C1Ribbon and helps ribbon items find their chart and refresh
 * periodically. InitRibbon hides the ribbon's menus and toolbars, adds one tab bound to the chart,
 * and fills it with chart type, settings, export and print groups. At run time, items call
 * GetChart to find their FlexChart. Items that need polling register through AddTimerUpdate, and
 * all of them share one static timer.
 */
using C1.Win.Chart.Ribbon;
using C1.Win.Ribbon;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Ribbon
{
	/// <summary>
	/// Provides methods for initializing C1Ribbon as a designer for <see cref="FlexChart"/>.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public static class RibbonTools
	{
		/// <summary>
		/// Shared by every ribbon item in the process; Timer_Tick walks this list, so it must hold
		/// only items that are still registered.
		/// </summary>
		private static List<IRefreshable> timerUpdates = new List<IRefreshable>();
		private static Timer timer = new Timer()
		{
			Interval = 1000,
		};

		/// <summary>
		/// Lookup order: a group's OverrideChart wins, then the chart stored on a ChartRibbonTab,
		/// then a FlexChart that hosts the ribbon itself. Returns null if none applies.
		/// </summary>
		internal static FlexChart GetChart(RibbonItem item)
		{
			FlexChart chart = null;
			if (item.Group is ChartRibbonGroup chartGroup) { chart = chartGroup.OverrideChart; }

			if (chart == null)
			{
				if (item.Tab is ChartRibbonTab chartTab)
					chart = chartTab.Chart;
			}

			if (chart == null)
			{
				chart = item.Ribbon?.Parent as FlexChart;
			}

			return chart;
		}

		/// <summary>
		/// A duplicate registration is ignored. The Tick handler is attached only while the timer
		/// is stopped, and it is removed again when the list empties, so it is never attached
		/// twice.
		/// </summary>
		internal static void AddTimerUpdate(IRefreshable timerUpdate)
		{
			if (!timerUpdates.Contains(timerUpdate))
			{
				timerUpdates.Add(timerUpdate);

				if (!timer.Enabled)
				{
					timer.Tick += Timer_Tick;
					timer.Start();
				}
			}
		}

		internal static void RemoveTimerUpdate(IRefreshable timerUpdate)
		{
			if (timerUpdates.Contains(timerUpdate))
				timerUpdates.Remove(timerUpdate);

			// Runs even when nothing was removed, so calling this with an empty list simply stops
			// the timer.
			if (timerUpdates.Count == 0)
			{
				timer.Stop();
				timer.Tick -= Timer_Tick;
			}
		}

		/// <summary>
		/// Calls Refresh on every registered item about once per second, as set by the 1000 ms
		/// interval.
		/// </summary>
		private static void Timer_Tick(object sender, EventArgs e)
		{
			foreach (var item in timerUpdates)
			{
				item.Refresh();
			}
		}

		/// <summary>
		/// Specify C1Ribbon, <see cref="FlexChart"/> and <see cref="IDesignerHost"/> values to initialize ChartRibbon.
		/// </summary>
		public static void InitRibbon(object o1, object o2, object o3)
		{
			var ribbon = o1 as C1.Win.Ribbon.C1Ribbon;
			var chart = o2 as FlexChart;
			var host = o3 as IDesignerHost;

			// If the arguments are not a C1Ribbon and a FlexChart, the call does nothing. The host
			// may be null.
			if (ribbon != null && chart != null)
			{
				// BeginUpdate and EndUpdate bracket all layout changes, so the ribbon redraws once
				// at the end.
				ribbon.BeginUpdate();
				ribbon.HideAppMenuWithTHR = true;
				ribbon.HideTabHeaderRow = true;
				ribbon.ApplicationMenu.Visible = false;
				ribbon.TopToolBar.Visible = false;
				ribbon.Qat.Visible = false;
				ribbon.ViewMode = ViewMode.Simplified;

				// Chart tab
				ChartRibbonTab chartTab = new ChartRibbonTab(chart, "Chart");
				chartTab.Text = "Chart";
				ribbon.Tabs.Add(chartTab);

				// chart types
				ChartTypeRibbonGroup groupChartType = new ChartTypeRibbonGroup();
				groupChartType.Items.Add(host.Create<ChartTypeRibbonMenu>());
				groupChartType.Items.Add(host.Create<StackingRibbonMenu>());
				chartTab.Groups.Add(groupChartType);

				// chart settings
				ChartSettingsRibbonGroup groupSettings = new ChartSettingsRibbonGroup();
				groupSettings.Items.Add(host.Create<PaletteRibbonMenu>());
				groupSettings.Items.Add(host.Create<DataLabelRibbonMenu>());
				groupSettings.Items.Add(host.Create<LegendRibbonMenu>());
				chartTab.Groups.Add(groupSettings);

				// Export
				ExportRibbonGroup groupExport = new ExportRibbonGroup();
				groupExport.CreateItems(host);
				chartTab.Groups.Add(groupExport);

				// print
				PrintRibbonGroup groupPrint = new PrintRibbonGroup();
				groupPrint.CreateItems(host);
				chartTab.Groups.Add(groupPrint);
				ribbon.EndUpdate();
			}
		}

		/// <summary>
		/// With a designer host, the item is created through CreateComponent so the designer tracks
		/// it. Without one, it is created with new T().
		/// </summary>
		internal static T Create<T>(this IDesignerHost host) where T : new()
		{
			return host == null ? new T() : (T)host.CreateComponent(typeof(T));
		}
	}
}
