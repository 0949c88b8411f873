/*
 * Builds and styles a gallery drop-down as a stack of panels: a filter header, a separator, the
 * scrolling item area, a separator, a column of extra items and a resize grip row, which can be
 * moved to the front of the stack. ApplyStyleSet assigns styles and shows or hides each section
 * depending on whether the group filter is active, whether extra items exist and whether resizing
 * is allowed. Scrolling to the selected item takes two passes: setting ScrollToFocusedItem makes
 * the next Layout scroll it into view and mark focus as pending, and the Render after that moves
 * keyboard focus. GalleryResizeGrip records the form, host and scroll sizes when the left button
 * goes down, then applies clamped mouse deltas to all of them on each move. GroupPopupPane shows a
 * single group and styles it.
 */
using System.Collections;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class GalleryDropDownPane : XRibbonDropDownPane
{
	/// <summary>
	/// Arrow glyph elements placed inside the scroll bar's line buttons; UpdateStyle tells them
	/// apart by reference to pick the up or down glyph.
	/// </summary>
	private ValueElement _lineUpArrow;
	private ValueElement _lineDownArrow;
	private GalleryResizeGrip _grip;
	/// <summary>
	/// True when the grip row is the first child; it also selects the gripper glyph, grip panel
	/// style and resize cursor.
	/// </summary>
	private bool _isTopGroup;
	/// <summary>
	/// Set by Layout when a scroll to the selected item was requested, and cleared by the next
	/// Render once it has tried to move focus.
	/// </summary>
	private bool _focusPending;
	private readonly GalleryFilterDropDown _itemHost;
	/// <summary>
	/// Lower limits, in host pixels, that GalleryResizeGrip clamps the host height and width to
	/// while dragging.
	/// </summary>
	private int _minHeight;
	private int _minWidth;
	private readonly ScrollBarPanel _scrollPanel;
	private readonly RowPanel _topSepPanel;
	private readonly RowPanel _bottomSepPanel;
	private readonly ColumnPanel _extraItemsPanel;
	private readonly RowPanel _bottomGripPanel;
	private readonly XRibbonGallery _ownerGal;
	private readonly RowPanel _header;
	private long _time;
	/// <summary>
	/// One-shot request read and cleared by the next Layout.
	/// </summary>
	private bool _scrollToSelectedItem;

	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	internal GalleryDropDownPane(XRibbonGallery owner)
		: base(owner)
	{
		_ownerGal = owner;
		_header = new RowPanel();
		_itemHost = new GalleryFilterDropDown(owner.RibbonItem);

		this._header.Children.Add(ItemHost);

		_scrollPanel = new ScrollBarPanel();
		_lineUpArrow = new ValueElement();
		_lineDownArrow = new ValueElement();
		_topSepPanel = new RowPanel();
		_bottomSepPanel = new RowPanel();
		_extraItemsPanel = new ColumnPanel();
		_bottomGripPanel = new RowPanel();
		_grip = new GalleryResizeGrip(this);
		_bottomGripPanel.Children.Add(_grip);

		// Child order sets the stacking order; GripAtTop rebuilds this same sequence with the grip
		// row moved to the front.
		base.Children.Add(_header);
		base.Children.Add(_bottomSepPanel);
		base.Children.Add(_scrollPanel);
		base.Children.Add(_topSepPanel);
		base.Children.Add(_extraItemsPanel);
		base.Children.Add(_bottomGripPanel);

		// The arrows sit inside the line buttons, so UpdateStyle can read the button's hot and
		// pressed state through the arrow's Parent.
		ScrollBarElement scrollBar = _scrollPanel.ScrollBarVertical;
		scrollBar.LineUpButton.Children.Add(_lineUpArrow);
		scrollBar.LineDownButton.Children.Add(_lineDownArrow);
	}

	internal GalleryFilterDropDown ItemHost
	{
		get { return _itemHost; }
	}

	internal int MinWidth
	{
		get { return _minWidth; }
		set { _minWidth = value; }
	}
	internal int MinHeight
	{
		get { return _minHeight; }
		set { _minHeight = value; }
	}

	internal ElementList GalleryItems
	{
		get { return _ownerGal.ItemList; }
	}
	internal ElementList ExtraItems
	{
		get { return this._extraItemsPanel.Children; }
	}
	internal ScrollBarPanel ScrollContainer
	{
		get { return _scrollPanel; }
	}
	internal ScrollablePanel ItemScroller
	{
		get { return ScrollContainer.ScrollablePanel; }
	}
	/// <summary>
	/// Returns the separator that sits between the scroll area and the extra items column.
	/// </summary>
	internal RowPanel ItemsSeparator
	{
		get { return _topSepPanel; }
	}
	/// <summary>
	/// Returns the separator that sits between the filter header and the scroll area.
	/// </summary>
	internal RowPanel TopSeparator
	{
		get { return _bottomSepPanel; }
	}
	internal ColumnPanel ItemsColumn
	{
		get { return _extraItemsPanel; }
	}
	internal RowPanel GripRow
	{
		get { return _bottomGripPanel; }
	}
	internal XRibbonGallery OwnerGallery
	{
		get { return _ownerGal; }
	}
	internal RowPanel HeaderRow
	{
		get { return this._header; }
	}
	internal long StateStamp
	{
		get { return _time; }
		set { _time = value; }
	}
	/// <summary>
	/// Changing the value clears all six panels and adds them back in the new order; assigning the
	/// current value does nothing.
	/// </summary>
	internal bool GripAtTop
	{
		get { return _isTopGroup; }
		set
		{
			if (_isTopGroup != value)
			{
				Children.Clear();
				_isTopGroup = value;
				if (value)
				{
					Children.Add(_bottomGripPanel);
					Children.Add(_header);
					Children.Add(_bottomSepPanel);
					Children.Add(_scrollPanel);
					Children.Add(_topSepPanel);
					Children.Add(_extraItemsPanel);
				}
				else
				{
					Children.Add(_header);
					Children.Add(_bottomSepPanel);
					Children.Add(_scrollPanel);
					Children.Add(_topSepPanel);
					Children.Add(_extraItemsPanel);
					Children.Add(_bottomGripPanel);
				}
				// Calls the base class method explicitly; the ApplyStyles declared with new below
				// only resyncs the filter check state.
				base.ApplyStyles();
			}
		}
	}
	internal bool ScrollToFocusedItem
	{
		get { return _scrollToSelectedItem; }
		set { _scrollToSelectedItem = value; }
	}
	/// <summary>
	/// Hides the base method rather than overriding it, so which code runs depends on the static
	/// type of the reference used to call it.
	/// </summary>
	internal new void ApplyStyles()
	{
		ItemHost.SyncFilterCheckState();
	}
	/// <summary>
	/// Every gallery item is copied as is; extra items go through RibbonUtil.CollectVisibleElements
	/// instead.
	/// </summary>
	internal override ArrayList GetAllItems()
	{
		ArrayList arr = new ArrayList();
		arr.AddRange(_ownerGal.ItemList);
		RibbonUtil.CollectVisibleElements(arr, GetItemList(ItemListType.ExtraItems));
		return arr;
	}
	/// <summary>
	/// Any list type other than Items or ExtraItems yields null.
	/// </summary>
	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return GalleryItems;
			case ItemListType.ExtraItems:
				return ExtraItems;
		}
		return null;
	}
	/// <summary>
	/// Dispatches on the dynamic style's name and returns true when the style was filled in here;
	/// unknown names return false and leave the style unchanged.
	/// </summary>
	protected override bool UpdateStyle(DynamicStyle style, Element elem)
	{
		RibbonStyle set = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		switch (style.Name)
		{
			case "ScrollArrow":
				if (elem.IsEnabled)
				{
					StyleGlyph glyph;
					if (elem == _lineUpArrow)
						glyph = StyleGlyph.ScrollArrowUp;
					else glyph = StyleGlyph.ScrollArrowDown;
					Color color = set.ColorSet[StyleColor.ScrollBarArrow];
					// Pressed takes priority over hot, and both are read from the button that
					// holds the arrow, not from the arrow itself.
					if (elem.Parent.IsPressed)
					{
						color = set.ColorSet[StyleColor.ScrollBarArrowPressed];
					}
					else if (elem.Parent.IsHot)
					{
						color = set.ColorSet[StyleColor.ScrollBarArrowHot];
					}
					style.BackImage = set.GlyphSet.GetColored(glyph, color, style.RightToLeft);
				}
				break;
			case "ScrollBarButtonUp":
			case "ScrollBarButtonDown":
				if (elem.IsEnabled)
				{
					// A one logical-unit border, scaled to device pixels for the host's DPI.
					style.Border = (Thickness)HostRibbonItem.LogicalToDeviceUnits(1);
					StyleColor color;
					if (elem.IsPressed)
					{
						color = StyleColor.ScrollBarButtonPressedBorder;
						style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarButtonPressed);
					}
					else
					{
						if (elem.IsHot)
						{
							color = StyleColor.ScrollBarButtonHotBorder;
							style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarButtonHot);
						}
						else
						{
							color = StyleColor.ScrollBarButtonBorder;
							style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarButton);
						}
					}
					style.BorderBrush = set.ColorSet.GetBrush(color);
				}
				break;
			case "ScrollBarThumb":
				if (elem.IsEnabled)
				{
					style.Border = (Thickness)HostRibbonItem.LogicalToDeviceUnits(1);
					StyleColor color;
					if (elem.IsPressed)
					{
						color = StyleColor.ScrollBarThumbPressedBorder;
						style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarThumbPressed);
					}
					else
					{
						if (elem.IsHot)
						{
							color = StyleColor.ScrollBarThumbHotBorder;
							style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarThumbHot);
						}
						else
						{
							color = StyleColor.ScrollBarThumbBorder;
							style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarThumb);
						}
					}
					style.BorderBrush = set.ColorSet.GetBrush(color);
				}
				break;
			// The track brush is set only while the thumb is enabled; otherwise the style is left
			// as it was.
			case "ScrollBarPage":
				if (ScrollContainer.ScrollBarVertical.Thumb.IsEnabled)
				{
					style.BackBrushProvider = set.BrushSet.CreateProvider(StyleBrush.ScrollBarTrack);
				}
				break;
			case "GripHandle":
				// The gripper glyph follows the grip position so its drawing matches the edge
				// being dragged.
				style.BackImage = set.GlyphSet.GetColored(_isTopGroup ? StyleGlyph.GalleryTopGripper : StyleGlyph.GalleryBottomGripper, set.ColorSet[StyleColor.GalleryResizeGripper], style.RightToLeft);
				break;
			default:
				return false;
		}
		return true;
	}
	/// <summary>
	/// Assigns a style from the set to every panel, scroll bar part and item, and decides which
	/// optional sections are visible.
	/// </summary>
	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonStyle set = styleSet.CurrentRibbonStyle;
		base.Style = styleSet[XDropDownStyles.Panel];
		ScrollContainer.Style = styleSet[XDropDownStyles.Panel];
		ScrollBarElement scrollBar = ScrollContainer.ScrollBarVertical;
		scrollBar.ProportionalThumb = true;
		scrollBar.Style = styleSet[XDropDownStyles.ScrollBar];
		_lineUpArrow.Style = styleSet[XDropDownStyles.ScrollArrow];
		_lineDownArrow.Style = styleSet[XDropDownStyles.ScrollArrow];
		scrollBar.LineUpButton.Style = styleSet[XDropDownStyles.ScrollBarButtonUp];
		scrollBar.LineDownButton.Style = styleSet[XDropDownStyles.ScrollBarButtonDown];
		scrollBar.PageUpButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
		scrollBar.PageDownButton.Style = styleSet[XDropDownStyles.ScrollBarPage];
		scrollBar.Thumb.Style = styleSet[XDropDownStyles.ScrollBarThumb];
		// Clearing the image leaves the thumb drawn only by the brush and border that UpdateStyle
		// sets.
		scrollBar.Thumb.Image = null;
		foreach (Element elem in GalleryItems)
		{
			XRibbonElement gpe = elem as XRibbonElement;
			if (gpe != null)
			{
				gpe.ApplyStyleSet(styleSet);
			}
		}
		// The header and the separator under it are shown only while the group filter is active.
		if (!OwnerGallery.GroupFilterActive)
		{
			this._header.Visible = false;
			this._bottomSepPanel.Visible = false;
		}
		else
		{
			this._header.Visible = true;
			this._header.Style = styleSet[XDropDownStyles.Panel];
			ItemHost.ApplyStyles(styleSet);
			this._bottomSepPanel.Style = styleSet[XDropDownStyles.PanelSeparator];
			this._bottomSepPanel.Height = HostRibbonItem.LogicalToDeviceUnits(3);
			this._bottomSepPanel.Visible = true;
		}
		// With no extra items, both the column and the separator above it are hidden.
		if (!_extraItemsPanel.HasChildren)
		{
			_extraItemsPanel.Visible = false;
			_topSepPanel.Visible = false;
		}
		else
		{
			_extraItemsPanel.Style = styleSet[XDropDownStyles.Panel];
			_extraItemsPanel.Visible = true;
			_topSepPanel.Style = styleSet[XDropDownStyles.PanelSeparator];
			_topSepPanel.Height = HostRibbonItem.LogicalToDeviceUnits(3);
			_topSepPanel.Visible = true;

			foreach (Element elem in ExtraItems)
			{
				XRibbonElement xelem = elem as XRibbonElement;
				if (xelem != null)
				{
					xelem.ApplyStyleSet(styleSet);
				}
			}
		}
		// Returning early leaves the grip's style, cursor and size untouched while resizing is
		// disallowed.
		if (!_ownerGal.ResizingAllowed)
		{
			_bottomGripPanel.Visible = false;
			return;
		}
		// Cloned so that setting Cursor below does not change the style shared through the style
		// set.
		_grip.Style = styleSet[XGalleryStyles.GripHandle].Clone();
		if (_isTopGroup)
		{
			_bottomGripPanel.Style = styleSet[XGalleryStyles.TopGripPanel];
			// The cursor diagonal matches the dragged corner: top-right for a top grip (NESW),
			// bottom-right for a bottom grip (NWSE), mirrored to the left corners in right-to-left
			// layout.
			_grip.Style.Cursor = RightToLeft ? Cursors.SizeNWSE : Cursors.SizeNESW;
		}
		else
		{
			_bottomGripPanel.Style = styleSet[XGalleryStyles.GripPanel];
			_grip.Style.Cursor = RightToLeft ? Cursors.SizeNESW : Cursors.SizeNWSE;
		}

		// The grip is sized to the gripper glyph, enlarged by the style through Inflate.
		_grip.Size = _grip.Style.Inflate(set.GlyphSet.GetSize(_isTopGroup ?
			StyleGlyph.GalleryTopGripper : StyleGlyph.GalleryBottomGripper));
		_bottomGripPanel.Height = -1;
		_bottomGripPanel.Visible = true;
	}
	/// <summary>
	/// After the base layout, consumes a pending scroll request, then sizes the arrow glyphs to
	/// match the line buttons that the layout just sized.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	public override void Layout(Graphics g)
	{
		base.Layout(g);

		if (_scrollToSelectedItem)
		{
			// Focus is moved later, in Render, once the scrolled layout has been drawn.
			_focusPending = true;
			_scrollToSelectedItem = false;
			if (OwnerGallery.SelectedItem != null)
			{
				ItemScroller.ScrollIntoView(OwnerGallery.SelectedItem);
			}
		}

		ScrollBarElement sb = ScrollContainer.ScrollBarVertical;
		_lineUpArrow.Size = sb.LineUpButton.Size;
		_lineDownArrow.Size = sb.LineDownButton.Size;
	}
	/// <summary>
	/// After drawing, makes one focus attempt if one is pending: the items panel is asked first,
	/// and only when it returns false is a Control target focused directly.
	/// </summary>
	public override void Render(Graphics g, Rectangle rect)
	{
		base.Render(g, rect);
		if (_focusPending && OwnerGallery.HasItemsPanel)
		{
			_focusPending = false;
			object focusItem = OwnerGallery.FocusTarget;
			if (focusItem != null && !_ownerGal.ItemsPanel.FocusItem(focusItem))
			{
				Control ctrl = focusItem as Control;
				if (ctrl != null)
					ctrl.Focus();
			}
		}
	}
}

