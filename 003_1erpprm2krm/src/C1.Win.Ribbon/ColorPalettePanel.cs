/*
 * Builds and maintains a grid of clickable color swatches for a ribbon color picker, laid out from
 * a RibbonColorPalette either as large swatches, as small swatches, or as small swatches with five
 * generated lighter/darker shades under each base color. BuildSwatches clears the grid and
 * rebuilds every cell; each swatch sits alone in a centered StackPanel placed by AddButton.
 * Layout-affecting property setters only call SetDirty on the owning ColorPickerElement. Selection
 * flows from a swatch click into SelectedColor, which re-checks every matching swatch and then
 * notifies the owner. The nested ColorSwatch draws itself with the border colors that
 * BuildSwatches copies onto the panel.
 */
#define TRACE
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using C1.Framework;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon
{
    class ColorPalettePanel : C1.Framework.GridPanel
    {
        /// <summary>
        /// Centers content both ways; AddButton gives each cell's StackPanel this style so a swatch
        /// smaller than its cell sits in the middle.
        /// </summary>
        static Style DefaultCellStyle = new Style();
        /// <summary>
        /// Built once in the static constructor from DefaultCellStyle and frozen, then assigned to
        /// every ColorSwatch, so all swatches share one style instance.
        /// </summary>
        internal static Style SwatchStyle;
        private const int ColorButtonSize = 26;
        /// <summary>
        /// 26 / 2 = 13 units, the edge of a small swatch, drawn inside 17-unit cells.
        /// </summary>
        private const int CheckButtonElementSize = ColorButtonSize / 2;
        /// <summary>
        /// These four colors are filled by BuildSwatches, from the ribbon style or from fixed
        /// fallbacks, and read by ColorSwatch.RenderContent when painting borders.
        /// </summary>
        internal Color InnerHotBorderColor;
        internal Color HotBorderColor;
        internal Color PressedBorderColor;
        internal Color BorderColor;
        private readonly ColorPickerElement _owner;
        static ColorPalettePanel()
        {
            DefaultCellStyle.VerticalAlignment = Alignment.Center;
            DefaultCellStyle.HorizontalAlignment = Alignment.Center;

            SwatchStyle = new Style(DefaultCellStyle);
            SwatchStyle.Freeze(DynamicStyle.Empty);
        }

        internal ColorPalettePanel(ColorPickerElement owner) : base()
        {
            _owner = owner;
        }

        internal ColorPickerElement Host
        {
            get { return _owner; }
        }

        Color _color = Color.Empty;
        /// <summary>
        /// Setting a different color re-runs UpdateCheckState so exactly the swatches whose color
        /// equals it show as checked, then calls ResetColorPickerItem on the owner; assigning the
        /// current value does nothing.
        /// </summary>
        public Color SelectedColor
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    UpdateCheckState();
                    _owner.ResetColorPickerItem();
                }
            }
        }

        RibbonColorPalette _colorPalette;
        /// <summary>
        /// Like the other layout setters, a change only marks the owner dirty through SetDirty; the
        /// grid itself changes when BuildSwatches runs.
        /// </summary>
        public RibbonColorPalette Palette
        {
            get { return _colorPalette; }
            set
            {
                if (_colorPalette != value)
                {
                    _colorPalette = value;
                    _owner.SetDirty();
                }
            }
        }

        bool _largeSwatches = true;
        /// <summary>
        /// True selects 26-unit swatches in 30-unit cells wrapped at ColumnCount; false selects
        /// 13-unit swatches in 17-unit cells.
        /// </summary>
        public bool LargeSwatches
        {
            get { return _largeSwatches; }
            set
            {
                if (_largeSwatches != value)
                {
                    _largeSwatches = value;
                    _owner.SetDirty();
                }
            }
        }

        int _columnCount = 5;
        /// <summary>
        /// A value of zero or less is treated as 5 for large swatches and as the palette size (one
        /// row) for small swatches.
        /// </summary>
        public int ColumnCount
        {
            get { return _columnCount; }
            set
            {
                if (_columnCount != value)
                {
                    _columnCount = value;
                    _owner.SetDirty();
                }
            }
        }

        bool _showShades;
        /// <summary>
        /// Only honored when LargeSwatches is false; it then forces a single row of base colors
        /// with five shade rows below it.
        /// </summary>
        public bool ShowShades
        {
            get { return _showShades; }
            set
            {
                if (_showShades != value)
                {
                    _showShades = value;
                    _owner.SetDirty();
                }
            }
        }

        bool _showToolTips = true;
        /// <summary>
        /// No SetDirty here: the flag is read by ColorSwatch each time its tooltip text is
        /// requested, so a change applies without rebuilding.
        /// </summary>
        public bool ShowToolTips
        {
            get { return _showToolTips; }
            set { _showToolTips = value; }
        }

        /// <summary>
        /// Scans cells row by row and returns the first swatch whose color equals the argument, or
        /// -1 if none does. The result comes from the cell's grid position, so right-to-left
        /// mirroring is reflected in it. With 5 columns, a match at row 2, column 3 gives 2 * 5 + 3
        /// = 13; in shade mode only the column is returned, so a shade at row 4, column 3 also
        /// gives 3.
        /// </summary>
        public int IndexOfColor(Color color)
        {
            int rows = _rows.Count;
            int cols = _cols.Count;
            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < cols; i++)
                {
                    Element cell = this[j, i].Element;
                    // Cells never filled by AddButton have no element and are skipped, as are
                    // cells whose element has no children.
                    if (cell != null)
                    {
                        if (cell.HasChildren)
                        {
                            ColorSwatch child = (ColorSwatch)cell.Children[0];
                            if (child.SwatchColor.Equals(color))
                            {
                                return (_showShades && !_largeSwatches) ? i : j * cols + i;
                            }
                        }
                    }
                }
            }
            return -1;
        }

        protected override void OnRightToLeftChanged()
        {
            // redraw with new RightToLeft setting
            _owner.SetDirty();
        }

        /// <summary>
        /// Walks every filled cell and sets Checked to whether its swatch color equals _color, so
        /// it also clears the check on previously selected swatches.
        /// </summary>
        private void UpdateCheckState()
        {
            int rows = _rows.Count;
            int cols = _cols.Count;
            Color color = _color;
            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < cols; i++)
                {
                    Element cell = this[j, i].Element;
                    if (cell != null && cell.HasChildren)
                    {
                        ColorSwatch child = (ColorSwatch)cell.Children[0];
                        child.Checked = child.SwatchColor.Equals(color);
                    }
                }
            }
        }

        /// <summary>
        /// Rows and columns are created on demand, so placing a button at row 6 leaves any lower
        /// rows that received no button present but empty.
        /// </summary>
        private void AddButton(Element button, int row, int col)
        {
            // add rows/columns as need to reposition the 'button'
            while (row >= _rows.Count) _rows.Add();
            while (col >= _cols.Count) _cols.Add();

            // create the container
            StackPanel panel = new StackPanel(DefaultCellStyle, false);
            panel.Children.Add(button);

            // put the panel into the cell
            this[row, col].Element = panel;
        }

        /// <summary>
        /// Starts by clearing all rows and columns, so a null palette leaves an empty grid. The
        /// column for position index is index % colorPerRow, mirrored as (colorPerRow - 1) - column
        /// in right-to-left mode; with 5 per row, index 6 lands at row 1, column 1, or column 3
        /// when mirrored.
        /// </summary>
        internal void BuildSwatches(RibbonStyle style)
        {
            _rows.Clear();
            _cols.Clear();

            if (_colorPalette == null) return;

            // Without a ribbon style, fixed RGB fallbacks are used so swatches can still paint
            // their borders.
            if (style == null)
            {
                InnerHotBorderColor = System.Drawing.Color.FromArgb(255, 226, 148);
                HotBorderColor = System.Drawing.Color.FromArgb(242, 148, 54);
                PressedBorderColor = System.Drawing.Color.FromArgb(239, 72, 16);
                BorderColor = System.Drawing.Color.FromArgb(197, 197, 197);
            }
            else
            {
                StyleColorSet colors = style.ColorSet;
                InnerHotBorderColor = colors[StyleColor.ColorInnerHotBorder];
                HotBorderColor = colors[StyleColor.ColorHotBorder];
                PressedBorderColor = colors[StyleColor.ColorPressedBorder];
                BorderColor = colors[StyleColor.ColorBorder];
            }

            int colorCount = _colorPalette.Count;
            int colorPerRow = _columnCount;
            // Read once so every swatch placed by this build uses the same direction.
            bool rightToLeft = _owner.RightToLeft;

            if (_largeSwatches)
            {
                if (colorPerRow <= 0)
                {
                    colorPerRow = 5;
                }

                for (int index = 0; index < colorCount; index++)
                {
                    RibbonColorPaletteEntry entry = _colorPalette[index];
                    // A tooltip needs a color name: name plus description uses the
                    // ColorWithDescription format, name alone is used as is, and a description
                    // without a name gives an empty tooltip.
                    string toolTip = string.Empty;
                    if (!string.IsNullOrEmpty(entry.ColorName))
                    {
                        if (!string.IsNullOrEmpty(entry.Description))
                        {
                            toolTip = string.Format(Strings.ColorPickerStrings.ColorWithDescription, entry.ColorName, entry.Description);
                        }
                        else
                        {
                            toolTip = entry.ColorName;
                        }
                    }

                    // The swatch size goes through LogicalToDeviceUnits so it scales with display
                    // DPI; both edge flags are true, so each swatch gets a full border.
                    ColorSwatch element = new ColorSwatch(this, entry.Color, toolTip, _owner.RibbonItem.LogicalToDeviceUnits(ColorButtonSize), true, true);
                    AddButton(element, index / colorPerRow, rightToLeft ? (colorPerRow - 1) - (index % colorPerRow) : index % colorPerRow);
                }

                foreach(GridRow gridRow in _rows)
                {
                    // 30-unit rows and columns around 26-unit swatches leave a 4-unit gap that
                    // separates neighbors.
                    gridRow.Height = _owner.RibbonItem.LogicalToDeviceUnits(30);
                }

                foreach (GridColumn gridCol in _cols)
                {
                    gridCol.Width = _owner.RibbonItem.LogicalToDeviceUnits(30);
                }
            }
            else
            {
                // Shades are laid out as one column per palette entry, so the base colors must all
                // fit on row 0.
                if (_showShades || colorPerRow <= 0)
                {
                    colorPerRow = colorCount;
                }

                for (int index = 0; index < colorCount; index++)
                {
                    RibbonColorPaletteEntry entry = _colorPalette[index];
                    string toolTip = string.Empty;
                    if (!string.IsNullOrEmpty(entry.ColorName))
                    {
                        if (!string.IsNullOrEmpty(entry.Description))
                        {
                            toolTip = string.Format(Strings.ColorPickerStrings.ColorWithDescription, entry.ColorName, entry.Description);
                        }
                        else
                        {
                            toolTip = entry.ColorName;
                        }
                    }

                    ColorSwatch element = new ColorSwatch(this, entry.Color, toolTip, _owner.RibbonItem.LogicalToDeviceUnits(CheckButtonElementSize), true, true);
                    AddButton(element, index / colorPerRow, rightToLeft ? (colorPerRow - 1) - (index % colorPerRow) : index % colorPerRow);
                }

                foreach (GridRow gridRow in _rows)
                {
                    gridRow.Height = _owner.RibbonItem.LogicalToDeviceUnits(17);
                }

                foreach (GridColumn gridCol in _cols)
                {
                    gridCol.Width = _owner.RibbonItem.LogicalToDeviceUnits(17);
                }

                // Each entry's five shades go into rows 2 to 6 of its column, leaving row 1 empty
                // as a gap under the base colors.
                if (_showShades)
                {
                    for (int index = 0; index < colorCount; index++)
                    {
                        RibbonColorPaletteEntry entry = _colorPalette[index];
                        ColorShade baseColor = new ColorShade(entry.Color);

                        // Mirror the column in right-to-left mode.
                        int row = rightToLeft ? (colorCount - 1) - index : index;

                        // The Hue value picks a band: exactly 0, below 51, below 204, below 255,
                        // and anything else. Positive percentages lighten and negative ones
                        // darken, and each band lists its five steps from the top row to the
                        // bottom row.
                        switch (baseColor.Hue)
                        {
                            // Black
                            case 0:
                                CreateAndAddColorButton(1, row, entry, baseColor, 50);      // 50% lighter
                                CreateAndAddColorButton(2, row, entry, baseColor, 35);      // 35% lighter
                                CreateAndAddColorButton(3, row, entry, baseColor, 25);      // 25% lighter
                                CreateAndAddColorButton(4, row, entry, baseColor, 15);      // 15% lighter
                                CreateAndAddColorButton(5, row, entry, baseColor, 5);       // 5% lighter
                                break;
                            // Dark
                            case var lvl when lvl < 51:
                                CreateAndAddColorButton(1, row, entry, baseColor, 90);      // 90% lighter
                                CreateAndAddColorButton(2, row, entry, baseColor, 75);      // 75% lighter
                                CreateAndAddColorButton(3, row, entry, baseColor, 50);      // 50% lighter
                                CreateAndAddColorButton(4, row, entry, baseColor, 25);      // 25% lighter
                                CreateAndAddColorButton(5, row, entry, baseColor, 10);      // 10% lighter
                                break;
                            // Medium
                            case var lvl when lvl < 204:
                                CreateAndAddColorButton(1, row, entry, baseColor, 80);      // 80% lighter
                                CreateAndAddColorButton(2, row, entry, baseColor, 60);      // 60% lighter
                                CreateAndAddColorButton(3, row, entry, baseColor, 40);      // 40% lighter
                                CreateAndAddColorButton(4, row, entry, baseColor, -25);     // 25% darker
                                CreateAndAddColorButton(5, row, entry, baseColor, -50);     // 50% darker
                                break;
                            // Bright
                            case var lvl when lvl < 255:
                                CreateAndAddColorButton(1, row, entry, baseColor, -10);     // 10% darker
                                CreateAndAddColorButton(2, row, entry, baseColor, -25);     // 25% darker
                                CreateAndAddColorButton(3, row, entry, baseColor, -50);     // 50% darker
                                CreateAndAddColorButton(4, row, entry, baseColor, -75);     // 75% darker
                                CreateAndAddColorButton(5, row, entry, baseColor, -90);     // 90% darker
                                break;
                            // White
                            default:
                                CreateAndAddColorButton(1, row, entry, baseColor, -5);      // 5% darker
                                CreateAndAddColorButton(2, row, entry, baseColor, -15);     // 15% darker
                                CreateAndAddColorButton(3, row, entry, baseColor, -25);     // 25% darker
                                CreateAndAddColorButton(4, row, entry, baseColor, -35);     // 35% darker
                                CreateAndAddColorButton(5, row, entry, baseColor, -50);     // 50% darker
                                break;
                        }
                    }

                    ((GridRow)_rows[1]).Height = _owner.RibbonItem.LogicalToDeviceUnits(ColorButtonSize / 8);  // add spacer row
                    ((GridRow)_rows[_rows.Add()]).Height = _owner.RibbonItem.LogicalToDeviceUnits(ColorButtonSize / 13);    // add last row
                }
            }

            // Newly built swatches start unchecked, so the check is reapplied to match the current
            // SelectedColor.
            UpdateCheckState();
        }

        /// <summary>
        /// idx (1 to 5) is the shade step, placed at grid row idx + 1; row is the grid column. Only
        /// step 1 is flagged as top and step 5 as bottom, so the five swatches are outlined
        /// together as one column.
        /// </summary>
        private void CreateAndAddColorButton(int idx, int row, RibbonColorPaletteEntry entry, ColorShade baseColor, int percent)
        {
            string toolTip = string.Empty;
            if (!string.IsNullOrEmpty(entry.ColorName))
            {
                if (!string.IsNullOrEmpty(entry.Description))
                {
                    // Math.Abs turns -25 into 25 for display; the sign only selects the Lighter or
                    // Darker format.
                    if (percent > 0)
                    {
                        toolTip = string.Format(Strings.ColorPickerStrings.LighterColorWithDescription, entry.ColorName, entry.Description, Math.Abs(percent));
                    }
                    else
                    {
                        toolTip = string.Format(Strings.ColorPickerStrings.DarkerColorWithDescription, entry.ColorName, entry.Description, Math.Abs(percent));
                    }
                }
                else
                {
                    if (percent > 0)
                    {
                        toolTip = string.Format(Strings.ColorPickerStrings.LighterColor, entry.ColorName, Math.Abs(percent));
                    }
                    else
                    {
                        toolTip = string.Format(Strings.ColorPickerStrings.DarkerColor, entry.ColorName, Math.Abs(percent));
                    }
                }
            }

            ColorSwatch element = new ColorSwatch(this, baseColor.ChangeLightness(percent).ToColor(), toolTip, _owner.RibbonItem.LogicalToDeviceUnits(CheckButtonElementSize), idx == 1, idx == 5);
            AddButton(element, idx + 1, row);
        }

        /// <summary>
        /// A checkable button that paints one solid color, exposes a tooltip and accessibility
        /// data, and pushes its color into the panel's selection when clicked.
        /// </summary>
        private class ColorSwatch : CheckButtonElement, IToolTipElement, IAccessibleElement
        {
            private AccessibleObject _accessibleObject;
            private ColorPalettePanel _panel;
            private Color _color;
            private bool _isTop;
            private bool _isBottom;
            internal ColorSwatch(ColorPalettePanel panel, Color color, string toolTip, int cellSize, bool isTop, bool isBottom) : base()
            {
                _panel = panel;
                _color = color;
                this._toolTipText = toolTip;
                _isTop = isTop;
                _isBottom = isBottom;
                Style = SwatchStyle;
                Size = new Size(cellSize, cellSize);
            }

            /// <summary>
            /// Returns empty while the panel's ShowToolTips is false, otherwise the text fixed at
            /// construction.
            /// </summary>
            string IToolTipElement.ToolTipText
            {
                get
                {
                    if (!_panel.ShowToolTips)
                    {
                        return string.Empty;
                    }

                    return this._toolTipText;
                }
            }

            internal Color SwatchColor
            {
                get { return _color; }
            }

            #region IAccessibleElement implementation
            Element IAccessibleElement.Element
            {
                get { return this; }
            }

            AccessibleObject IAccessibleElement.AccessibilityObject
            {
                get
                {
                    // Created lazily on first request and cached for the swatch's lifetime.
                    if (_accessibleObject == null)
                    {
                        _accessibleObject = new ButtonAccessibleObject(this);
                    }
                    return _accessibleObject;
                }
            }

            AccessibleRole IAccessibleElement.AccessibleRole
            {
                get { return AccessibleRole.ListItem; }
            }

            string IAccessibleElement.Name
            {
                // Uses Color.ToString as the accessible name, not the palette color name.
                get { return SwatchColor.ToString(); }
            }

            string IAccessibleElement.Value
            {
                get { return string.Empty; }
                set { }
            }

            AccessibleStates IAccessibleElement.AccessibleStates
            {
                // Reports Selected only while the swatch is checked, which UpdateCheckState keeps
                // in line with the panel's SelectedColor.
                get
                {
                    AccessibleStates states = AccessibleStates.None;
                    
                    if (Checked)
                    {
                        states |= AccessibleStates.Selected;
                    }

                    return states;
                }
            }

            ArrayList IAccessibleElement.ChildItems
            {
                get { return null; }
            }

            string IAccessibleElement.Description
            {
                get { return "Click"; }
            }

            void IAccessibleElement.PerformDefaultAction()
            {
                // Clicks are only performed for enabled, visible swatches, so accessibility tools
                // cannot select a hidden or disabled color.
                if (IsEnabled && IsVisible)
                {
                    PerformClick();
                }
            }

            void IAccessibleElement.Select()
            {
            }
            #endregion

            public override void RenderContent(Graphics g, Rectangle bounds)
            {
                bounds = Bounds; // (the rectangle passed is the area being repainted, not the swatch's)
                Brush brush = new SolidBrush(_color);
                g.FillRectangle(brush, bounds);
                brush.Dispose();

                // The pen width scales with DPI and the rectangle is shrunk by it and shifted by
                // half of it so strokes stay inside the swatch. At a pen width of 2, the offset is
                // 1, width and height drop by 2, and X and Y move by 1.
                int penWidth = ScaleToDeviceDPI(1);
                int offset = (int)(penWidth / 2f);
                bounds.Width -= penWidth;
                bounds.Height -= penWidth;
                bounds.X += offset;
                bounds.Y += offset;

                Pen pen;
                // A hot or pressed swatch gets two stacked borders, the second inset by one scaled
                // pixel, instead of the normal edge-dependent outline.
                if (IsPressed || IsHot)
                {
                    // Inner border
                    pen = new Pen(IsPressed ? _panel.PressedBorderColor : _panel.HotBorderColor, penWidth);
                    g.DrawRectangle(pen, bounds);

                    // Outer border
                    pen.Color = _panel.InnerHotBorderColor;
                    bounds.Inflate(ScaleToDeviceDPI(-1), ScaleToDeviceDPI(-1));
                    g.DrawRectangle(pen, bounds);
                }
                else
                {
                    // Normal borders depend on the swatch's place in a column: both flags draw a
                    // full rectangle, top draws sides and top edge, bottom draws sides and bottom
                    // edge, and middle swatches draw only the two sides.
                    pen = new Pen(_panel.BorderColor, penWidth);

                    if (_isTop && _isBottom)
                    {
                        g.DrawRectangle(pen, bounds);
                    }
                    else if (_isTop)
                    {
                        // The side lines run offset past the rectangle so they join the lines of
                        // the swatches above and below without a gap.
                        g.DrawLines(pen, new Point[]{
                        new Point(bounds.Left, bounds.Bottom + offset),
                        new Point(bounds.Left, bounds.Top - offset),
                        new Point(bounds.Right, bounds.Top - offset),
                        new Point(bounds.Right, bounds.Bottom + offset)
                        });
                    }
                    else if (_isBottom)
                    {
                        g.DrawLines(pen, new Point[]{
                        new Point(bounds.Right, bounds.Top - offset),
                        new Point(bounds.Right, bounds.Bottom + offset),
                        new Point(bounds.Left, bounds.Bottom + offset),
                        new Point(bounds.Left, bounds.Top - offset)
                        });
                    }
                    else
                    {
                        g.DrawLine(pen, new Point(bounds.Left, bounds.Bottom + offset), new Point(bounds.Left, bounds.Top - offset));
                        g.DrawLine(pen, new Point(bounds.Right, bounds.Top - offset), new Point(bounds.Right, bounds.Bottom + offset));
                    }
                }
                pen.Dispose();
            }

            protected override void OnClick()
            {
                // The SelectedColor setter updates checks and resets the owner only if the color
                // changed, but RefreshColorPickerItem on the next line runs on every click,
                // including a click on the already selected color.
                _panel.SelectedColor = _color;
                _panel.Host.RefreshColorPickerItem();
            }
        }
    }
}
