/*
 * Color palette element for a ribbon color picker. It hosts a palette panel preloaded with the
 * highlight palette and rebuilds the swatches from the current ribbon style before base styling
 * runs. For accessibility it exposes the grid as a list whose children are the swatch elements.
 * RefreshColorPickerItem notifies the picker item by raising its Click, and ResetColorPickerItem
 * restores the item's default color.
 */
using System.Collections;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

internal class ColorPickerElement : XRibbonElement
{
	// ** fields
	private readonly ColorPalettePanel _colorGrid;

	// ** ctor
	internal ColorPickerElement(IRibbonItem item) : base(item)
	{
		_colorGrid = new ColorPalettePanel(this);
		ColorGrid.Palette = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Highlight);
		Children.Add(ColorGrid);
	}

	// ** accessibility
	protected override AccessibleRole AccRole
	{
		get
		{
			return AccessibleRole.List;
		}
	}
	protected override string AccValue
	{
		get
		{
			// The cast assumes the item is a RibbonColorPickerItem. The setter ignores every
			// value, so the accessible value can only be read.
			return ((RibbonColorPickerItem)RibbonItem).Color.ToString();
		}
		set
		{
		}
	}
	protected override ArrayList AccChildren
	{
		get
		{
			ArrayList children = new ArrayList();
			for (int row = 0; row < ColorGrid.Rows.Count; row++)
			{
				for (int col = 0; col < ColorGrid.Columns.Count; col++)
				{
					Element cell = ColorGrid[row, col].Element;
					// Cells with no element or no children are skipped, and only the first child
					// of each cell is exposed.
					if (cell != null && cell.HasChildren)
						children.Add(cell.Children[0]);
				}
			}
			return children;
		}
	}

	// ** properties
	internal ColorPalettePanel ColorGrid
	{
		get
		{
			return _colorGrid;
		}
	}

	// ** overrides
	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		ColorGrid.BuildSwatches(styleSet.CurrentRibbonStyle);
		base.ApplyStyleSet(styleSet);
	}

	// ** implementation
	internal void RefreshColorPickerItem()
	{
		PrepareAction();
		RibbonColorPickerItem pickerItem = RibbonItem as RibbonColorPickerItem;
		if (pickerItem != null)
			pickerItem.RaiseClick();
	}
	internal void ResetColorPickerItem()
	{
		RibbonColorPickerItem pickerItem = RibbonItem as RibbonColorPickerItem;
		if (pickerItem != null)
			pickerItem.SetDefaultColor();
	}
}
