/*
 * Translates between the framework's Style background-image and alignment settings and the Windows
 * Forms ImageLayout and ContentAlignment enums. ToImageLayout reads a style into an ImageLayout,
 * and ApplyBackImage writes an image and layout into a style and its state styles.
 * SetContentAlignment splits a ContentAlignment into horizontal and vertical Near, Center or Far.
 */
using System;
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;

internal static class StyleExtensions
{
	internal static ImageLayout ToImageLayout(this Style style)
	{
		if (style == null)
		{
			return ImageLayout.None;
		}
		switch (style.BackImageScaling)
		{
		case ImageScaling.Clip:
			// Clip draws the image unscaled; only centered clipping has a WinForms equivalent, and
			// any other alignment reports None.
			if (style.BackImageAlignment != ImageAlignment.CenterCenter)
			{
				return ImageLayout.None;
			}
			return ImageLayout.Center;
		case ImageScaling.Hide:
			return ImageLayout.None;
		case ImageScaling.Scale:
			return ImageLayout.Zoom;
		case ImageScaling.Stretch:
			return ImageLayout.Stretch;
		case ImageScaling.Tile:
		// All tiling variants collapse to Tile, so writing the layout back with ApplyBackImage
		// gives plain Tile.
		case ImageScaling.TileStretch:
		case ImageScaling.TileHorizontal:
		case ImageScaling.TileVertical:
			return ImageLayout.Tile;
		default:
			return ImageLayout.None;
		}
	}

	internal static void ApplyBackImage(this Style style, Image backImage, ImageLayout backImageLayout)
	{
		if (style == null)
		{
			return;
		}
		// These defaults clip the image at the top left for None and any unlisted layout. Center
		// keeps clipping and changes only the alignment, so ToImageLayout turns it back into
		// Center.
		ImageScaling scaling = ImageScaling.Clip;
		ImageAlignment align = ImageAlignment.LeftTop;
		switch (backImageLayout)
		{
		case ImageLayout.Stretch:
			scaling = ImageScaling.Stretch;
			break;
		case ImageLayout.Tile:
			scaling = ImageScaling.Tile;
			break;
		case ImageLayout.Center:
			align = ImageAlignment.CenterCenter;
			break;
		case ImageLayout.Zoom:
			scaling = ImageScaling.Scale;
			break;
		}
		Action<Style, Image, ImageScaling, ImageAlignment> action = delegate(Style s, Image img, ImageScaling iS, ImageAlignment iA)
		{
			if (s == null)
			{
				return;
			}
			s.BackImage = img;
			s.BackImageScaling = scaling;
			s.BackImageAlignment = align;
		};
		// The base style and its Hot, Pressed, HotPressed and Disabled styles get the same image
		// and settings; a null state style is skipped.
		action(style, backImage, scaling, align);
		action(style.Hot, backImage, scaling, align);
		action(style.Pressed, backImage, scaling, align);
		action(style.HotPressed, backImage, scaling, align);
		action(style.Disabled, backImage, scaling, align);
	}

	/// <summary>
	/// Top, Middle and Bottom map to vertical Near, Center and Far, and Left, Center and Right map
	/// to horizontal Near, Center and Far. Undefined values leave the style untouched.
	/// </summary>
	internal static void SetContentAlignment(this Style style, ContentAlignment txtAlign)
	{
		switch (txtAlign)
		{
		case ContentAlignment.TopLeft:
			style.HorizontalAlignment = Alignment.Near;
			style.VerticalAlignment = Alignment.Near;
			return;
		case ContentAlignment.TopCenter:
			style.HorizontalAlignment = Alignment.Center;
			style.VerticalAlignment = Alignment.Near;
			return;
		case ContentAlignment.TopRight:
			style.HorizontalAlignment = Alignment.Far;
			style.VerticalAlignment = Alignment.Near;
			return;
		case ContentAlignment.MiddleLeft:
			style.HorizontalAlignment = Alignment.Near;
			style.VerticalAlignment = Alignment.Center;
			return;
		case ContentAlignment.MiddleCenter:
			style.HorizontalAlignment = Alignment.Center;
			style.VerticalAlignment = Alignment.Center;
			return;
		case ContentAlignment.MiddleRight:
			style.HorizontalAlignment = Alignment.Far;
			style.VerticalAlignment = Alignment.Center;
			return;
		case ContentAlignment.BottomLeft:
			style.HorizontalAlignment = Alignment.Near;
			style.VerticalAlignment = Alignment.Far;
			return;
		case ContentAlignment.BottomCenter:
			style.HorizontalAlignment = Alignment.Center;
			style.VerticalAlignment = Alignment.Far;
			return;
		case ContentAlignment.BottomRight:
			style.HorizontalAlignment = Alignment.Far;
			style.VerticalAlignment = Alignment.Far;
			return;
		default:
			return;
		}
	}
}
