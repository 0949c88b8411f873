using C1.Chart;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for minor and major ticks for <see cref="AxisMenuItem"/>.
	/// </summary>
    public class TicksMenuItem : ChartMenuItemBase
    {
		bool major;
		List<ToolStripMenuItem> positions;

		/// <summary>
		/// Creates an instance of the <see cref="TicksMenuItem"/> class.
		/// </summary>
		/// <param name="axis">Specifies the axis.</param>
		/// <param name="major"><see cref="bool"/> Value that determines whenever <see cref="Axis.MajorTickMarks"/> or <see cref="Axis.MinorTickMarks"/> should be used.</param>
		public TicksMenuItem(Axis axis, bool major) : base((axis as IAxis).Chart as FlexChart, major ? "Major Ticks" : "Minor Ticks")
		{
			// The flag picks MajorTickMarks or MinorTickMarks for both the initial check and the
			// setter; the chart comes from the axis through IAxis.
			this.major = major;
			// The items are kept so UpdateChecks can re-check them later.
			positions = MenuItemFromEnum(major ? axis.MajorTickMarks : axis.MinorTickMarks, val =>
			{
				if (major)
					axis.MajorTickMarks = val;
				else
					axis.MinorTickMarks = val;
			});
		}

		internal void UpdateChecks(Axis axis)
		{
			foreach (ToolStripMenuItem item in positions)
			{
				// Each Tag holds its TickMark; only the list chosen at construction is compared.
				item.Checked = (TickMark)item.Tag == (major ? axis.MajorTickMarks : axis.MinorTickMarks);
			}
		}
    }
}
