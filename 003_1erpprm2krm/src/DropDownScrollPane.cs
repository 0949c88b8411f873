/*
 * Builds the drop-down body of a ribbon combo box as a vertical stack: a scroll bar panel wrapping
 * the main list column, a separator row, a secondary column of extra items, and a resize grip
 * panel. ApplyStyleSet styles all parts and hides the secondary column, separator and grip when
 * there is nothing to show. UpdateStyle paints scroll arrows, buttons, thumb and track according
 * to enabled, hot and pressed state. GripOnTop moves the grip between the top and bottom of the
 * stack. Layout performs a one-time selection sync with the combo box whenever NeedsLayout was
 * set.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

class DropDownScrollPane : XRibbonDropDownPane
{
	private RibbonComboBoxElement _ComboBox;
	/// <summary>
	/// Glyph holders placed inside the scroll bar's line buttons; UpdateStyle tells them apart by
	/// reference to choose the up or down arrow.
	/// </summary>
	ValueElement _ScrollUpValue;
	ValueElement _ScrollDownValue;
	ScrollBarPanel _ScrollBarPanel;
	ColumnPanel _LeftPanel;
	RowPanel _SeparatorRow;
	ColumnPanel _RightPanel;
	ResizeGripPanel _GripPanel;
	RowPanel _GripHandle;

	/// <summary>
	/// Initializes a new instance of the DropDownScrollPane class.
	/// </summary>
	internal DropDownScrollPane(RibbonComboBoxElement owner)
		: base(owner)
	{
		_ComboBox = owner;
		_ScrollBarPanel = new ScrollBarPanel();
		_ScrollUpValue = new ValueElement();
		_ScrollDownValue = new ValueElement();
		_LeftPanel = new ContentColumnPanel(owner);
		_SeparatorRow = new RowPanel();
		_RightPanel = new ColumnPanel();
		// The grip panel gets this pane so it can resize the popup and the scroll bar panel while
		// dragging.
		_GripPanel = new ResizeGripPanel(this);
		_GripHandle = new RowPanel();
		// The main list column becomes the scrolled content of the scroll bar panel.
		_ScrollBarPanel.ContentElement = _LeftPanel;
		Children.Add(_ScrollBarPanel);
		Children.Add(_SeparatorRow);
		Children.Add(_RightPanel);
		Children.Add(_GripPanel);
		_GripPanel.Children.Add(_GripHandle);
		ScrollBarElement sb = _ScrollBarPanel.ScrollBarVertical;
		sb.LineUpButton.Children.Add(_ScrollUpValue);
		sb.LineDownButton.Children.Add(_ScrollDownValue);
	}

	/// <summary>
	/// Lowest height ResizeGripPanel lets the host view reach while dragging.
	/// </summary>
	internal int MinimumHeight { get; set; }

	internal int InitialHeight { get; set; }

	internal ElementList ListItems
	{
		get
		{
			return _LeftPanel.Children;
		}
	}
	internal ElementList ExtraItems
	{
		get
		{
			return _RightPanel.Children;
		}
	}
	internal ScrollBarPanel ScrollBarPanel
	{
		get
		{
			return _ScrollBarPanel;
		}
	}
	internal ScrollablePanel ScrollablePanel
	{
		get
		{
			return _ScrollBarPanel.ScrollablePanel;
		}
	}
	internal ColumnPanel ContentPanel
	{
		get
		{
			return _LeftPanel;
		}
	}
	internal RowPanel SeparatorPanel
	{
		get
		{
			return _SeparatorRow;
		}
	}
	internal ColumnPanel SecondaryPanel
	{
		get
		{
			return _RightPanel;
		}
	}
	internal RowPanel GripPanel
	{
		get
		{
			return _GripPanel;
		}
	}

	private bool _InputReversed;

	/// <summary>
	/// Setting a new value rebuilds the child order, with the grip first when true and last when
	/// false. It then reapplies styles, because the grip panel style depends on this flag. Setting
	/// the same value does nothing.
	/// </summary>
	internal bool GripOnTop
	{
		get
		{
			return _InputReversed;
		}
		set
		{
			if (_InputReversed != value)
			{
				Children.Clear();
				_InputReversed = value;
				if (value)
				{
					_ = Children.Add(_GripPanel);
					_ = Children.Add(_ScrollBarPanel);
					_ = Children.Add(_SeparatorRow);
					_ = Children.Add(_RightPanel);
				}
				else
				{
					_ = Children.Add(_ScrollBarPanel);
					_ = Children.Add(_SeparatorRow);
					_ = Children.Add(_RightPanel);
					_ = Children.Add(_GripPanel);
				}
				ApplyStyles();
			}
		}
	}
	long _ScrollPosition;
	internal long ScrollPosition {
		get {
			return _ScrollPosition;
		}
		set {
			_ScrollPosition = value;
		}
	}

	private bool _NeedsLayout;
	/// <summary>
	/// When set, the next Layout pass clears it and syncs the combo box selection once.
	/// </summary>
	internal bool NeedsLayout {
		get {
			return _NeedsLayout;
		}
		set {
			_NeedsLayout = value;
		}
	}

	/// <summary>
	/// Returns the main list column as one entry, then each visible element of the extra items.
	/// </summary>
	internal override ArrayList GetAllItems()
	{
		ArrayList res = new ArrayList();
		res.Add(_LeftPanel);
		RibbonUtil.CollectVisibleElements(res, GetItemList(ItemListType.ExtraItems));
		return res;
	}
	/// <summary>
	/// Only Items and ExtraItems exist here; other types yield null, which the base skips.
	/// </summary>
	internal override ElementList GetItemList(ItemListType listType)
	{
		switch (listType)
		{
			case ItemListType.Items:
				return ListItems;
			case ItemListType.ExtraItems:
				return ExtraItems;
			default:
				return null;
		}
	}

	/// <summary>
	/// Derived from Element.UpdateStyle.
	/// </summary>
	/// <param name="style">The style responsible for the event.</param>
	/// <param name="elem">The element associated with the style.</param>
	protected override bool UpdateStyle(DynamicStyle style, Element elem)
	{
		RibbonStyle rt = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		switch (style.Name)
		{
			case "ScrollArrow":
				// Disabled arrows keep their current style but still count as handled. The arrow
				// color comes from the parent line button, with pressed taking priority over hot,
				// and hot over normal.
				if (elem.IsEnabled)
				{
					StyleGlyph sg;
					if (elem == _ScrollUpValue)
					{
						sg = StyleGlyph.ScrollUp;
					}
					else
					{
						sg = StyleGlyph.ScrollDown;
					}

					Color c = rt.ColorSet[StyleColor.ScrollBarArrow];
					if (elem.Parent.IsPressed)
					{
						c = rt.ColorSet[StyleColor.ScrollBarArrowPressed];
					}
					else if (elem.Parent.IsHot)
					{
						c = rt.ColorSet[StyleColor.ScrollBarArrowHot];
					}

					style.BackImage = rt.GlyphSet.GetColored(sg, c, style.RightToLeft);
				}
				return true;
			case "ScrollBarButtonUp":
			case "ScrollBarButtonDown":
				// Disabled buttons are left unstyled but reported as handled. Enabled ones get a
				// one-logical-unit border whose brush and background follow the same pressed, hot,
				// normal priority.
				if (!elem.IsEnabled)
				{
					return true;
				}

				style.Border = HostRibbonItem.LogicalToDeviceUnits(1);
				StyleColor c2;
				if (elem.IsPressed)
				{
					c2 = StyleColor.ScrollBarButtonPressedBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarButtonPressed);
				}
				else if (elem.IsHot)
				{
					c2 = StyleColor.ScrollBarButtonHotBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarButtonHot);
				}
				else
				{
					c2 = StyleColor.ScrollBarButtonBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarButton);
				}

				style.BorderBrush = rt.ColorSet.GetBrush(c2);
				return true;
			case "ScrollBarThumb":
				// The thumb follows the same rule as the buttons, with its own thumb brushes and
				// border colors.
				if (!elem.IsEnabled)
				{
					return true;
				}

				style.Border = HostRibbonItem.LogicalToDeviceUnits(1);
				StyleColor c3;
				if (elem.IsPressed)
				{
					c3 = StyleColor.ScrollBarThumbPressedBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarThumbPressed);
				}
				else if (elem.IsHot)
				{
					c3 = StyleColor.ScrollBarThumbHotBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarThumbHot);
				}
				else
				{
					c3 = StyleColor.ScrollBarThumbBorder;
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarThumb);
				}

				style.BorderBrush = rt.ColorSet.GetBrush(c3);
				return true;
			case "ScrollBarPage":
				// The track brush is applied only while the thumb is enabled.
				if (_ScrollBarPanel.ScrollBarVertical.Thumb.IsEnabled)
				{
					style.BackBrushProvider = rt.BrushSet.CreateProvider(StyleBrush.ScrollBarTrack);
				}
				return true;
			case "ComboGripHandle":
				style.BackImage = rt.GlyphSet.GetColored(StyleGlyph.PopupResizeGripper, rt.ColorSet[StyleColor.MenuResizeGripper], style.RightToLeft);
				return true;
			default:
				return false;
		}
	}

	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonStyle rt = styleSet.CurrentRibbonStyle;
		Style = styleSet[XDropDownStyles.Panel];

		// main scroll bar panel
		_ScrollBarPanel.Style = styleSet[XDropDownStyles.Panel];
		ScrollBarElement se = _ScrollBarPanel.ScrollBarVertical;
		// The thumb is sized in proportion to the content and carries no image.
		se.ProportionalThumb = true;
		se.Style = styleSet[XDropDownStyles.ScrollBar];
		_ScrollUpValue.Style = styleSet[XDropDownStyles.ScrollArrow];
		_ScrollDownValue.Style = styleSet[XDropDownStyles.ScrollArrow];
		se.LineUpButton.Style = styleSet[XDropDownStyles.ScrollBarButtonUp];
		se.LineDownButton.Style = styleSet[XDropDownStyles.ScrollBarButtonDown];
		se.PageUpButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
		se.PageDownButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
		se.Thumb.Style = styleSet[XDropDownStyles.ScrollBarThumb];
		se.Thumb.Image = null;

		// left panel
		_LeftPanel.Style = styleSet[XDropDownStyles.Panel];
		foreach (object c in ListItems)
		{
			XRibbonElement element = c as XRibbonElement;
			if (element != null)
			{
				element.SetStyle(styleSet);
			}
		}

		// bottom panel
		if (!_RightPanel.HasChildren)
		{
			_RightPanel.Visible = false;
			_SeparatorRow.Visible = false;
		}
		else
		{
			_RightPanel.Style = styleSet[XDropDownStyles.Panel];
			_RightPanel.Visible = true;
			_SeparatorRow.Style = styleSet[XDropDownStyles.PanelSeparator];
			_SeparatorRow.Height = HostRibbonItem.LogicalToDeviceUnits(3);
			_SeparatorRow.Visible = true;
			foreach (object c in ExtraItems)
			{
				XRibbonElement element = c as XRibbonElement;
				if (element != null)
				{
					element.SetStyle(styleSet);
				}
			}
		}

		// size grip
		if (!OwnerDropDown.ResizeGripVisible)
		{
			_GripPanel.Visible = false;
		}
		else
		{
			_GripPanel.Style = GripOnTop ? styleSet[XDropDownStyles.ComboGripTopPanel] : styleSet[XDropDownStyles.ComboGripPanel];
			_GripPanel.Height = HostRibbonItem.LogicalToDeviceUnits(rt.ConstSet[StyleConst.GripPanelHeight]);
			_GripHandle.Style = styleSet[XDropDownStyles.ComboGripHandle];
			_GripHandle.Size = rt.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);
			_GripPanel.Visible = true;
		}
	}

	public override void Layout(Graphics g)
	{
		// The selection sync runs after base layout, once per NeedsLayout request.
		base.Layout(g);
		if (NeedsLayout)
		{
			NeedsLayout = false;
			_ComboBox.SyncSelection(false);
		}
		// get the "resize" button sizes
		ScrollBarElement sbe = _ScrollBarPanel.ScrollBarVertical;
		_ScrollUpValue.Size = sbe.LineUpButton.Size;
		_ScrollDownValue.Size = sbe.LineDownButton.Size;
	}

	/// <summary>
	/// Column holding the main list items, created with the owning combo box.
	/// </summary>
	private class ContentColumnPanel : ColumnPanel
	{
		private RibbonComboBoxElement _Owner;

		internal ContentColumnPanel(RibbonComboBoxElement owner)
		{
			_Owner = owner;
		}
	}
}
