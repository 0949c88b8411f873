/*
 * Defines two small ribbon buttons that cannot be added to the QAT or dragged, and that turn off
 * the image property, text wrap and custom draw. The group launcher button draws the
 * dialog-launcher glyph, takes its description from the enclosing group's ButtonText, and on click
 * asks the owning RibbonGroup to raise its dialog-launcher event. The QAT more-controls button is
 * a chevron drop-down. CreateDropDownPane keeps its pane, which later supplies the visible QAT
 * items for popup navigation. Its brushes and glyph colors depend on whether the toolbar sits
 * above or below the ribbon. In both classes, one method sets styles and sizes and UpdateStyle
 * picks the state-dependent brushes and glyph colors.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Util.Win;
using C1.Util;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility.Items;
using System.Windows.Automation;
using System.Security.Cryptography;

#region Launcher
internal class GroupLauncherButton : XRibbonButton
{
	internal GroupLauncherButton(IRibbonItem p) 
		: base(p)
	{ }

	// common aspects

	public override bool CanBeAddedToQat
	{
		get
		{
			return false;
		}
	}

	public override bool IsDraggable
	{
		get
		{
			return false;
		}
	}

	public override bool SupportsImageProperty()
	{
		return false;
	}

	internal override bool SupportsTextWrap()
	{
		return false;
	}

	internal override bool SupportsCustomDraw()
	{
		return false;
	}

	internal override Point GetGlyphLocation(Size paneSize, Rectangle thisAbs)
	{
		// The glyph is centered horizontally on this item and placed a third of the pane height
		// above its bottom. For example, a 30-wide item at X=100 with a 12x9 pane gives (109,
		// Bottom-3).
		int px = ((thisAbs.Width - paneSize.Width) / 2) + thisAbs.X;
		int py = thisAbs.Bottom - paneSize.Height / 3;
		return new Point(px, py);
	}

	internal override string GetDescriptionValue()
	{
		// The description is the ButtonText of the nearest XRibbonGroup ancestor, or empty when
		// there is none.
		XRibbonGroup grp = GetParentOfType(typeof(XRibbonGroup)) as XRibbonGroup;
		if (grp != null)
		{
			return grp.ButtonText;
		}
		return	string.Empty;
	}

	internal override string GetPlainText()
	{
		return string.Empty;
	}

	protected override bool UpdateStyle(DynamicStyle ds, Element e)
	{
		XStyleSet elemStyleSet = (XStyleSet)ds.Owner;
		var rs = elemStyleSet.CurrentRibbonStyle;

		StyleColorSet colorSet = rs.ColorSet;

		string name = ds.Name;
		switch (name)
		{
			// Disabled is checked first, so a disabled launcher gets no pressed or hot brush.
			// Pressed and hot set both a back brush and a glyph color, and the dialog-launcher
			// glyph is then recolored with the style's right-to-left flag.
			case "LauncherInner":
				StyleColor sc;
				if (!IsEnabled)
					sc = StyleColor.GlyphDisabled;
				else if (IsPressed)
				{
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
					sc = StyleColor.GlyphPressed;
				}
				else if (IsHot)
				{
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					sc = StyleColor.GlyphHot;
				}
				else
					sc = StyleColor.Glyph;

				ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.DialogLauncher, colorSet[sc], ds.RightToLeft);
				return true;
			case "LauncherOuter":
				// The outer part changes only its background, on press or hover.
				if (IsPressed)
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
				else if (IsHot)
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
				return true;
		}

		return false;
	}

	internal override void ApplyStyleSet(XStyleSet xss)
	{
		Style = xss[XGroupStyles.LauncherOuter];
		Button.Style = xss[XGroupStyles.LauncherInner];

		// The inner button is sized to the dialog-launcher glyph plus its style's padding.
		Size sl = xss.CurrentRibbonStyle.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
		Button.Size = Button.Style.Inflate(sl);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Rectangle GetLabelRect(XView view)
	{
		// This button has no label area.
		return Rectangle.Empty;
	}

	internal override void ClickItem()
	{
		// The click is forwarded only when the logical item is a RibbonGroup; otherwise nothing
		// happens.
		RibbonGroup grp = RibbonItem as RibbonGroup;
		if (grp != null)
			grp.RaiseDialogLauncherClick();
	}
}
#endregion

#region QAT

#region QATMoreItemsButton

internal class QatMoreControlsButton : XRibbonDropDownBase
{
	/// <summary>
	/// Image element that shows the chevron glyph inside the launcher.
	/// </summary>
	private ImageElement _arrow;
	/// <summary>
	/// Kept by CreateDropDownPane. PopulateItems reads its QatItems, so the pane must exist before
	/// navigation.
	/// </summary>
	private QatShevronPane _dropDownPane;

	internal QatMoreControlsButton(IRibbonItem p) 
		: base(p)
	{ 
		// Unlike the group button, this class builds its children in the constructor: the arrow
		// inside the launcher, and the launcher under this element.
		_arrow = new ImageElement();
		_launcher.Children.Add(_arrow);

		this.Children.Add(_launcher);
		ToolTip = Strings.RibbonCustomization.MoreControls;
	}

	internal override string GetVisibleKey()
	{
		// The key is empty while hidden and a fixed non-empty value while visible.
		string v = string.Empty;
		if (base.IsVisible)
			v = "00";
		return v;
	}

	internal override void PopulateItems(List<IPopupLocator> items)
	{
		// Popup navigation sees only the visible items that the chevron pane holds.
		RibbonUtil.CollectVisibleItems(items, _dropDownPane.QatItems);
	}

	protected override string AccName
	{
		get
		{
			return "More Controls";
		}
	}

	// common aspects

	public override bool CanBeAddedToQat
	{
		get
		{
			return false;
		}
	}

	public override bool IsDraggable
	{
		get
		{
			return false;
		}
	}

	public override bool SupportsImageProperty()
	{
		return false;
	}

	internal override bool SupportsTextWrap()
	{
		return false;
	}

	internal override bool SupportsCustomDraw()
	{
		return false;
	}

	internal override Element HostElement
	{
		get
		{
			// The launcher, not this outer element, is exposed as the host element.
			return _launcher;
		}
	}

	internal override XRibbonDropDownPane CreateDropDownPane()
	{
		_dropDownPane = new QatShevronPane(this);
		return _dropDownPane;
	}

	internal override DropDownForm CreatePaneController()
	{
		return new ScrollablePopupLayout(this);
	}

	protected override bool UpdateStyle(DynamicStyle ds, Element e)
	{
		XStyleSet elemStyleSet = (XStyleSet)ds.Owner;
		var rs = elemStyleSet.CurrentRibbonStyle;

		StyleColorSet colorSet = rs.ColorSet;

		string name = ds.Name;
		switch (name)
		{
			case "QatShevron":
				// Above the ribbon, form brushes are used and a strong form color picks the
				// inactive hot brush. Below it, the regular pressed and hot brushes apply.
				if (!((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon)
				{
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
					}
					else if (IsHot)
					{
						bool csse = IsFormColorStrong;
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(csse? StyleBrush.HotInactive : StyleBrush.HotForm);
					}
				}
				else
				{
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
				}
				break;

			case "QatDropDownArrow":
				// Below the ribbon, the chevron color follows pressed, hot, enabled and disabled
				// state in that order of priority. Above it, only enabled or disabled matters.
				if (((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon)
				{
					StyleColor color;
					if (IsDroppedDown)
					{
						color = StyleColor.DropDownArrowPressed;
					}
					else if (IsHot)
					{
						color = StyleColor.DropDownArrowHot;
					}
					else if (IsEnabled)
					{
						color = StyleColor.DropDownArrow ;
					}
					else
					{
						color = StyleColor.DropDownArrowDisabled;
					}
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.QatChevron, colorSet[color], ds.RightToLeft);
				}
				else
				{
					StyleColor color;
					if (IsEnabled)
					{
						color = StyleColor.FormGlyph;
					}
					else
					{
						color = StyleColor.FormGlyphDisabled;
					}
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.QatChevron, colorSet[color], ds.RightToLeft);
				}
				break;

			default:
				return false;
		}
		return true;
	}

	internal override void ApplyStyles(XStyleSet xss)
	{
		// Mouse events are enabled on the launcher, which is the host element.
		_launcher.SetFlags(ElementFlags.FireMouseEvents, true);

		RibbonStyle rs = xss.CurrentRibbonStyle;

		Style = xss[XQatStyles.QatDropDownOuter]; // base-class property, background for the ribbon button
		_launcher.Style = xss[XQatStyles.QatShevron];
		// The launcher height is the style's QAT item height in device units.
		_launcher.Height = this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
		_arrow.Style = xss[XQatStyles.QatDropDownArrow]; // arrow on the right
		_arrow.Size = rs.GlyphSet.GetSize(StyleGlyph.QatChevron);
	}

	protected override void ProcessPressedChanged()
	{
		// The arrow copies the launcher's pressed state rather than this element's.
		_arrow.IsPressed = _launcher.IsPressed;
	}
}
#endregion
#endregion
