/*
 * Split button for a ribbon color picker. After the base images are built, it recolors the second
 * icon of the small composite icon with the picker's default color. When that icon still carries
 * the built-in path and has an empty view box, it also receives a 24 by 24 view box.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;

using C1.Framework;
using C1.Win.Ribbon;

internal class ColorPickerSplitButton : XRibbonSplitButton
{
	// ** ctor
	internal ColorPickerSplitButton(IRibbonItem item) : base(item)
	{
	}

	// ** overrides
	protected override void UpdateImages(RibbonStyle style, StyleImagePalette palette = StyleImagePalette.RibbonItem)
	{
		base.UpdateImages(style, palette);
		IconSet icons = this.IconSet;
		RibbonColorPicker picker = RibbonItem as RibbonColorPicker;
		// Nothing changes unless the item is a RibbonColorPicker and a small-size icon exists.
		if (picker != null && icons != null && icons.Contains(RibbonConst.Ribbon_SmallImageSize))
		{
			C1CompositeIcon composite = ((KeyedCollection<Size, C1Icon>)icons)[RibbonConst.Ribbon_SmallImageSize] as C1CompositeIcon;
			if (composite != null && composite.Icons.Count > 1)
			{
				C1VectorIcon colorBar = composite.Icons[1] as C1VectorIcon;
				if (colorBar != null)
				{
					colorBar.Color = picker.DefaultColor;
					if (IsDefaultColorBar(colorBar))
						colorBar.ViewBox = new Rectangle(0, 0, 24, 24);
				}
			}
		}
	}

	// ** implementation
	private bool IsDefaultColorBar(C1VectorIcon icon)
	{
		C1PathIcon pathIcon = icon as C1PathIcon;
		if (pathIcon != null)
		{
			// Only a path icon without its own view box is compared with the stored path data; any
			// other icon counts as custom and keeps its view box.
			if (pathIcon.ViewBox.IsEmpty)
				return pathIcon.Data == "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z";
		}
		return false;
	}
}
