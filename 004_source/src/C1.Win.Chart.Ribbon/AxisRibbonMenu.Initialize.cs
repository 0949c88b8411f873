/*
 * Rebuilds the axis menu from scratch from the current state of the chosen axis: position choices,
 * toggles for labels, line, grids and reversal with their tick submenus, then minimum and maximum
 * editors.
 */
using C1.Chart;
using C1.Win.Ribbon;

namespace C1.Win.Chart.Ribbon
{
    public partial class AxisRibbonMenu
    {
        void Initialize()
        {
            // Clearing first lets the menu be rebuilt without duplicating items; with no axis the
            // menu stays empty.
            Items.Clear();
            var axis = GetAxis();
            if (axis == null)
                return;

            // An X axis offers Bottom, Top or None; any other axis type offers Left, Right or
            // None.
            MenuItemFromEnum<Position>(axis.Position, SetPosition, _type == AxisType.X
                ? new[] { Position.Bottom, Position.Top, Position.None }
                : new[] { Position.Left, Position.Right, Position.None });
            Items.Add(new RibbonSeparator());
            Items.Add(CreateToggleButton("Labels", axis.Labels, OnLabelsChanged));
            Items.Add(CreateToggleButton("Axis Line", axis.AxisLine, OnLineChanged));
            Items.Add(CreateToggleButton("Major Grid", axis.MajorGrid, OnMajorChanged));
            // The flag true gives the major-ticks submenu, placed after Major Grid; the one built
            // with false follows Minor Grid.
            Items.Add(new AxisTicksRibbonMenu(axis, true));
            Items.Add(CreateToggleButton("Minor Grid", axis.MinorGrid, OnMinorChanged));
            Items.Add(new AxisTicksRibbonMenu(axis, false));
            Items.Add(CreateToggleButton("Reversed", axis.Reversed, OnReversedChanged));
            Items.Add(new RibbonSeparator());
            Items.Add(_minValue = new DoubleEditor("Minimum", OnMinimumChanged));
            Items.Add(_maxValue = new DoubleEditor("Maximum", OnMaximumChanged));
        }
    }
}
