/*
 * Builds a drop-down pane that shows its items in a vertical column inside a scrolling stack with
 * previous and next arrow buttons, plus a resize grip panel placed below or above that stack. The
 * constructor creates and nests the parts. ApplyStyleSet then gives them styles and sizes from the
 * current ribbon style, and hides the grip when the owner drop-down cannot be resized. UpdateStyle
 * fills in the hot-dependent borders and glyph colors for the style names those parts use. The
 * minimum height stored here is read by ComboResizeGripPanel while the user drags the grip.
 */
using System;
using C1.Framework;
using C1.Win.Ribbon;

#region DropDownPane classes

internal class ComboDropDownPane : XRibbonDropDownPane
{
	internal ComboDropDownPane(XRibbonDropDownBase downBase) : base(downBase)
	{
		// scroll buttons
		_stack = new DropDownScrollPanel(downBase);
		// Scroll settings; the horizontal QatShevronPane uses the same delays and interval but a
		// step of 25.
		_stack.ForceScrollButtons = false;
		_stack.ScrollStep = 5;
		_stack.ScrollDelay = 200;
		_stack.ScrollInterval = 50;
		_stack.ScrollDelayHover = 200;

		// Every change of scroll position asks the ribbon's keyboard handler for a delayed
		// mouse-hover update.
		_stack.ScrollablePanel.ScrollPositionChanged += new EventHandler(ScrollablePanel_ScrollPositionChanged);
		_contentPanel = new ColumnPanel();
		_resizeGrip = new ComboResizeGripPanel(this);

		_resizeHandle = new RowPanel();
		_arrowPrevGlyph = new RowPanel();
		_arrowNextGlyph = new RowPanel();

		// The default button contents are replaced by glyph panels, whose styles and sizes are
		// assigned later in ApplyStyleSet.
		_stack.ButtonPrevious.Children.Clear();
		_stack.ButtonPrevious.Children.Add(_arrowPrevGlyph);
		_stack.ButtonNext.Children.Clear();
		_stack.ButtonNext.Children.Add(_arrowNextGlyph);

		// Adding the stack before the grip puts the grip at the bottom, which matches the default
		// false value of _isResizeGripTop; GripOnTop rebuilds this order.
		Children.Add(_stack);

		_stack.ContentElement = _contentPanel;

		// resize grip
		Children.Add(_resizeGrip);

		_resizeGrip.Children.Add(_resizeHandle);
	}

	internal ElementList ContentItems
	{
		get { return _contentPanel.Children; }
	}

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

	// The names the popups use for the parts: the scrolled panel, the content column, the pane itself, the heights.
	internal ScrollablePanel ScrollPanel => ScrollSurface;
	internal ColumnPanel ContentPanel => _contentPanel;
	internal ColumnPanel Content => _contentPanel;
	internal Element RootPanel => this;
	/// <summary>
	/// ControlHeight shares _minHeight with MinimumHeight, and PanelHeight shares _maxHeight with
	/// PreferredHeight, so setting either name changes the other.
	/// </summary>
	internal int ControlHeight { get => _minHeight; set => _minHeight = value; }
	internal int PanelHeight { get => _maxHeight; set => _maxHeight = value; }

	internal ComboResizeGripPanel GripPanel
	{
		get { return _resizeGrip; }
	}

	/// <summary>
	/// Whether the resize grip is at the top.
	/// </summary>
	internal bool GripOnTop
	{
		get { return _isResizeGripTop; }
		set
		{
			// Children are rebuilt only on a real change, with the grip placed before or after the
			// stack. ApplyStyles runs again so that the grip's top or bottom panel style matches
			// its new position.
			if (_isResizeGripTop != value)
			{
				Children.Clear();
				_isResizeGripTop = value;
				if (value)
				{
					Children.Add(_resizeGrip);
					Children.Add(_stack);
				}
				else
				{
					Children.Add(_stack);
					Children.Add(_resizeGrip);
				}
				ApplyStyles();
			}
		}
	}

