/*
 * Builds a plain drop-down pane with items in a vertical column inside a scrolling stack with up
 * and down arrow buttons. It is set up like ComboDropDownPane but has no resize grip.
 * ApplyStyleSet assigns the styles and sizes, and UpdateStyle supplies the hot-dependent border
 * and arrow colors.
 */
using System;
using C1.Framework;
using C1.Win.Ribbon;

internal class SimpleDropDownPane : XRibbonDropDownPane
{
	#region Constructor and overrides

	internal SimpleDropDownPane(XRibbonDropDownBase downBase) : base(downBase)
	{
		// scroll buttons
		_stack = new DropDownScrollPanel(downBase);
		// These scroll settings match ComboDropDownPane.
		_stack.ForceScrollButtons = false;
		_stack.ScrollStep = 5;
		_stack.ScrollDelay = 200;
		_stack.ScrollInterval = 50;
		_stack.ScrollDelayHover = 200;

		// Scrolling triggers a delayed mouse-hover update in the keyboard handler.
		_stack.ScrollablePanel.ScrollPositionChanged += new EventHandler(ScrollablePanel_ScrollPositionChanged);

		_contentPanel = new ColumnPanel();
		_arrowPrevGlyph = new RowPanel();
		_arrowNextGlyph = new RowPanel();

		// The default button contents are replaced by glyph panels, styled in ApplyStyleSet.
		_stack.ButtonPrevious.Children.Clear();
		_stack.ButtonPrevious.Children.Add(_arrowPrevGlyph);
		_stack.ButtonNext.Children.Clear();
		_stack.ButtonNext.Children.Add(_arrowNextGlyph);

		Children.Add(_stack);

		_stack.ContentElement = _contentPanel;
	}

	internal ElementList ContentItems
	{
		get { return _contentPanel.Children; }
	}

	/// <summary>
	/// MinimumHeight and PreferredHeight only store values; this pane does not read them itself.
	/// </summary>
	internal int MinimumHeight
	{
		get { return _minHeight; }
		set { _minHeight = value; }
	}

	internal int PreferredHeight
	{
		get { return _maxHeight; }
		set { _maxHeight = value; }
	}

	internal DropDownScrollPanel ScrollStack
	{
		get { return _stack; }
	}

	internal ScrollablePanel ScrollSurface
	{
		get { return _stack.ScrollablePanel; }
	}

	internal ColumnPanel ContentColumn
	{
		get { return _contentPanel; }
	}

	internal long StateBits
	{
		get { return _lastPainted; }
		set { _lastPainted = value; }
	}

	internal override ElementList GetItemList(ItemListType lType)
	{
		// Only Items is served; other list types return null.
		return lType == ItemListType.Items ? ContentItems : null;
	}

	protected override bool UpdateStyle(DynamicStyle style, Element sender)
	{
		RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		StyleColorSet cs = rs.ColorSet;
		switch (style.Name)
		{
			case "StackScrollButton":
				// An unscaled one-pixel border; a hot button also gets the hot background brush.
				style.Border = new Thickness(1);
				if (sender.IsHot)
				{
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxHotBorder);
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
				}
				else
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxBorder);
				return true;
			case "StackScrollArrowVPrev":
				// The arrow color follows the hot state of its own button.
				style.BackImage = rs.GlyphSet.GetColored(
					StyleGlyph.SmallArrowUp,
					_stack.ButtonPrevious.IsHot ? cs[StyleColor.TextHot] : cs[StyleColor.ControlText],
					false);
				return true;
			case "StackScrollArrowVNext":
				style.BackImage = rs.GlyphSet.GetColored(
					StyleGlyph.SmallArrowDown,
					_stack.ButtonNext.IsHot ? cs[StyleColor.TextHot] : cs[StyleColor.ControlText],
					false);
				return true;
			// Unknown style names return false, so the caller does not treat them as handled here.
			default:
				return false;
		}
	}

	internal override void ApplyStyleSet(XStyleSet ss)
	{
		RibbonStyle rs = ss.CurrentRibbonStyle;
		Style = ss[XDropDownStyles.Panel];

		_stack.Style = ss[XMenuStyles.ScrollableStack];
		_contentPanel.Style = ss[XDropDownStyles.Panel];

		// Each item refreshes itself.
		foreach (object element in ContentItems)
		{
			// Items that are not XRibbonElement are skipped.
			XRibbonElement item = element as XRibbonElement;
			if (item != null)
				item.ApplyStyleSet(ss);
		}

		Style mabPress = ss[XMenuStyles.StackScrollButton];
		// set the button styles
		_stack.ButtonPrevious.Style = mabPress;
		_stack.ButtonNext.Style = mabPress;
		// The button size is the StackScrollButtonHeight constant scaled to device units.
		_stack.ButtonSize = HostRibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StackScrollButtonHeight]);

		// set the arrow styles
		_arrowPrevGlyph.Style = ss[XMenuStyles.StackScrollArrowVPrev];
		_arrowPrevGlyph.Size = _arrowPrevGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));

		_arrowNextGlyph.Style = ss[XMenuStyles.StackScrollArrowVNext];
		_arrowNextGlyph.Size = _arrowNextGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
	}

	#endregion

	private RowPanel _arrowPrevGlyph;
	private RowPanel _arrowNextGlyph;
	private int _minHeight;
	private int _maxHeight;
	private readonly DropDownScrollPanel _stack;
	private readonly ColumnPanel _contentPanel;
	private long _lastPainted;

	private void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
	{
		// The cast yields null when the ribbon control has no keyboard host, and then nothing
		// happens.
		var keyboardHost = OwnerDropDown.RibbonItem.RibbonControl as IRibbonKeyboardHost;
		if (keyboardHost != null)
		{
			keyboardHost.KeyHandler.DelayedMouseHover(true, false);
		}
	}
}
