/*
 * Drop-down menu that edits one axis of a FlexChart, either X or Y, chosen at construction. Once a
 * chart is known, OnChartChanged picks the matching axis and builds the drop-down, but only once.
 * Each time the menu opens, the checks and text are refreshed from the axis, because the axis may
 * have been changed elsewhere since. The Set methods write user choices straight back to that
 * axis.
 */
using C1.Chart;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	/// <summary>
	/// Implements <see cref="ToolStripMenu.DropDownMenu"/> that provides settings for the <see cref="FlexChart.AxisX"/> and <see cref="FlexChart.AxisY"/>.
	/// </summary>
	public partial class AxisMenuItem : ChartMenuItemBase
	{
		private Axis axis;
		private bool x;
		private List<ToolStripMenuItem> positions;
		private CueTextBox titleMenu;
		private ToolStripMenuItem labels;
		private ToolStripMenuItem axisLine;
		private ToolStripMenuItem majorGrid;
		private TicksMenuItem majTicksMenu;
		private ToolStripMenuItem minorGrid;
		private TicksMenuItem minTicksMenu;
		private ToolStripMenuItem reverse;
		private DoubleEditor minNum;
		private DoubleEditor maxNum;

		/// <summary>
		/// Creates an instance of the <see cref="AxisMenuItem"/> class for a <see cref="FlexChart"/>.
		/// </summary>
		/// <param name="axisType">Specifies the axis type.</param>
		public AxisMenuItem(AxisType axisType) : base (null, axisType == AxisType.X ? "X - Axis" : "Y - Axis")
		{
			// Stored so the axis can be resolved later, when the chart becomes available.
			this.x = axisType == AxisType.X;

			DropDownOpening += (s, e) =>
			{
				UpdateMenuItems();
			};
		}

		/// <summary>
		/// Returns a <see cref="Axis"/>.
		/// </summary>
		public Axis Axis => axis;

		internal override void OnChartChanged()
		{
			base.OnChartChanged();
			if (Chart != null)
			{
				axis = x ? Chart.AxisX : Chart.AxisY;
			}
			else
				axis = null;

			// Builds the child items only on first use. Later chart changes just re-point axis.
			if (DropDownItems.Count == 0)
				InitDropDown(x);
		}

		/// <summary>
		/// Does nothing while no axis is resolved.
		/// </summary>
		private void UpdateMenuItems()
		{
			if (axis != null)
			{
				foreach (ToolStripMenuItem item in positions)
				{
					item.Checked = (Position)item.Tag == axis.Position;
				}

				titleMenu.Text = axis.Title;
				labels.Checked = axis.Labels;
				axisLine.Checked = axis.AxisLine;
				majorGrid.Checked = axis.MajorGrid;
				majTicksMenu.UpdateChecks(axis);
				minorGrid.Checked = axis.MinorGrid;
				minTicksMenu.UpdateChecks(axis);
				reverse.Checked = axis.Reversed;

				// An unset limit is NaN. In that case the editor shows the computed range instead,
				// for example ActualMin 0 when Min is NaN. A limit that was set explicitly is left
				// as the editor already holds it.
				if (double.IsNaN(Axis.Min) && !double.IsNaN(Axis.ActualMin))
				{
					minNum.SetValue(Axis.ActualMin);
				}
				if (double.IsNaN(Axis.Max) && !double.IsNaN(Axis.ActualMax))
				{
					maxNum.SetValue(Axis.ActualMax);
				}
			}
		}

		/// <summary>
		/// Both position setters write the same Axis property. The menu built for the X or Y axis
		/// decides which one is used.
		/// </summary>
		void SetXPosition(Position pos)
		{
			Axis.Position = pos;
		}

		void SetYPosition(Position pos)
		{
			Axis.Position = pos;
		}

		private void TitleMenu_TextChanged(object sender, EventArgs e)
		{
			axis.Title = titleMenu.Text;
		}

		void SetLabels(bool val)
		{
			Axis.Labels = val;
		}

		void SetAxisLine(bool val)
		{
			Axis.AxisLine = val;
		}

		void SetMajorGridlines(bool val)
		{
			Axis.MajorGrid = val;
		}

		void SetMinorGridlines(bool val)
		{
			Axis.MinorGrid = val;
		}

		void SetReverse(bool val)
		{
			Axis.Reversed = val;
		}

		/// <summary>
		/// The value is written straight to Axis.Min, which overrides the automatic minimum shown
		/// through ActualMin.
		/// </summary>
		void SetMin(double val)
		{
			Axis.Min = val;
		}

		void SetMax(double val)
		{
			Axis.Max = val;
		}
	}
}
