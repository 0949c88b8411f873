using System.ComponentModel.Design;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for the <see cref="FlexChart.PrintDocument"/>.
	/// </summary>
	public class PrintMenuItem : ChartMenuItemBase
	{
		public PrintMenuItem() : base(null, "Print")
		{
			// This Init is a separate private method, not the base override, so the two print
			// commands are added once at construction.
			Init();
		}

		public PrintMenuItem(FlexChart chart = null) : base(chart, "Print")
		{
			Init();
		}

		void Init()
		{
			Image = GetImage("Print");
			DropDownItems.Add("Print", GetImage("Print"), (s, a) => Print());
			DropDownItems.Add("Print Preview..", GetImage("Preview"), (s, a) => Print(true));
		}

		/// <summary>
		/// Prints a document.
		/// </summary>
		/// <param name="preview"><see cref="bool"/> Value that determines whenever Preview mode should be used.</param>
		protected virtual void Print(bool preview = false)
		{
			// Without a chart both commands do nothing.
			if (Chart != null)
				ChartHelpers.PrintChart(Chart, preview);
		}
	}
}
