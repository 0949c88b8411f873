using C1.Chart;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that allows to setup <see cref="FlexChart.Legend.Position"/> and <see cref="FlexChart.Legend.Visible"/>.
	/// </summary>
	public class LegendMenuItem : ChartMenuItemBase
	{
		/// <summary>
		/// Left is only a starting value; Init overwrites it from the chart.
		/// </summary>
		Position _legendPosition = Position.Left;

		/// <summary>
		/// Creates an instance of the <see cref="LegendMenuItem"/> class.
		/// </summary>
		public LegendMenuItem() : base(null, "Legend")
		{
			// The icon is set here because Init never sets one.
			Image = GetImage("Legend");
		}

		/// <summary>
		/// Creates an instance of the <see cref="LegendMenuItem"/> class.
		/// </summary>
		/// <param name="chart">A <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the menu title.</param>
		public LegendMenuItem(FlexChart chart = null, string text = "Legend") : base(chart, text)
		{
			Image = GetImage("Legend");
		}

		protected override void Init()
		{
			DropDownItems.Clear();
			if (Chart == null)
				return;

			_legendPosition = Chart != null ? Chart.Legend.Position : Position.Left;

			DropDownItems.Add(new ToolStripLabel(Text) { Font = LabelFont });
			// Choices are limited to ChartHelpers.Positions rather than every Position value.
			MenuItemFromEnum(_legendPosition, t =>
			{
				_legendPosition = t;
				if (Chart != null)
				{
					Chart.Legend.Position = t;
				}
			}, ChartHelpers.Positions);			
		}

		protected override bool IsDirty()
		{
			// Also true when no chart is set, since the null-conditional yields null.
			return base.IsDirty() || Chart?.Legend.Position != _legendPosition;
		}
	}
}
