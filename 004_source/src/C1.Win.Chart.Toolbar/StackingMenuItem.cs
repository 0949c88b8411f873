using C1.Chart;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for a <see cref="FlexChart.Stacking"/>.
	/// </summary>
	public class StackingMenuItem : ChartMenuItemBase
	{
		Stacking _stacking;

		/// <summary>
		/// Initializes a new instance of the <see cref="StackingMenuItem"/> for the <see cref="FlexChart.Stacking"/>.
		/// </summary>
		/// <param name="chart">Specifies the <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the <see cref="ToolStripMenu"/> text.</param>
		public StackingMenuItem(FlexChart chart = null, string text = "Stacked") : base(chart, text)
		{
		}

		protected override void Init()
		{
			DropDownItems.Clear();
			// Without a chart the drop-down stays empty.
			if (Chart == null)
				return; 

			_stacking = Chart != null ? Chart.Stacking : Stacking.None;
			// A pick writes straight to Chart.Stacking.
			MenuItemFromEnum(_stacking, t =>
			{
				if (Chart != null)
					Chart.Stacking = t;
			});
		}

		protected override bool IsDirty()
		{
			// True when chart stacking differs from the value read at Init, or when no chart is
			// set.
			return base.IsDirty() || Chart?.Stacking != _stacking;
		}
	}
}
