/*
 * Drives the overflow "more" button. PopulateOverflowGroups moves every element of the given
 * groups into the drop-down, with each group's block headed by a label button. The button is shown
 * only when something was moved and the ribbon is in simplified view. The pane is a simple
 * drop-down driven by a popup navigator. UpdateItemsEnabled works out each moved element's enabled
 * state from its item, owner and group, while SyncItemsEnabled copies the item's own state.
 * GetButtonWidth gives a width even before the button has been sized.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility.Items;
using System.Security.Cryptography;
using System.Windows.Automation;

#region Spread Items

internal class RibbonOverflowButton : XRibbonDropDownBase
{
	private ImageElement _icon;
	/// <summary>
	/// Set by CreateDropDownPane; the other members reach the pane through a cast of DropDownPane
	/// instead.
	/// </summary>
	private SimpleDropDownPane _dropDownPane;

	public override bool IsDraggable
	{
		get
		{
			return false;
		}
	}

	internal RibbonOverflowButton(IRibbonItem p) : base(p)
	{}

	protected override void Initialize()
	{
		base.Initialize ();

		_icon = new ImageElement();
		// The icon sits inside the launcher, which is added as this element's child.
		_launcher.Children.Add(_icon);

		this.Children.Add(_launcher);
	}
	internal void ClearOverflowGroups()
	{
		var items = ((SimpleDropDownPane)DropDownPane).ContentItems;
		// Empties the drop-down without changing the button's visibility.
		items.Clear();
	}

	internal void PopulateOverflowGroups(List<XRibbonGroup> targetXGrps)
	{
		var items = ((SimpleDropDownPane)DropDownPane).ContentItems;
		items.Clear();

		foreach (XRibbonGroup xg in targetXGrps)
		{
			List<XRibbonElement> lu = xg.CollectAllElements();

			// A group with no elements adds nothing, not even a header.
			if (lu.Count > 0)
			{
				GroupHeaderButton itemLabel = new GroupHeaderButton(xg.RibbonItem);
				itemLabel.Text = xg.Text;
				items.Add(itemLabel);

				foreach (XRibbonElement x in lu)
				{
					items.Add(x);
					// Each moved element is switched to full group sizing.
					x.ChangeParentGroupSizing(GroupSizing.Full);
				}
			}
		}
		// Visible only when something was added and the ribbon is in simplified view. For example,
		// one group with three elements gives four items and a visible button.
		base.Visible = (items.Count > 0) && (RootElement.IsSimplifiedView);

		UpdateTexts();
	}

	internal int GetButtonWidth()
	{
		int w = this.Width;
		// A width of 0 means the button is not laid out yet, so the width is estimated: a
		// 20-logical-unit square inflated by the indent style, then by the more-button style.
		if (w == 0)
		{
			int si = RibbonItem.LogicalToDeviceUnits(20);

			XStyleSet xss = RootElement.RibbonStyleSet;
			Size sz = xss[XCommonStyles.SpreadContentsIndent].Inflate(si, si);
			sz = xss[XElementStyles.MoreButton].Inflate(sz);
			w = sz.Width;
		}
		return w;
	}

	internal override void UpdateItemsEnabled()
	{
		// disable those given
		var items = ((SimpleDropDownPane)DropDownPane).ContentItems;

		foreach(XRibbonElement xe in items)
		{
			RibbonItem ri = xe.RibbonItem as RibbonItem;
			// Elements whose item is not a RibbonItem or has no Group are left as they are.
			if (ri != null && ri.Group != null)
			{
				// The element ends up enabled only if the group, the owner (when it is a
				// RibbonItem) and the item itself are all enabled.
				xe.Enabled = true;
				if (!ri.Group.Enabled)
					xe.Enabled = false;
				RibbonItem rp = ri.Owner as RibbonItem;
				if (rp != null && !rp.Enabled)
					xe.Enabled = false;
				if (!ri.Enabled)
					xe.Enabled = false;
			}
		}
		base.UpdateItemsEnabled();
	}

	internal override void SyncItemsEnabled()
	{
		var items = ((SimpleDropDownPane)DropDownPane).ContentItems;
		foreach(XRibbonElement xe in items)
		{
			RibbonItem ri = xe.RibbonItem as RibbonItem;
			if (ri != null)
			{
				// Unlike UpdateItemsEnabled, this copies only the item's own Enabled flag and
				// ignores the group and owner.
				xe.Enabled = ri.Enabled;
			}
		}
		base.SyncItemsEnabled();
	}

	internal override XRibbonDropDownPane CreateDropDownPane()
	{
		return _dropDownPane = new SimpleDropDownPane(this);
	}

	internal override DropDownForm CreatePaneController()
	{
		return new RibbonPopupNavigator(this);
	}

	protected override bool UpdateStyle(DynamicStyle ds, Element e)
	{
		XStyleSet elemStyleSet = (XStyleSet)ds.Owner;
		var rs = elemStyleSet.CurrentRibbonStyle;
		StyleColorSet colorSet = rs.ColorSet;
		string name = ds.Name;
		switch (name)
		{
			case "InnerButtonImage":
			case "InnerButtonImageFlip":
				// Both image styles use the plain text color.
				ds.ForeColor = colorSet[StyleColor.Text];
				break;
			case "MoreButton":
				if (IsDroppedDown)
				{
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
				}
				else if (IsHot)
				{
					ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
				}
				break;
			default:
				return false;
		}

		return true;
	}

	internal override void ApplyStyles(XStyleSet xss)
	{
		var rs = xss.CurrentRibbonStyle;
		// The button is laid out horizontally at the full content-area height.
		IsVertical = false;
		Style = xss[XCommonStyles.SpreadContentsIndent];

		Height = xss.ContentAreaHeight;
		_launcher.Style = xss[XElementStyles.MoreButton];
		// A flipped image style is chosen while IsImageFlipped is set.
		_icon.Style = xss[IsImageFlipped ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];

		int si = RibbonItem.LogicalToDeviceUnits(20);
		_icon.Size = _icon.Style.Inflate(si, si);

		var colorSet = rs.ColorSet;
		StyleColor sc = StyleColor.DropDownArrow;
		// The icon is the TabMore glyph in the drop-down arrow color, never mirrored.
		_icon.Image = rs.GlyphSet.GetColored(StyleGlyph.TabMore, colorSet[sc], false);
	}

	private void UpdateTexts()
	{
		ToolTip = Strings.RibbonCustomization.MoreControls;
	}
}
#endregion
