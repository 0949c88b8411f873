/*
 * Runs the QAT customize button, a drop-down arrow whose menu RebuildMenu rebuilds from the
 * ribbon's QAT settings. The menu lists a toggle for each visible, non-separator entry in
 * MenuItems, checked when that entry (or a group button's inner group) is already on the toolbar.
 * After the toggles come the custom menu buttons, an above/below placement item and a minimize
 * toggle. The click handlers write back to the QAT: DoSwitch adds an entry or removes and disposes
 * it, DoShowBelow flips the placement, and DoMinimize closes the active drop-down and toggles the
 * minimized ribbon. For UI Automation the button is a toggle whose state follows whether the
 * drop-down is open.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Reflection;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Accessibility.Items;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using gg = C1.Win.Ribbon.ISupportDpi;

#region QAT

#region Button for the Customize Toolbar drop down

internal class QatCustomizeButton : XRibbonDropDownBase, C1.Win.Accessibility.Items.IUiaToggleButton, IToggleProvider
{
	private ImageElement _arrow;
	/// <summary>
	/// Set by CreateDropDownPane. RebuildMenu fills its ContentItems, so the pane has to exist
	/// before a rebuild.
	/// </summary>
	private ComboDropDownPane _dropDownPane;

	internal QatCustomizeButton(IRibbonItem p) 
		: base(p)
	{
		_arrow = new ImageElement();
		_launcher.Children.Add(_arrow);

		this.Children.Add(_launcher);
		ToolTip = Strings.RibbonCustomization.CustomizeQat;
	}

	internal override string GetItemKey()
	{
		// Returns the same key whatever the button's state.
		return "00";
	}
	protected override string AccName
	{
		get 
		{
			return "Customize Toolbar";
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
			return _launcher;
		}
	}

	internal override XRibbonDropDownPane CreateDropDownPane()
	{
		_dropDownPane = new ComboDropDownPane(this);
		return _dropDownPane;
	}

	internal override DropDownForm CreatePaneController()
	{
		return new RibbonDropDownPopup(this);
	}

	protected override bool UpdateStyle(DynamicStyle ds, Element e)
	{
		XStyleSet elemStyleSet = (XStyleSet)ds.Owner;
		var rs = elemStyleSet.CurrentRibbonStyle;

		var colorSet = rs.ColorSet;
		string name = ds.Name;
		switch (name)
		{
			case "QatDropDown":
				// While open, a toggled-colored border is drawn, its width scaled to device DPI.
				// Form brushes apply only on the caption (QAT above the ribbon and not inside the
				// QAT drop-down); otherwise the regular pressed and hot brushes apply.
				if (IsDroppedDown)
				{
					ds.Border = (Thickness)base.ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
					ds.BorderBrush = colorSet.GetBrush(StyleColor.ToggledBorder);
				}
				if (!((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon && !IsInQatDropDown)
				{
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
					}
					else if (IsHot)
					{
						bool svsc = IsFormColorStrong;
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(svsc ? StyleBrush.HotInactive : StyleBrush.HotForm);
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
				// On the caption the arrow color depends only on enabled state. Elsewhere pressed,
				// hot, enabled and disabled apply in that order. False is passed for right-to-left
				// in both branches.
				if (!((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon && !IsInQatDropDown)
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
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CustomizeQatArrow, colorSet[color], false);
				}
				else
				{
					StyleColor color;
					if (IsDroppedDown)
					{
						color = StyleColor.GlyphPressed;
					}
					else if (IsHot)
					{
						color = StyleColor.GlyphHot;
					}
					else if (IsEnabled)
					{
						color = StyleColor.Glyph ;
					}
					else
					{
						color = StyleColor.GlyphDisabled;
					}
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CustomizeQatArrow, colorSet[color], false);
				}
				break;

			default:
				return false;
		}
		return true;
	}

	internal override void ApplyStyles(XStyleSet xss)
	{
		_launcher.SetFlags(ElementFlags.FireMouseEvents, true);
		RibbonStyle rs = xss.CurrentRibbonStyle;

		Style = xss[XQatStyles.QatDropDownOuter]; // base-class property, background for the ribbon button
		_launcher.Style = xss[XQatStyles.QatDropDown];
		_launcher.Height = this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
		_arrow.Style = xss[XQatStyles.QatDropDownArrow]; // arrow on the right
		_arrow.Size  = rs.GlyphSet.GetSize(StyleGlyph.CustomizeQatArrow);

	}

	protected override void ProcessPressedChanged()
	{
		_arrow.IsPressed = _launcher.IsPressed;
	}

	internal override void RebuildMenu()
	{
		// The menu is rebuilt from nothing each time. wsmt records whether at least one toolbar
		// toggle was added.
		_dropDownPane.ContentItems.Clear();
		bool wsmt = false;

		#region Checkbox items
		C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
		RibbonQat qat = ribbon.Qat;
		foreach(RibbonItem ri in qat.MenuItems)
		{
			// Null entries, separators and entries whose parent is hidden get no toggle.
			if(ri != null && ((IRibbonItem)ri).ParentVisible && !(ri is RibbonSeparator))
			{
				XRibbonToggleButton tb = new XRibbonToggleButton(RibbonItem);

				string tx = string.Empty;
				RibbonQatGroupButton rqt = ri as RibbonQatGroupButton;
				// A group button is checked by whether its inner group is in the QAT items, and it
				// is labeled with that group's text.
				if (rqt != null)
				{
					tb.IsToggleChecked = qat.Items.Contains(rqt.InnerGroup);
					tx = UiHelper.RemoveMnemonics(rqt.InnerGroup.Text);
				}
				else
				{
					tb.IsToggleChecked = qat.Items.Contains(ri);

					// Other entries are labeled by reflection, from a Label property if there is
					// one and from Text otherwise. An empty label falls back to the tooltip with
					// its mnemonics escaped.
					PropertyInfo pi = ri.GetType().GetProperty("Label");
					if (pi == null)
						pi = ri.GetType().GetProperty("Text");

					tx = (string)pi.GetValue(ri, new object[]{});
					tx = UiHelper.RemoveMnemonics(tx);
					if (tx.Length == 0)
						tx = UiHelper.EscapeMnemonics(ri.ToolTip);
				}

				tb.Text = tx;
				tb.Click += new EventHandler(DoSwitch);
				// The toggle keeps its source entry, so DoSwitch knows what to add or remove.
				tb.QATItem = ri;
				_dropDownPane.ContentItems.Add(tb);
				wsmt = true;
			}
		}
		#endregion

		#region Custom items
		// When toggles exist, a title row is inserted at index 0. A separator follows the toggles
		// only if placement, minimize or custom entries come after them.
		if (wsmt)
		{
			if (qat.ShowBelowItem || qat.ShowMinimizeItem || qat.CustomMenuButtons.Count > 0)
				_dropDownPane.ContentItems.Add(new SeparatorItem(RibbonItem));

			RibbonItemElement lb;
			lb = new RibbonItemElement(RibbonItem);
			lb.Text = Strings.RibbonCustomization.CustomizeQat + "   ";
			_dropDownPane.ContentItems.Insert(0, lb);
		}
		foreach(RibbonItem ri in qat.CustomMenuButtons)
			_dropDownPane.ContentItems.Add(ri.XRibbonElement);
		if (qat.ShowBelowItem)
		{
			XRibbonButton cb = new XRibbonButton(RibbonItem);
			cb.Click+=new EventHandler(DoShowBelow);
			// The placement item's text names the placement opposite to the current one.
			cb.Text = qat.BelowRibbon? Strings.RibbonCustomization.ShowAboveRibbon : Strings.RibbonCustomization.ShowBelowRibbon  ;
			_dropDownPane.ContentItems.Add(cb);
		}

		// The minimize toggle needs both the ribbon's AllowMinimize and the QAT option. It shows
		// checked while the root element is hidden.
		if (ribbon.AllowMinimize && qat.ShowMinimizeItem)
		{
			_dropDownPane.ContentItems.Add(new SeparatorItem(RibbonItem));
			XRibbonToggleButton cb = new XRibbonToggleButton(RibbonItem);
			cb.Click+=new EventHandler(DoMinimize);
			cb.Text = Strings.RibbonCustomization.MinimizeRibbon;
			cb.IsToggleChecked = RootElement.IsHidden;
			_dropDownPane.ContentItems.Add(cb);
		}
		#endregion

		base.RebuildMenu();
	}

	private void DoSwitch(object sender, EventArgs e)
	{
		RibbonQatItemCollection qatctrls = ((C1Ribbon)RibbonItem.RibbonControl).Qat.Items;
		RibbonItem rqt = ((XRibbonToggleButton)sender).QATItem;

		RibbonQatGroupButton qrbg = rqt as RibbonQatGroupButton;
		if (qrbg != null)
		{
			// For a group button the QAT holds the inner group, so the inner group is looked up,
			// added, or removed.
			int i = qatctrls.IndexOf(qrbg.InnerGroup);
			if (i<0) 
				qatctrls.Add(qrbg.InnerGroup);
			else 
			{
				// Removal detaches the entry found at that index with RemoveRef and then disposes
				// it.
				RibbonItem item = qatctrls[i];
				qatctrls.RemoveRef(item);
				item.Dispose();
			}
			return;
		}

		int index = qatctrls.IndexOf(rqt);
		if (index < 0)
		{
			qatctrls.Add(rqt);
		}
		else
		{
			RibbonItem removedItem = qatctrls[index];
			qatctrls.RemoveRef(removedItem); 
			removedItem.Dispose();
		}
	}

	private void DoShowBelow(object sender, EventArgs e)
	{
		RibbonQat qat = ((C1Ribbon)RibbonItem.RibbonControl).Qat;
		qat.BelowRibbon = !qat.BelowRibbon;
	}

	private void DoMinimize(object sender, EventArgs e)
	{
		C1Ribbon ribbon = (C1Ribbon)RibbonItem.RibbonControl;
		if (ribbon != null && ribbon.AllowMinimize)
		{
			// The active drop-down, which can be this menu, is dismissed before the ribbon is
			// toggled.
			if (DropDownForm.ActiveDropDown != null)
				DropDownForm.ActiveDropDown.DismissOnUiThread();

			ribbon.Root.ToggleMinimized();
		}
	}

	// -- `IUiaToggleButton` interface
	string C1.Win.Accessibility.Items.IUiaToggleButton.AcceleratorKey => null;

	// -- `System.Windows.Automation.Provider.IToggleProvider` interface
	ToggleState System.Windows.Automation.Provider.IToggleProvider.ToggleState => !IsDroppedDown ? ToggleState.Off : ToggleState.On;
	/// <summary>
	/// UI Automation sees the toggle as On only while the drop-down is open. Toggle only rebuilds
	/// the menu contents; it does not open or close it.
	/// </summary>
	void IToggleProvider.Toggle() => RebuildMenu();
}

#endregion
#endregion
