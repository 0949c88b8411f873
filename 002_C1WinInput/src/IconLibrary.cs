/*
 * Builds the built-in vector icons for check boxes, radio buttons, slider thumbs, more, plus/minus
 * and arrow glyphs from path templates. Each getter returns a new instance, so a caller can change
 * it without affecting others. Composite icons are stacked from path layers in the order they are
 * added. Most layers carry one of three shared keys so they can be told apart.
 */
using C1.Framework;

internal static class IconLibrary
{
	/// <summary>
	/// The same three key strings tag the back, front and border layers of both check box and radio
	/// icons.
	/// </summary>
	internal const string BackIconKey = "BackIcon";

	internal const string FrontIconKey = "FrontIcon";

	internal const string BorderIconKey = "BorderIcon";

	/// <summary>
	/// Its 12x12 view box starting at (1,1) differs from the 13x13 boxes of the check box layers it
	/// joins in CheckBoxIcon.
	/// </summary>
	public static C1Icon CheckMarkIcon
	{
		get
		{
			C1PathIcon checkMark = new C1PathIcon();
			checkMark.ViewBox = new System.Drawing.Rectangle(1, 1, 12, 12);
			checkMark.Data = C1IconTemplate.CheckMark;
			checkMark.Key = FrontIconKey;
			return checkMark;
		}
	}

	/// <summary>
	/// Layers are added as back, border, then check mark, and this is their order in Icons.
	/// </summary>
	public static C1Icon CheckBoxIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon border = new C1PathIcon();
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			border.Data = C1IconTemplate.CheckBoxRect;
			// Smoothing is turned off for the square border path here and in the other check box
			// icons.
			border.AllowSmoothing = false;
			border.Key = BorderIconKey;
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.CheckBoxBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			back.Key = BackIconKey;
			composite.Icons.Add(back);
			composite.Icons.Add(border);
			composite.Icons.Add(CheckMarkIcon);
			return composite;
		}
	}

	/// <summary>
	/// Same layers as CheckBoxIcon, but the front layer is the indeterminate path with smoothing
	/// off.
	/// </summary>
	public static C1Icon CheckBoxIndeterminateIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon border = new C1PathIcon();
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			border.Data = C1IconTemplate.CheckBoxRect;
			border.AllowSmoothing = false;
			border.Key = BorderIconKey;
			C1PathIcon front = new C1PathIcon();
			front.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			front.Data = C1IconTemplate.CheckBoxIndeterminate;
			front.AllowSmoothing = false;
			front.Key = FrontIconKey;
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.CheckBoxBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			back.Key = BackIconKey;
			composite.Icons.Add(back);
			composite.Icons.Add(border);
			composite.Icons.Add(front);
			return composite;
		}
	}

	/// <summary>
	/// Only back and border; no front layer is added.
	/// </summary>
	public static C1Icon CheckBoxEmptyIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon border = new C1PathIcon();
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			border.Data = C1IconTemplate.CheckBoxRect;
			border.AllowSmoothing = false;
			border.Key = BorderIconKey;
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.CheckBoxBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 13, 13);
			back.Key = BackIconKey;
			composite.Icons.Add(back);
			composite.Icons.Add(border);
			return composite;
		}
	}

	/// <summary>
	/// Unlike the check box, the front is added before the border, so the border is the last layer.
	/// </summary>
	public static C1Icon RadioButtonIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon border = new C1PathIcon
			{
				Data = C1IconTemplate.RadioBorder
			};
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14);
			border.Key = BorderIconKey;
			C1PathIcon front = new C1PathIcon();
			front.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14);
			front.Data = C1IconTemplate.RadioCheck;
			front.Key = FrontIconKey;
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.RadioBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14);
			back.Key = BackIconKey;
			composite.Icons.Add(back);
			composite.Icons.Add(front);
			composite.Icons.Add(border);
			return composite;
		}
	}

	/// <summary>
	/// Back and border only, without the front layer.
	/// </summary>
	public static C1Icon RadioButtonEmptyIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon border = new C1PathIcon
			{
				Data = C1IconTemplate.RadioBorder
			};
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14);
			border.Key = BorderIconKey;
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.RadioBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 14);
			back.Key = BackIconKey;
			composite.Icons.Add(back);
			composite.Icons.Add(border);
			return composite;
		}
	}

	/// <summary>
	/// Smoothing is turned on here and off for plus and minus; the arrow icons leave it at its
	/// default.
	/// </summary>
	public static C1PathIcon MoreIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.More
			};
			icon.ViewBox = new System.Drawing.Rectangle(0, 0, 14, 6);
			icon.AllowSmoothing = true;
			return icon;
		}
	}

	public static C1PathIcon PlusIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.Plus
			};
			icon.ViewBox = new System.Drawing.Rectangle(0, 0, 8, 8);
			icon.AllowSmoothing = false;
			return icon;
		}
	}

	public static C1PathIcon MinusIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.Minus
			};
			icon.ViewBox = new System.Drawing.Rectangle(0, 0, 8, 8);
			icon.AllowSmoothing = false;
			return icon;
		}
	}

	public static C1PathIcon ArrowUpIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.ArrowUp2
			};
			icon.ViewBox = new System.Drawing.Rectangle(0, 0, 8, 5);
			return icon;
		}
	}

	public static C1PathIcon ArrowDownIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.ArrowDown2
			};
			icon.ViewBox = new System.Drawing.Rectangle(0, 0, 8, 5);
			return icon;
		}
	}

	public static C1PathIcon ArrowRightIcon
	{
		get
		{
			C1PathIcon icon = new C1PathIcon
			{
				Data = C1IconTemplate.ArrowRight
			};
			// This view box starts at (5,5) and is 7x9, unlike the origin-based boxes of the other
			// arrows.
			icon.ViewBox = new System.Drawing.Rectangle(5, 5, 7, 9);
			return icon;
		}
	}

	/// <summary>
	/// The border is added before the back, and none of the three layers gets a key.
	/// </summary>
	public static C1Icon ThumbIcon
	{
		get
		{
			C1CompositeIcon composite = new C1CompositeIcon();
			C1PathIcon center = new C1PathIcon
			{
				Data = C1IconTemplate.ThumbCenterDefault
			};
			center.ViewBox = new System.Drawing.Rectangle(0, 0, 11, 11);
			C1PathIcon border = new C1PathIcon
			{
				Data = C1IconTemplate.ThumbBorder
			};
			border.ViewBox = new System.Drawing.Rectangle(0, 0, 11, 11);
			C1PathIcon back = new C1PathIcon
			{
				Data = C1IconTemplate.ThumbBack
			};
			back.ViewBox = new System.Drawing.Rectangle(0, 0, 11, 11);
			composite.Icons.Add(border);
			composite.Icons.Add(back);
			composite.Icons.Add(center);
			return composite;
		}
	}
}
