using C1.Chart;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for the <see cref="FlexChart.Export"/>.
	/// </summary>
	public class ExportMenuItem : ChartMenuItemBase
	{
		/// <summary>
		/// Creates an instance of the <see cref="ExportMenuItem"/> class.
		/// </summary>
		public ExportMenuItem() : base(null, "Export")
		{
			// The base constructor does not reach this private Init, so the export items are added
			// here.
			Init();
		}

		/// <summary>
		/// Creates an instance of the <see cref="ExportMenuItem"/> class for a <see cref="FlexChart"/>.
		/// </summary>
		/// <param name="chart">A <see cref="FlexChart"/> to use.</param>
		/// <param name="text">Specifies the menu title.</param>
		public ExportMenuItem(FlexChart chart = null, string text = "Export") : base(chart, text)
		{
			Init();
		}

		void Init()
		{
			// The header repeats the menu title in bold.
			DropDownItems.Add(new ToolStripLabel(Text) { Font = LabelFont });

			DropDownItems.Add("Copy", GetImage("Copy"), (e, a) =>
			{
				// The chart is resolved at click time, so an item created without a chart uses
				// whichever chart hosts it.
				Chart?.SaveImage();
			});
			DropDownItems.Add(new ToolStripSeparator());

			DropDownItems.Add("PNG..", GetImage("ExportPNG"), (e, a) =>
			{
				ChartHelpers.SaveChartImage(Chart, ImageFormat.Png);
			});

			DropDownItems.Add("JPG..", GetImage("ExportJPG"), (e, a) =>
			{
				ChartHelpers.SaveChartImage(Chart, ImageFormat.Jpg);
			});

			DropDownItems.Add("SVG..", GetImage("ExportSVG"), (e, a) =>
			{
				ChartHelpers.SaveChartImage(Chart, ImageFormat.Svg);
			});
			Image = GetImage("Export");
		}
	}
}
