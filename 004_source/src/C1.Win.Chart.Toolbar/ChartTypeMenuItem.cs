using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using C1.Chart;
using System.Drawing;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for a <see cref="FlexChart.ChartType"/> and <see cref="FlexChart.Stacking"/>.
	/// </summary>
	public class ChartTypeMenuItem : ChartMenuItemBase
	{
		/// <summary>
		/// Only these chart types are offered, in this order.
		/// </summary>
		static ChartType[] types = new ChartType[]
		{
			ChartType.Bar,
			ChartType.Column,
			ChartType.Area,
			ChartType.Line,
			ChartType.LineSymbols,
			ChartType.Scatter,
			ChartType.Bubble,
			ChartType.Candlestick,
			ChartType.HighLowOpenClose
		};

		ChartType _type;
		Stacking _stacking;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartTypeMenuItem"/> for the <see cref="FlexChart.ChartType"/>.
		/// </summary>
		public ChartTypeMenuItem() : base(null, "Chart Type")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartTypeMenuItem"/> for the <see cref="FlexChart.ChartType"/>.
		/// </summary>
		public ChartTypeMenuItem(FlexChart chart = null, string text = "Chart Type") : base(chart, text)
		{
		}

		protected override void Init()
		{
			// Clearing first keeps a repeated Init from duplicating items; without a chart the
			// drop-down stays empty.
			DropDownItems.Clear();
			if (Chart == null)
				return;

			_type = Chart != null ? Chart.ChartType : ChartType.Column;
			DropDownItems.Add(new ToolStripLabel("Chart Type") { Font = LabelFont });
			// Picking a type writes it to the chart and swaps the menu icon to the image named
			// after that type, for example "Bar".
			MenuItemFromEnum(_type, t =>
			{
				_type = t;
				if (Chart != null)
					Chart.ChartType = t;

				Image = GetImage(t.ToString());
			}, types);
			Image = GetImage(_type.ToString());

			DropDownItems.Add(new ToolStripSeparator());
			_stacking = Chart != null ? Chart.Stacking : Stacking.None;
			DropDownItems.Add(new ToolStripLabel("Stacking") { Font = LabelFont });
			MenuItemFromEnum(_stacking, t =>
			{
				_stacking = t;
				if (Chart != null)
					Chart.Stacking = t;
			});
		}

		/// <summary>
		/// True when the chart's type or stacking differs from the values cached at Init; with no
		/// chart both comparisons are against null, so it is true.
		/// </summary>
		protected override bool IsDirty()
		{
			return base.IsDirty() || Chart?.ChartType != _type || Chart?.Stacking != _stacking;
		}
	}
}