/// <summary>
/// Resize handle that drags the drop-down form edges; all deltas are measured against values
/// recorded when the left button went down.
/// </summary>
internal class GalleryResizeGrip : RowPanel
{
	private GalleryDropDownPane _galleryPanel;
	private Point _start;
	private int _top;
	private int _left;
	private int _height;
	private int _width;
	private int _hostHeight;
	private int _hostWidth;
	private int _scrollHeight;
	private int _scrollWidth;
	private int _contentWidth;
	private int _contentHeight;
	private bool _inDrag;

	internal GalleryResizeGrip(GalleryDropDownPane galPanel)
	{
		_galleryPanel = galPanel;
		HitTestable = true;
	}

	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	public override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button == MouseButtons.Left)
		{
			DropDownForm dropDown = _galleryPanel.OwnerDropDown._dropDownForm;
			XView host = _galleryPanel.HostControl as XView;
			if (dropDown != null && host != null)
			{
				// Clears the form's region so the resized form is not clipped during the drag;
				// mouse up calls UpdateLayoutRegion.
				dropDown.Region = null;
				// Stored in screen coordinates because moving the form during a top-grip drag also
				// moves the host, which would shift client coordinates.
				_start = host.PointToScreen(e.Location);
				_top = dropDown.Top;
				_left = dropDown.Left;
				_height = dropDown.Height;
				_width = dropDown.Width;
				_hostHeight = host.Height;
				_hostWidth = host.Width;
				_scrollHeight = _galleryPanel.ScrollContainer.Height;
				_scrollWidth = _galleryPanel.ScrollContainer.Width;
				_contentWidth = _galleryPanel.ScrollContainer.ContentElement.Width;
				_contentHeight = _galleryPanel.ScrollContainer.ContentElement.Height;
				// Stays set for the whole drag and is cleared in OnMouseUp.
				dropDown.IsRepositioning = true;
				_inDrag = true;
			}
		}
	}
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	public override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == MouseButtons.Left)
		{
			DropDownForm dropDown = _galleryPanel.OwnerDropDown._dropDownForm;
			if (dropDown != null)
			{
				dropDown.IsRepositioning = false;
				dropDown.UpdateLayoutRegion();
			}
			_inDrag = false;
		}
	}
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
	public override void OnMouseLostCapture(MouseEventArgs e)
	{
		// Losing capture ends the drag the same way a button release does.
		OnMouseUp(e);
	}

	public override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		ResizeForm(e);
	}
	/// <summary>
	/// Resizes only while a drag is active. Example, bottom grip, left to right: a start of
	/// (100,200) and a mouse at (130,250) give xDelta 30 and yDelta 50, so a 300x200 host becomes
	/// 330x250, and the form and scroll container grow by the same amounts.
	/// </summary>
	private void ResizeForm(MouseEventArgs e)
	{
		if (_inDrag)
		{
			DropDownForm dropDown = _galleryPanel.OwnerDropDown._dropDownForm;
			XView host = _galleryPanel.HostControl as XView;

			if (dropDown != null && host != null)
			{
				bool rtl = _galleryPanel.OwnerDropDown.IsRightToLeft;
				var hostControlScreenPoint = host.PointToScreen(e.Location);
				int xDelta = hostControlScreenPoint.X - _start.X;
				int yDelta = hostControlScreenPoint.Y - _start.Y;

				if (rtl)
				{
					// In right-to-left layout the grip is on the left, so dragging left must
					// widen; the sign flip makes widening positive, and the form's Left moves by
					// -xDelta so its right edge stays put.
					xDelta = -xDelta;
				}

				// Clamps the width. Example: MinWidth 250, host width 300, xDelta -80 gives 220,
				// which is below 250, so xDelta becomes -50 and the width ends at exactly 250.
				if (_hostWidth + xDelta < _galleryPanel.MinWidth)
				{
					xDelta = _galleryPanel.MinWidth - _hostWidth;
				}

				if (_galleryPanel.GripAtTop)
				{
					// With the grip on top, dragging up (negative yDelta) makes the pane taller.
					// Example: host height 200, MinHeight 120, yDelta 100 gives 100, so yDelta
					// becomes 80 and the height ends at 120.
					if (_hostHeight - yDelta < _galleryPanel.MinHeight)
					{
						yDelta = _hostHeight - _galleryPanel.MinHeight;
					}

					if (!rtl)
					{
						// X is left out of the specified bounds, so the 0 is ignored and the left
						// edge stays; Top moves by yDelta so the bottom edge stays fixed.
						dropDown.SetBounds(0, _top + yDelta, _width + xDelta, _height - yDelta,
							BoundsSpecified.Y | BoundsSpecified.Width | BoundsSpecified.Height);
					}
					else
					{
						dropDown.SetBounds(_left - xDelta, _top + yDelta, _width + xDelta, _height - yDelta, BoundsSpecified.All);
					}
					host.Size = new Size(_hostWidth + xDelta, _hostHeight - yDelta);
					_galleryPanel.ScrollContainer.Height = _scrollHeight - yDelta;
				}
				else
				{
					if (_hostHeight + yDelta < _galleryPanel.MinHeight)
					{
						yDelta = _galleryPanel.MinHeight - _hostHeight;
					}

					if (rtl)
					{
						dropDown.Left = _left - xDelta;
					}

					dropDown.Size = new Size(_width + xDelta, _height + yDelta);
					host.Size = new Size(_hostWidth + xDelta, _hostHeight + yDelta);
					_galleryPanel.ScrollContainer.Height = _scrollHeight + yDelta;
				}
				_galleryPanel.ScrollContainer.Width = _scrollWidth + xDelta;

				// Content width always follows the drag, but content height follows it only when
				// the gallery has an items panel.
				_galleryPanel.ScrollContainer.ContentElement.Width = _contentWidth + xDelta;
				if (_galleryPanel.OwnerGallery.HasItemsPanel)
				{
					_galleryPanel.ScrollContainer.ContentElement.Height = _contentHeight + yDelta;
				}

				_galleryPanel.Width = -1;
			}
		}
	}
}

/// <summary>
/// Popup pane whose item list is its own children and whose first child, when it is an
/// XRibbonGroup, is styled from the same style set.
/// </summary>
internal class GroupPopupPane : XRibbonDropDownPane
{
	internal GroupPopupPane(XRibbonDropDownBase dropdown)
		: base(dropdown)
	{
	}

	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return Children;
		}
		return null;
	}

	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		base.Style = styleSet[XRibbonStyles.GroupPopup];
		XRibbonGroup rg = Children[0] as XRibbonGroup;
		if (rg != null)
			rg.ApplyStyles(styleSet);
	}
}
