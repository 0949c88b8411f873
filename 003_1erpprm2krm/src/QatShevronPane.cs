/*
 * Builds the horizontal pane that shows quick-access-toolbar items in a scrolling row with left
 * and right arrow buttons, followed by a right pane that can hold a QatCustomizeButton.
 * ApplyStyleSet sizes the row to the QAT item height and restyles the items, the buttons and the
 * customize button. UpdateStyle supplies the hot-dependent border and arrow colors, and
 * GetAllItems gathers the visible elements.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class QatShevronPane : XRibbonDropDownPane
{
	#region Constructor and overrides

	internal QatShevronPane(XRibbonDropDownBase downBase) : base(downBase)
	{
		Orientation = Orientation.Horizontal;

		_stack = new HorizontalDropDownScrollPanel(downBase);
		_stack.ForceScrollButtons = false;
		// A step of 25, against 5 in the vertical panes.
		_stack.ScrollStep = 25;
		_stack.ScrollDelay = 200;
		_stack.ScrollInterval = 50;
		_stack.ScrollDelayHover = 200;

		_stack.ScrollablePanel.ScrollPositionChanged += new EventHandler(ScrollablePanel_ScrollPositionChanged);

		_contentPanel = new RowPanel();
		_spreadContents = new RowPanel();

		_arrowPrevGlyph = new RowPanel();
		_arrowNextGlyph = new RowPanel();

		_stack.ButtonPrevious.Children.Clear();
		_stack.ButtonPrevious.Children.Add(_arrowPrevGlyph);
		_stack.ButtonNext.Children.Clear();
		_stack.ButtonNext.Children.Add(_arrowNextGlyph);

		Children.Add(_stack);
		_stack.ContentElement = _contentPanel;
		// The right pane is added after the stack, so it follows the scrolling row; its first
		// child may be the customize button.
		Children.Add(_spreadContents);
	}

	/// <summary>
	/// Each scroll position change asks the keyboard handler for a delayed mouse-hover update.
	/// </summary>
	void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
	{
		var keyboardHost = OwnerDropDown.RibbonItem.RibbonControl as IRibbonKeyboardHost;
		if (keyboardHost != null)
		{
			keyboardHost.KeyHandler.DelayedMouseHover(true, false);
		}
	}

	/// <summary>
	/// Visible QAT items are gathered first. From the right pane, only a first child that is a
	/// visible QatCustomizeButton is added.
	/// </summary>
	internal override ArrayList GetAllItems()
	{
		ArrayList tips = new ArrayList();
		RibbonUtil.CollectVisibleElements(tips, QatItems);
		if (_spreadContents.HasChildren)
		{
			var content = _spreadContents.Children[0] as QatCustomizeButton;
			if (content != null && content.Visible)
				tips.Add(content);
		}
		return tips;
	}

	internal HorizontalDropDownScrollPanel ShevronScroll
	{
		get { return _stack; }
	}

	internal ScrollablePanel ScrollSurface
	{
		get { return _stack.ScrollablePanel; }
	}

	internal ElementList QatItems
	{
		get { return _contentPanel.Children; }
	}

	internal RowPanel RightPane
	{
		get { return _spreadContents; }
	}

	/// <summary>
	/// Items maps to the QAT row and RightPaneItems to the right pane; any other type gives null.
	/// </summary>
	internal override ElementList GetItemList(ItemListType lType)
	{
		switch (lType)
		{
			case ItemListType.Items:
				return QatItems;
			case ItemListType.RightPaneItems:
				return _spreadContents.Children;
			default:
				return null;
		}
	}

	protected override bool UpdateStyle(DynamicStyle style, Element sender)
	{
		RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		StyleColorSet cs = rs.ColorSet;
		switch (style.Name)
		{
			case "StackScrollButton":
				// The border is an unscaled Thickness(1), unlike the device-scaled border in
				// ComboDropDownPane.
				style.Border = new Thickness(1);
				if (sender.IsHot)
				{
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxHotBorder);
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
				}
				else
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxBorder);
				return true;
			case "StackScrollArrowHPrev":
				style.BackImage = rs.GlyphSet.GetColored(
					StyleGlyph.SmallArrowLeft,
					_stack.ButtonPrevious.IsHot ? cs[StyleColor.TextHot] : cs[StyleColor.ControlText],
					false);
				return true;
			case "StackScrollArrowHNext":
				style.BackImage = rs.GlyphSet.GetColored(
					StyleGlyph.SmallArrowRight,
					_stack.ButtonNext.IsHot ? cs[StyleColor.TextHot] : cs[StyleColor.ControlText],
					false);
				return true;
		}
		return false;
	}

	internal override void ApplyStyleSet(XStyleSet ss)
	{
		RibbonStyle rs = ss.CurrentRibbonStyle;
		Style = ss[XQatStyles.ShevronPane];

		_stack.Style = ss[XQatStyles.ShevronScrollableStack];
		// One device-scaled height is given to the content row, the stack and its scrollable
		// panel, so all three line up with the QAT item height.
		int height = HostRibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
		_contentPanel.Height = height;
		_stack.Height = height;
		_stack.ScrollablePanel.Height = height;
		_contentPanel.Style = ss[XQatStyles.QatOuter];
		_spreadContents.Style = ss[XCommonStyles.SpreadContents];
		// Only a QatCustomizeButton at index 0 is restyled, through ApplyStyles; the QAT items use
		// ApplyStyleSet below.
		if (_spreadContents.HasChildren)
		{
			var content = _spreadContents.Children[0] as QatCustomizeButton;
			if (content != null)
				content.ApplyStyles(ss);
		}
		ElementList items = QatItems;
		for (int i = 0; i < items.Count; i++)
		{
			var xre = items[i] as XRibbonElement;
			if (xre != null)
				xre.ApplyStyleSet(ss);
		}

		Style mabPress = ss[XMenuStyles.StackScrollButton];
		// set the button styles
		_stack.ButtonPrevious.Style = mabPress;
		_stack.ButtonNext.Style = mabPress;
		// The horizontal buttons also take their size from the StackScrollButtonHeight constant.
		_stack.ButtonSize = HostRibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StackScrollButtonHeight]);

		// set the arrow styles
		_arrowPrevGlyph.Style = ss[XMenuStyles.StackScrollArrowHPrev];
		_arrowPrevGlyph.Size = _arrowPrevGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowLeft));

		_arrowNextGlyph.Style = ss[XMenuStyles.StackScrollArrowHNext];
		_arrowNextGlyph.Size = _arrowNextGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowRight));
	}

	#endregion

	private readonly HorizontalDropDownScrollPanel _stack;
	private RowPanel _arrowPrevGlyph;
	private RowPanel _arrowNextGlyph;
	private readonly RowPanel _contentPanel;
	private readonly RowPanel _spreadContents;
}
