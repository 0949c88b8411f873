using C1.Chart;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for the <see cref="FlexChart.DataLabel"/>.
	/// </summary>
	public class DataLabelMenuItem : ChartMenuItemBase
	{
		LabelPosition _dataLabelPosition;

		/// <summary>
		/// Creates an instance of the <see cref="DataLabelMenuItem"/> class.
		/// </summary>
		public DataLabelMenuItem() : base(null, "Data Label")
		{
		}

		/// <summary>
		/// Creates an instance of the <see cref="DataLabelMenuItem"/> class for a <see cref="FlexChart"/>.
		/// </summary>
		/// <param name="chart">A <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the menu title.</param>
		public DataLabelMenuItem(FlexChart chart = null, string text = "Data Label") : base(chart, text)
		{
		}

		protected override void Init()
		{
			DropDownItems.Clear();
			if (Chart == null)
				return;

			// The label reuses the menu's own text.
			DropDownItems.Add(new ToolStripLabel(Text) { Font = LabelFont });
			_dataLabelPosition = Chart != null ? Chart.DataLabel.Position : LabelPosition.None;
			MenuItemFromEnum(_dataLabelPosition, t =>
			{
				_dataLabelPosition = t;
				if (Chart != null)
				{
					Chart.DataLabel.Position = t;
					// Turning labels on with no content set fills in the "{value}" template;
					// existing content is kept, and choosing None leaves content as it is.
					if(t != LabelPosition.None && string.IsNullOrEmpty(Chart.DataLabel.Content))
						Chart.DataLabel.Content = "{value}";
				}
			}, null);
			// The icon is fixed and does not follow the chosen position.
			Image = GetImage("DataLabel");
		}

		protected override bool IsDirty()
		{
			// Also true when no chart is set, since the null-conditional yields null.
			return base.IsDirty() || Chart?.DataLabel.Position != _dataLabelPosition;
		}
	}
}
