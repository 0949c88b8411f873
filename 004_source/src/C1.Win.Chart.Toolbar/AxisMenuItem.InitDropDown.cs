/*
 * Fills an axis drop-down in sections split by separators: position, title, display toggles with
 * tick submenus, then minimum and maximum boxes. The flag x picks the X or Y position choices,
 * their setter and the icon.
 */
using C1.Chart;
using System.Windows.Forms;

namespace C1.Win.Chart.Toolbar
{
	public partial class AxisMenuItem
	{
		void InitDropDown(bool x)
		{
			// With no axis nothing is added and the icon is not set either, because this return
			// comes before the last step.
			if (axis == null)
				return;

			DropDownItems.Add(new ToolStripLabel("Position") { Font = LabelFont });
			// X offers Bottom, Top or None through SetXPosition; Y offers Left, Right or None
			// through SetYPosition.
			positions = x ? MenuItemFromEnum(axis.Position, SetXPosition, new[] { Position.Bottom, Position.Top, Position.None })
				: MenuItemFromEnum(axis.Position, SetYPosition, new[] { Position.Left, Position.Right, Position.None });

			DropDownItems.Add(new ToolStripSeparator());
			DropDownItems.Add(new ToolStripLabel("Title") { Font = LabelFont });
			titleMenu = new CueTextBox();
			titleMenu.TextChanged += TitleMenu_TextChanged;
			DropDownItems.Add(titleMenu);

			DropDownItems.Add(new ToolStripSeparator());
			// Each toggle starts from the axis's current value and is kept in a field next to the
			// setter it calls.
			DropDownItems.Add(labels = CreateMenuItem("Labels", axis.Labels, SetLabels));
			DropDownItems.Add(axisLine = CreateMenuItem("Axis Line", axis.AxisLine, SetAxisLine));
			DropDownItems.Add(majorGrid = CreateMenuItem("Major Grid", axis.MajorGrid, SetMajorGridlines));
			DropDownItems.Add(majTicksMenu = new TicksMenuItem(axis, true));
			DropDownItems.Add(minorGrid = CreateMenuItem("Minor Grid", axis.MinorGrid, SetMinorGridlines));
			DropDownItems.Add(minTicksMenu = new TicksMenuItem(axis, false));
			DropDownItems.Add(reverse = CreateMenuItem("Reversed", axis.Reversed, SetReverse));

			DropDownItems.Add(new ToolStripSeparator());
			DropDownItems.Add(new ToolStripLabel("Minimum") { Font = LabelFont });
			// These boxes apply a typed number only on Enter or when focus leaves, and an emptied
			// box sends NaN to SetMin or SetMax.
			DropDownItems.Add(minNum = new DoubleEditor(SetMin));
			DropDownItems.Add(new ToolStripLabel("Maximum") { Font = LabelFont });
			DropDownItems.Add(maxNum = new DoubleEditor(SetMax));
			Image = GetImage(x ? "AxisX" : "AxisY");
		}
	}
}