	internal long StateBits
	{
		get { return _lastPainted; }
		set { _lastPainted = value; }
	}

	/// <summary>
	/// Only the Items list type is served; every other type returns null.
	/// </summary>
	internal override ElementList GetItemList(ItemListType lType)
	{
		if (lType== ItemListType.Items)
			return ContentItems;
		return null;
	}

	protected override bool UpdateStyle(DynamicStyle style, Element sender)
	{
		RibbonStyle rs = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		StyleColorSet cs = rs.ColorSet;
		switch (style.Name)
		{
			// combo down pane
			case "StackScrollButton":
				// The one-pixel border is scaled to device units here, while the simple and QAT
				// panes use an unscaled Thickness(1).
				style.Border = (Thickness)HostRibbonItem.LogicalToDeviceUnits(1);
				if (sender.IsHot)
				{
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxHotBorder);
					style.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
				}
				else
					style.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxBorder);
				return true;
			case "StackScrollArrowVPrev":
				// The glyph color follows the button's hot state, so the arrow is drawn in TextHot
				// while the pointer is over it.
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
			case "ComboGripHandle":
				// Unlike the arrows, which pass false, the gripper glyph is mirrored according to
				// the style's RightToLeft.
				style.BackImage = rs.GlyphSet.GetColored(StyleGlyph.PopupResizeGripper,
					rs.ColorSet[StyleColor.MenuResizeGripper], style.RightToLeft);
				return true;
		}
		// False tells the caller that this pane does not handle the style name.
		return false;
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
			// Elements that are not XRibbonElement are skipped and keep their current style.
			XRibbonElement item = element as XRibbonElement;
			if (item != null)
				item.ApplyStyleSet(ss);
		}

		Style mabPress = ss[XMenuStyles.StackScrollButton];
		// set the button styles
		_stack.ButtonPrevious.Style = mabPress;
		_stack.ButtonNext.Style = mabPress;
		_stack.ButtonSize = HostRibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StackScrollButtonHeight]);

		// set the arrow styles
		_arrowPrevGlyph.Style = ss[XMenuStyles.StackScrollArrowVPrev];
		_arrowPrevGlyph.Size = _arrowPrevGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));

		_arrowNextGlyph.Style = ss[XMenuStyles.StackScrollArrowVNext];
		_arrowNextGlyph.Size = _arrowNextGlyph.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

		// A grip that is not resizable, or a drop-down with MenuResizeOnly set, hides the grip and
		// returns before the grip and handle styles are assigned.
		if (!OwnerDropDown.IsResizable || OwnerDropDown.MenuResizeOnly)
		{
			_resizeGrip.Visible = false;
			return;
		}
		_resizeGrip.Style = _isResizeGripTop
			? ss[XDropDownStyles.ComboGripTopPanel]
			: ss[XDropDownStyles.ComboGripPanel];
		_resizeGrip.Height = HostRibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.GripPanelHeight]);

		_resizeHandle.Style = ss[XDropDownStyles.ComboGripHandle];
		// The handle takes the raw gripper glyph size, while the arrow panels inflate their glyph
		// size by their style.
		_resizeHandle.Size = rs.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);

		_resizeGrip.Visible = true;
	}

	#region Resize

	private RowPanel _arrowPrevGlyph;
	private RowPanel _arrowNextGlyph;
	private RowPanel _resizeHandle;

	private readonly DropDownScrollPanel _stack;
	private readonly ColumnPanel _contentPanel;

	private readonly ComboResizeGripPanel _resizeGrip;

	private bool _isResizeGripTop;
	private int _minHeight;
	private int _maxHeight;
	private long _lastPainted;

	private void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
	{
		var keyboardHost = OwnerDropDown.RibbonItem.RibbonControl as IRibbonKeyboardHost;
		if (keyboardHost != null)
		{
			keyboardHost.KeyHandler.DelayedMouseHover(true, false);
		}
	}

	#endregion
}

#endregion
