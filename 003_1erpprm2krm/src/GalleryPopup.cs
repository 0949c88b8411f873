/*
 * Sizes, places and drives keyboard selection for two ribbon drop-down forms: the expanded gallery
 * popup and the popup that shows a collapsed group. When GalleryPopup becomes visible it collects
 * the visible, enabled gallery items and extra items into one ordered list and listens to their
 * HotChanged events; OnHiding unhooks and clears them again. Arrow keys move one selected element
 * through that list, using each element's Top and Left to find rows and columns, and the
 * SelectedElement setter removes the old highlight before applying the new one. GroupPopup lays
 * the group out at smaller and smaller sizings until it fits the screen width, then anchors itself
 * under its button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using C1.Win.Ribbon;
using C1.Framework;
using DropDownAlignment = C1.Win.Ribbon.DropDownAlignment;

/// <summary>
/// Drop-down form of an XRibbonGallery; _items and _selectedElement only hold data between
/// NotifyVisible and OnHiding.
/// </summary>
internal class GalleryPopup : DropDownForm
{
	#region Private
	private XRibbonGallery _gallery;
	private GalleryDropDownPane _galleryPanel;
	/// <summary>
	/// Set in NotifyVisible when the gallery's drop-down host control implements
	/// IGalleryItemsPanel; Up from the top and Down with nothing selected hand focus to it.
	/// </summary>
	private IGalleryItemsPanel _itemsPanel;
	/// <summary>
	/// Ordered navigation list: gallery items first, then extra items. Row detection compares the
	/// Top of neighbouring entries, so this order drives every arrow-key move.
	/// </summary>
	private List<XRibbonElement> _items = new List<XRibbonElement>();
	/// <summary>
	/// The single element drawn as selected; ShowDropDown clears its highlight and sets this back
	/// to null.
	/// </summary>
	private XRibbonElement _selectedElement;
	private bool _isWidthCached;
	#endregion

	public GalleryPopup(XRibbonGallery owner) : base(owner)
	{
		_gallery = owner;
		// The owner's PaneElement is cast directly, so the gallery must use a GalleryDropDownPane.
		_galleryPanel = (GalleryDropDownPane)owner.PaneElement;

		AcceptsFocus = true;
		RestoreOnClose = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
		UsesStyledBackground = true;
	}

	internal XRibbonElement SelectedElement
	{
		get { return _selectedElement; }
		// Assigning the current element does nothing. Otherwise the old highlight is cleared
		// first, and then only the inner part of the new element is set to the highlighted state.
		set
		{
			if (value != _selectedElement)
			{
				// IsLocked makes item_HotChanged ignore the hot changes caused by this setter; it
				// is released at the end.
				IsLocked = true;
				// Clears the previous element's highlight and nulls the field before the new value
				// is stored.
				ShowDropDown();

				_selectedElement = value;
				if(_selectedElement != null)
				{
					if (_selectedElement is XRibbonGalleryItem)
					{
						XRibbonGalleryItem item = (XRibbonGalleryItem)_selectedElement;
						XRibbonElement.SetState(item.ContentElement, true);

						// Keyboard selection can land on an item that is scrolled out of view, so
						// it is scrolled into view here.
						_galleryPanel.ItemScroller.ScrollIntoView(_selectedElement);
					}
					else if (_selectedElement is XRibbonButton)
					{
						XRibbonButton btn = (XRibbonButton)_selectedElement;
						XRibbonElement.SetState(btn.Button, true);
					}
					else if (_selectedElement is XRibbonSplitButton)
					{
						XRibbonSplitButton btn = (XRibbonSplitButton)_selectedElement;
						XRibbonElement.SetState(btn.ButtonPanel, true);
					}
					else if (_selectedElement is RibbonComboBoxElement)
					{
						// RibbonComboBoxElement is tested before XRibbonDropDownBase and is cast
						// to that type here; if the order were reversed, its image cell would
						// never be marked hot.
						XRibbonElement.SetState(((XRibbonDropDownBase)_selectedElement).BackgroundElement, true);
						((RibbonComboBoxElement)_selectedElement).ImageCellPanel.IsHot = true;
					}
					else if (_selectedElement is XRibbonDropDownBase)
					{
						XRibbonElement.SetState(((XRibbonDropDownBase)_selectedElement).BackgroundElement, true);
					}
				}
					
				IsLocked = false;
			}
		}
	}

	/// <summary>
	/// Clearing the field first makes the setter's equality check fail, so selElement is
	/// highlighted even if it is already selected. The old highlight is not reset, because
	/// ShowDropDown then finds a null selection. HandleEscape calls this on a parent GalleryPopup.
	/// </summary>
	internal void SelectElement(XRibbonElement selElement)
	{
		_selectedElement = null;
		SelectedElement = selElement;
	}

	internal bool IsWidthCached
	{
		get { return _isWidthCached; }
		set { _isWidthCached = value; }
	}

	#region Protected

	protected override Image PopupBackgroundImage
	{
		get
		{
			IRibbonControl r = OwnerDropDown.RibbonItem.RibbonControl;
			return base.PopupBackgroundImage;
		}
	}

	/// <summary>
	/// Prepares for PositionPopup: turns the vertical scrollbar on, scrolls back to the top, sets
	/// the scroll panel and pane sizes to -1 and refits the items. Unlike GroupPopup's override, it
	/// returns false and leaves x, y, width and height unchanged.
	/// </summary>
	protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle rectWorkScreen)
	{
		ScrollBarPanel scrollPanel = _galleryPanel.ScrollContainer;
		scrollPanel.ScrollBars = ScrollBars.Vertical;
		scrollPanel.ScrollablePanel.ScrollPosition = Point.Empty;

		scrollPanel.Width = -1;
		_galleryPanel.Width = -1;
		_galleryPanel.Height = -1;

		_gallery.SizeItemsToFit();

		return false;
	}

	/// <summary>
	/// Works out the popup's height, its width (including any scrollbar) and its screen position
	/// relative to rectWorkScreen, then tells the pane whether it opened upward.
	/// </summary>
	protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle rectWorkScreen)
	{
		ScrollBarPanel scrollPanel = _galleryPanel.ScrollContainer;

		// extraHeight adds up the rows outside the scrolling area: the header row and its
		// separator when a group filter is active, the extra-items column and its separator, and
		// the grip row.
		int extraHeight = 0;
		if (_gallery.GroupFilterActive)
			extraHeight += _galleryPanel.TopSeparator.Height + _galleryPanel.HeaderRow.Height;
		if (_galleryPanel.ItemsColumn.HasChildren)
			extraHeight += _galleryPanel.ItemsSeparator.Height + _galleryPanel.ItemsColumn.Height;
		if (_galleryPanel.GripRow.Visible)
			extraHeight += _galleryPanel.GripRow.Height;

		Rectangle itemBounds = rectWorkScreen;
		Rectangle screen = Screen.FromRectangle(itemBounds).WorkingArea;

		bool toTop = false;
		bool rightAligned = _gallery.IsRightToLeft;

		// Height budget: the content height, capped by MaxDropDownHeight in device units, and
		// never less than one item height.
		int maxAvailHeight = LogicalToDeviceUnits(_gallery.MaxDropDownHeight);
		int maxHeight = _gallery.ContentHeight;
		int itemHeight = LogicalToDeviceUnits(_gallery.ItemSize.Height);
		if(maxHeight < itemHeight)
			maxHeight = itemHeight;
		int maxWidth = _gallery.ContentWidth;
		int margin = LogicalToDeviceUnits(4);

		int scrollX;

		if (_gallery.ScrollLayout)
		{
			// In scroll layout the minimum height matches the gallery itself. Example at 96 DPI:
			// gallery height 100, margin 4 and padding 3 give 100 - 4 - 6 = 90, capped by the
			// maximum drop-down height.
			int availHeight = _gallery.Height - margin;
			availHeight -= LogicalToDeviceUnits(_gallery.StyleSet.CurrentRibbonStyle.ConstSet[StyleConst.ExpandedGalleryPadding]) * 2;

			_galleryPanel.MinHeight = extraHeight + Math.Min(maxAvailHeight, availHeight);
		}
		else
		{
			if(_gallery.IsMediumSize)
				_galleryPanel.MinHeight = extraHeight + LogicalToDeviceUnits(_gallery.StyleSet.CurrentRibbonStyle.ConstSet[StyleConst.ExpandedMediumGalleryHeight] - 4);
			else
				_galleryPanel.MinHeight = extraHeight + LogicalToDeviceUnits(_gallery.StyleSet.CurrentRibbonStyle.ConstSet[StyleConst.ExpandedGalleryHeight] - 4);
		}
		// Example: extraHeight 30, MaxDropDownHeight 400 and content height 600 give height 430.
		// The scroll area of 400 is shorter than 600, so the scrollbar branch below is taken.
		height = extraHeight + Math.Min(maxAvailHeight, maxHeight);

		scrollX = maxWidth;
		// The popup is at least as wide as the content, and scrollX keeps the matching scroll
		// width.
		if (scrollX < width) scrollX = width; else width = scrollX;

		scrollPanel.Height = height - extraHeight;
		scrollPanel.Width = width;

		// The margin is added only after the scroll panel has been sized, so the panel itself
		// excludes it.
		width += margin;
		height += margin;

		int vsWidth = LogicalToDeviceUnits(1);

		// height - extraHeight - margin is the scroll area's height again; a scrollbar is needed
		// when it is shorter than the content or when the grip row is shown.
		if (_galleryPanel.GripRow.Visible || height - extraHeight - margin < maxHeight)
		{
			if (_gallery.HasItemsPanel)
			{
				// With an items panel the bar is not forced, and the content element is widened to
				// keep one extra pixel beside the bar; without one, the bar is forced on.
				scrollPanel.ForceScrollBars = false;
				scrollX += scrollPanel.ScrollBarVertical.Width + LogicalToDeviceUnits(1);

				scrollPanel.ContentElement.Width = scrollX - margin;
			}
			else
			{
				scrollPanel.ForceScrollBars = true;
				scrollX += scrollPanel.ScrollBarVertical.Width;
			}

			scrollPanel.Width = scrollX;
			width = scrollX + margin;
		}
		else
		{
			scrollPanel.ForceScrollBars = false;
			scrollPanel.ScrollBars = ScrollBars.None;
		}

		if (!IsWidthCached)
		{
			_galleryPanel.MinWidth = scrollX + vsWidth;
			IsWidthCached = false;
		}

		// Scroll layout opens over the gallery, starting at its top edge. If that overflows the
		// screen bottom, it is moved up to end at the gallery's bottom, or pinned to the screen
		// top if that is still too high.
		if (_gallery.ScrollLayout)
		{
			y = itemBounds.Top;

			if (y + height > screen.Bottom)
			{
				y = itemBounds.Bottom - height;
				if (y < screen.Top)
					y = screen.Top;
				else
					toTop = true;
			}

			if (!rightAligned)
			{
				x = itemBounds.X;

				if (x + width > screen.Right)
				{
					x = screen.Right - width;
				}
			}
			else
			{
				x = itemBounds.Right - width;
			}
		}
		else
		{
			// A gallery inside another popup cascades beside the item: to the right, flipped to
			// the left when off-screen (mirrored for right-to-left). It shifts up to fit
			// vertically, and when the screen is too short it is pinned to the top and its height
			// is trimmed.
			if(_gallery.IsInPopup)
			{
				if (!rightAligned)
				{
					x = itemBounds.Right + vsWidth;

					if (x + width > screen.Right)
					{
						// show menu to the left side
						x = itemBounds.Left - width - vsWidth;
					}
				}
				else
				{
					x = itemBounds.Left - width - vsWidth;

					if (x < screen.Left)
						x = itemBounds.Right + vsWidth;
				}
				y = itemBounds.Top;
				if (y + height > screen.Bottom)
				{
					y = screen.Bottom - height;
					if (y < screen.Top)
					{
						y = screen.Top;
						height = screen.Bottom - y;
					}
					else
						toTop = true;
				}
			}
			else
			{
				// Default alignment lines up the right edges when the popup is narrower than the
				// item, otherwise the left edges (mirrored for right-to-left). Center example:
				// item X 100 and width 200 with popup width 120 give x = 100 + 40 = 140.
				switch (_gallery.DropDownAlignment)
				{
					case DropDownAlignment.Default:
						if (!rightAligned)
							x = width < itemBounds.Width ? itemBounds.Right - width : itemBounds.X;
						else
							x = width < itemBounds.Width ? itemBounds.X : itemBounds.Right - width;
						break;
					case DropDownAlignment.Left:
						x = !rightAligned ? itemBounds.X : itemBounds.Right - width;
						break;
					case DropDownAlignment.Center:
						x = itemBounds.X + (itemBounds.Width - width)/2;
						break;
					case DropDownAlignment.Right:
						x = !rightAligned ? itemBounds.Right - width : itemBounds.X;
						break;
				}

				// Clamps to the screen's right edge; the left clamp at the end of the method runs
				// last and takes priority.
				if (x + width > screen.Right)
					x = screen.Right - width;

				if (DropDownsOnTop)
				{
					y = itemBounds.Top - height;
					toTop = true;
					if (y < screen.Top)
					{
						y = screen.Top;
					}
				}
				else
				{
					// Opens below the item, flips above if the bottom overflows, and when neither
					// side fits stays below with its height cut to the screen bottom.
					y = itemBounds.Bottom;
					if (y + height > screen.Bottom)
					{
						y = itemBounds.Top - height;
						if (y < screen.Top)
						{
							y = itemBounds.Bottom;
							height = screen.Bottom - y;
						}
						else
							toTop = true;
					}
				}
			}
		}

		if (x < screen.Left)
			x = screen.Left;

		// toTop is true only when the popup was placed above or moved up onto the item; the pane
		// gets it as GripAtTop.
		_galleryPanel.GripAtTop = toTop;
	}

	/// <summary>
	/// Hooks the items panel, rebuilds _items in navigation order and subscribes each entry to
	/// HotChanged before the base class shows the form.
	/// </summary>
	protected override void NotifyVisible()
	{
		IGalleryItemsPanel ip = _gallery.DropDownHost?.Control as IGalleryItemsPanel;
		if (ip != null)
		{
			_itemsPanel = ip;
			_itemsPanel.LastItemLostFocus += new EventHandler(itemsPanel_LastItemLostFocus);
		}

		_items.Clear();

		foreach (Element item in _galleryPanel.GalleryItems)
		{
			if (item.Visible && item.Enabled)
			{
				XRibbonGalleryItem ri = item as XRibbonGalleryItem;
				if (ri != null)
				{
					_items.Add(ri);
					ri.HotChanged += new EventHandler(item_HotChanged);
				}
			}
		}

		foreach (Element item in _galleryPanel.ExtraItems)
		{
			if (item.Visible && item.Enabled)
			{
				// Buttons and drop-downs are added directly. A collapsible group instead adds its
				// children, which are not filtered by Visible or Enabled.
				if (item is XRibbonButton || item is XRibbonDropDownBase)
				{
					XRibbonElement el = (XRibbonElement)item;
					_items.Add(el);
					el.HotChanged += new EventHandler(item_HotChanged);
				}
				else
				{
					CollapsibleGroupElement groupElement = item as CollapsibleGroupElement;
					if(groupElement != null)
					{
						// The foreach casts every child, so a group's children must be
						// XRibbonToggleButton.
						foreach (XRibbonToggleButton el in groupElement.Children)
						{
							_items.Add(el);
							el.HotChanged += new EventHandler(item_HotChanged);
						}
					}
				}
			}
		}

		base.NotifyVisible();

		_galleryPanel.ScrollToFocusedItem = true;
	}

	protected override void OnHiding()
	{
		if (_itemsPanel != null)
		{
			// Removing a newly created delegate works because delegates with the same target and
			// method compare equal.
			_itemsPanel.LastItemLostFocus -= new EventHandler(itemsPanel_LastItemLostFocus);
		}

		base.OnHiding();

		// Clears the selected element's highlight and the selection before the items are unhooked.
		ShowDropDown();

		for (int i = 0; i < _items.Count; i++)
			_items[i].HotChanged -= new EventHandler(item_HotChanged);

		_items.Clear();

		_galleryPanel.ItemsColumn.Width = -1;
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Right-to-left mirrors Left/Right and the Enter fallback, so that Enter and the forward
		// arrow both open a nested drop-down.
		bool rightAligned = OwnerDropDown.IsRightToLeft;
		base.OnKeyDown(e);

		// Keys the base class has handled, and all keys while key tips are shown, are not
		// processed here.
		if (e.Handled) return;

		if(!KeyTipsShown)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					{
						// While a combo box list is open, or while its edit box has focus, Enter
						// is left to that control.
						if (IsDropDownArrowDropped())
						{
							return;
						}

						if (IsEditBoxFocused())
						{
							return;
						}

						// Enter runs the default action of a gallery item, button, split button or
						// combo box. Any other selection falls through to the forward move, which
						// opens a drop-down.
						if (_selectedElement is XRibbonGalleryItem ||
							_selectedElement is XRibbonButton ||
							_selectedElement is XRibbonSplitButton ||
							_selectedElement is RibbonComboBoxElement)
						{
							_selectedElement.ExecuteDefaultAction();
							e.Handled = true;
							return;
						}

						if (!rightAligned)
							MoveForward(e);
						else
							MoveBack(e);
					}
					break;
				case Keys.Escape:
					HandleEscape(e);
					break;
				case Keys.Left:
					if (!rightAligned)
						MoveBack(e);
					else
						MoveForward(e);
					break;
				case Keys.Right:
					if (!rightAligned)
						MoveForward(e);
					else
						MoveBack(e);
					break;
				case Keys.Up:
					{
						// When the combo list is open, Up/Down return without being marked handled
						// so the list can use them. Otherwise they are always consumed, even when
						// there is nothing to move to.
						if (IsDropDownArrowDropped())
						{
							return;
						}

						if (_items.Count > 0 || _itemsPanel != null)
						{
							SelectAbove();
						}
						e.Handled = true;
					}
					break;
				case Keys.Down:
					{
						if (IsDropDownArrowDropped())
						{
							return;
						}

						if (_items.Count > 0 || _itemsPanel != null)
						{
							SelectBelow();
						}
						e.Handled = true;
					}
					break;
			}
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);

		if (e.Handled) return;

		// Only characters above space are looked up as mnemonics anywhere in the pane; a match
		// clears the current selection before it is handled.
		if(!KeyTipsShown && e.KeyChar > ' ')
		{
			IMnemonicElement el = Element.FindMnemonic(_galleryPanel, e.KeyChar);
			if(el != null)
			{
				ShowDropDown();
				e.Handled = el.HandleMnemonic();
			}
		}
	}
	#endregion

	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		base.SetBoundsCore(x, y, width, height, specified);
		// Keeps the gallery informed of every bounds change made to the popup.
		_gallery.UpdatePopupBounds();
	}

	/// <summary>
	/// When focus leaves the last entry of the items panel, it moves back into the popup and
	/// selects the first list element.
	/// </summary>
	void itemsPanel_LastItemLostFocus(object sender, EventArgs e)
	{
		if (_items.Count > 0)
		{
			ContentView.Focus();
			SelectedElement = _items[0];
		}
	}

	/// <summary>
	/// Mouse hover can make a partly visible gallery item hot, so it is scrolled into view; hot
	/// changes caused by the SelectedElement setter are ignored while IsLocked is set.
	/// </summary>
	private void item_HotChanged(object sender, EventArgs e)
	{
		if (!IsLocked)
		{
			XRibbonElement re = (XRibbonElement)sender;
			if (re.IsHot)
			{
				if (re is XRibbonGalleryItem)
				{
					_galleryPanel.ItemScroller.ScrollIntoView(re);
				}
			}
		}
	}

	/// <summary>
	/// Escape first closes an open combo list. It is left to an editable combo box that has a
	/// selected item. Otherwise it closes this popup and reselects the owner in its parent popup,
	/// using that parent's own selection method.
	/// </summary>
	private void HandleEscape(KeyEventArgs e)
	{
		if (IsDropDownArrowDropped())
		{
			((XRibbonDropDownBase)_selectedElement).PopupForm.CloseDropDown(false);
		}
		else if (IsEditBoxFocused() && _selectedElement.HasSelectedItem)
		{
			return;
		}
		else
		{
			CloseDropDown(false);

			// refocus the item
			XRibbonDropDownBase o = OwnerDropDown;

			if(o.ParentPopup is RibbonDropDownPopup)
				((RibbonDropDownPopup)o.ParentPopup).ActivateElement(o);
			else if(o.ParentPopup is RibbonDropDownNavigator)
				((RibbonDropDownNavigator)o.ParentPopup).SelectElement(o);
			else if(o.ParentPopup is GalleryPopup)
				((GalleryPopup)o.ParentPopup).SelectElement(o);
		}
		e.Handled = true;
	}

	/// <summary>
	/// In a gallery item, moves within the row. It does nothing in a focused edit box and closes an
	/// open combo list. Inside another drop-down form it acts as Escape.
	/// </summary>
	private void MoveBack(KeyEventArgs e)
	{
		if (_selectedElement is XRibbonGalleryItem)
		{
			SelectPreviousItem();
			e.Handled = true;
		}
		else if (IsEditBoxFocused())
		{
			return;
		}
		else if (IsDropDownArrowDropped())
		{
			((XRibbonDropDownBase)_selectedElement).PopupForm.RequestClose();
			e.Handled = true;
		}
		else if (GetParentForm() is DropDownForm)
		{
			HandleEscape(e);
		}
	}

	/// <summary>
	/// Moves within the row of gallery items. On a drop-down it opens its popup, and when that
	/// popup has navigable items, activates the first one.
	/// </summary>
	private void MoveForward(KeyEventArgs e)
	{
		if (_selectedElement is XRibbonGalleryItem)
		{
			SelectNextItem();
			e.Handled = true;
		}
		else if (IsEditBoxFocused())
		{
			return;
		}
		else if (_selectedElement is XRibbonDropDownBase)
		{
			XRibbonDropDownBase dd = (XRibbonDropDownBase)_selectedElement;
			dd.ShowPopup();
			RibbonDropDownPopup popup = dd.PopupForm as RibbonDropDownPopup;
			if (popup != null && popup.Visible && popup.NavigableItems.Count > 0)
			{
				popup.ActiveElement = popup.NavigableItems[0];
			}
			e.Handled = true;
		}
	}

	//selecting right item when pressing Up, Left, Right, Down arrow keys
	private void SelectPreviousItem()
	{
		int top = _selectedElement.Top;
		int i = _items.IndexOf(_selectedElement);

		if (i > 0 && (_items[i - 1]).Top == top)
			i--;
		else
		{
			while (i < _items.Count - 1 && _items[i + 1].Top == top && _items[i + 1] is XRibbonGalleryItem)
				i++;
		}

		SelectedElement = _items[i];

		// StateStamp is refreshed with the current tick count after each keyboard move.
		_galleryPanel.StateStamp = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// Mirror of SelectPreviousItem: from 5 in the example, with no further item in that row, it
	/// walks back to 3.
	/// </summary>
	private void SelectNextItem()
	{
		int top = _selectedElement.Top;
		int i = _items.IndexOf(_selectedElement);

		if (i < _items.Count - 1 && _items[i + 1].Top == top && (_items[i + 1] is XRibbonGalleryItem))
			i++;
		else
		{
			while ((i > 0) && (_items[i - 1].Top == top))
				i--;
		}
		
		SelectedElement = _items[i];

		_galleryPanel.StateStamp = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// With nothing selected, picks the last element, or the items panel when the list is empty.
	/// From a gallery item it skips the rest of the row and picks the closest column in the row
	/// above; if there is no row above, i stays at the last element, so the selection wraps.
	/// </summary>
	private void SelectAbove()
	{
		int i = _items.Count - 1;
		bool isItemPanelFocused = _items.Count == 0;

		if (_selectedElement != null)
		{
			int aboveIdx = _items.IndexOf(_selectedElement) - 1;

			// jump to the last row of the above item
			if (_selectedElement is XRibbonGalleryItem)
			{
				int selTop = _selectedElement.Top;
				int selLeft = _selectedElement.Left;

				while (aboveIdx >= 0 && (_items[aboveIdx]).Top == selTop)
					aboveIdx--;
				if (aboveIdx >= 0)
				{
					selTop = _items[aboveIdx].Top;
					int diff = Math.Abs(_items[aboveIdx].Left - selLeft);
					i = aboveIdx;

					aboveIdx--;
					// Scans leftwards and stops once the horizontal distance grows. Example:
					// selected Left 60, row above at Lefts 0, 30, 60 and 90: 90 gives 30, 60 gives
					// 0, 30 gives 30 (larger), so the item at 60 wins.
					while (aboveIdx >= 0 && _items[aboveIdx].Top == selTop)
					{
						int newDiff = Math.Abs(_items[aboveIdx].Left - selLeft);
						if (newDiff > diff)
							break;

						diff = newDiff;
						i = aboveIdx;

						aboveIdx--;
					}
				}
			}
			// jump to the above item
			else if (aboveIdx >= 0)
			{
				i = aboveIdx;
			}
			// jump to item panel
			else
			{
				// The first non-gallery element moves focus to the items panel; without a panel, i
				// is still the last index and the selection wraps.
				isItemPanelFocused = true;
			}
		}

		if (isItemPanelFocused && _itemsPanel != null)
		{
			SelectedElement = null;
			_itemsPanel.FocusLastItem();
		}
		else
		{
			SelectedElement = _items[i];
		}

		_galleryPanel.StateStamp = DateTime.UtcNow.Ticks;
	}

	/// <summary>
	/// With nothing selected, focuses the items panel's first item, or the first element if there
	/// is no panel. On the last element it returns without any change, including StateStamp.
	/// </summary>
	private void SelectBelow()
	{
		int i = 0;
		int n = _items.Count;
		bool isItemPanelFocused = false;

		if (_selectedElement != null)
		{
			int belowIdx = _items.IndexOf(_selectedElement) + 1;

			if (belowIdx >= n)
				return;

			// jump to the last row of the below item
			if (_items[belowIdx] is XRibbonGalleryItem)
			{
				int selTop = _selectedElement.Top;
				int selLeft = _selectedElement.Left;

				while (belowIdx < n && _items[belowIdx].Top == selTop && _items[belowIdx] is XRibbonGalleryItem)
					belowIdx++;
				if (belowIdx < n)
				{
					i = belowIdx;

					if (_items[belowIdx] is XRibbonGalleryItem)
					{
						selTop = _items[belowIdx].Top;
						int diff = Math.Abs(_items[belowIdx].Left - selLeft);

						belowIdx++;
						while (belowIdx < n && _items[belowIdx].Top == selTop && _items[belowIdx] is XRibbonGalleryItem)
						{
							int newDiff = Math.Abs(_items[belowIdx].Left - selLeft);
							if (newDiff > diff)
								break;

							diff = newDiff;
							i = belowIdx;

							belowIdx++;
						}
					}
				}
			}
			// jump to the below item
			else
			{
				i = belowIdx;
			}
		}
		// jump to item panel
		else if (i == 0 && _itemsPanel != null)
		{
			isItemPanelFocused = true;
			_itemsPanel.FocusFirstItem();
		}

		if (!isItemPanelFocused)
		{
			SelectedElement = _items[i];
		}

		_galleryPanel.StateStamp = DateTime.UtcNow.Ticks;
	}

	// reset the selection of selection elements
	internal new void ShowDropDown()
	{
		if (_selectedElement != null)
		{
			if (_selectedElement is XRibbonGalleryItem)
			{
				XRibbonGalleryItem ri = (XRibbonGalleryItem)_selectedElement;
				XRibbonElement.SetState(ri.ContentElement, false);
			}
			else if (_selectedElement is XRibbonButton)
			{
				XRibbonButton ri = (XRibbonButton)_selectedElement;
				XRibbonElement.SetState(ri.Button, false);
				if (ri.HasImage)
				{
					ri.ImageCell.IsHot = false;
				}
			}
			else if (_selectedElement is XRibbonSplitButton)
			{
				XRibbonSplitButton ri = (XRibbonSplitButton)_selectedElement;
				XRibbonElement.SetState(ri.ButtonPanel, false);
				XRibbonElement.SetState(ri.BackgroundElement, false);

				if (ri.HasImage)
				{
					ri.ImageCell.IsHot = false;
				}
			}
			else if (_selectedElement is RibbonComboBoxElement)
			{
				RibbonComboBoxElement btn = (RibbonComboBoxElement)_selectedElement;
				XRibbonElement.SetState(btn, false);
				XRibbonElement.SetState(btn.BackgroundElement, false);

				if (btn.HasImage)
				{
					btn.ImageCellPanel.IsHot = false;
					btn.GetItemPanel().IsHot = false;
				}
			}
			else if (_selectedElement is XRibbonMenu)
			{
				XRibbonMenu btn = (XRibbonMenu)_selectedElement;
				XRibbonElement.SetState(btn.BackgroundElement, false);

				if (btn.HasImage)
				{
					btn.ImageCell.IsHot = false;
				}
			}
			else if (_selectedElement is XRibbonGallery)
			{
				XRibbonGallery btn = (XRibbonGallery)_selectedElement;
				XRibbonElement.SetState(btn.BackgroundElement, false);

				if (btn.HasImage)
				{
					btn.ImageCell.IsHot = false;
				}
			}
		}

		_selectedElement = null;
	}

	/// <summary>
	/// True only when the selection is a combo box whose list is currently open.
	/// </summary>
	private bool IsDropDownArrowDropped()
	{
		RibbonComboBoxElement btn = _selectedElement as RibbonComboBoxElement;
		return btn != null && btn.IsDroppedDown;
	}

	/// <summary>
	/// True only when the selection is an editable combo box whose edit box has focus.
	/// </summary>
	private bool IsEditBoxFocused()
	{
		RibbonComboBoxElement btn = _selectedElement as RibbonComboBoxElement;
		return (btn != null &&
			btn.IsEditable &&
			btn.EditBox.Focused);
	}

}


/// <summary>
/// Drop-down form that shows the contents of a collapsed ribbon group under its group button or QAT
/// group button.
/// </summary>
internal class GroupPopup : DropDownForm
{
	public GroupPopup(XRibbonDropDownBase owner) : base(owner)
	{
		AcceptsFocus = true;
		IsEnterBlocked = true;
	}

	protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle rectWorkScreen)
	{
		XRibbonGroup g = null;
		XRibbonDropDownBase rdd = OwnerDropDown;

		if (rdd is XRibbonGroupButton)
		{
			g = ((XRibbonGroupButton)rdd).Group;
		}
		else if (rdd is XRibbonQatGroupButton)
		{
			g = ((XRibbonQatGroupButton)rdd).Group;
		}
		// g stays null unless the owner is an XRibbonGroupButton or an XRibbonQatGroupButton.
		IRibbonControl r = g.RibbonItem.RibbonControl;
		ElementList elements = g.RibbonItem.GetElements(ItemListType.Items);

		Rectangle bounds = rectWorkScreen;
		Rectangle workingArea = Screen.FromRectangle(bounds).WorkingArea;

		y = bounds.Bottom;

		XStyleSet styleSet = r.XStyleSet;
		GroupPopupPane p = (GroupPopupPane)rdd.PaneElement;
		// The pane height is fixed: the style's content-area height minus the vertical margins of
		// the tab pages area.
		p.Height =
			LogicalToDeviceUnits(rdd.StyleSet.CurrentRibbonStyle.ConstSet[StyleConst.ContentAreaHeight]) -
			styleSet[XRibbonStyles.TabPagesArea].Margins.Height;

		// A zero width means the pane has not been laid out yet, which forces at least the Medium
		// attempt below.
		bool reset = p.Width == 0;
		// Each sizing attempt follows the same steps: mark the pane dirty, apply the sizing to
		// every element and to the group, set the width to -1 and run layout to measure.
		p.SetDirty(true, false);
		foreach (XRibbonElement el in elements)
		{
			el.ApplyGroupSizing(GroupSizing.Collapsed, styleSet);
		}
		g.SetSizingRaw(GroupSizing.Collapsed);
		p.Width = -1;

		using (Graphics gr = ContentView.CreateGraphics())
		{
			p.Layout(gr);
		}

		width = p.Width;
		height = p.Height;

		// Unless sizing is restricted, this tries Medium, then Small, then CollapsedGalleries, and
		// stops at the first one that fits the working area; the last one tried is used even if it
		// is still too wide.
		if((width > workingArea.Width || reset) && !((C1Ribbon)r).RestrictedGroupSizing)
		{
			p.SetDirty(true, false);
			foreach (XRibbonElement el in elements)
			{
				el.ApplyGroupSizing(GroupSizing.Medium, styleSet);
			}
			g.SetSizingRaw(GroupSizing.Medium);
			p.Width = -1;

			using (Graphics gr = ContentView.CreateGraphics())
			{
				p.Layout(gr);
			}

			width = p.Width;
			height = p.Height;

			if (width > workingArea.Width)
			{
				p.SetDirty(true, false);
				foreach (XRibbonElement el in elements)
				{
					el.ApplyGroupSizing(GroupSizing.Small, styleSet);
				}

				g.SetSizingRaw(GroupSizing.Small);
				p.Width = -1;

				using (Graphics gr = ContentView.CreateGraphics())
				{
					p.Layout(gr);
				}

				width = p.Width;
				height = p.Height;

				if (width > workingArea.Width)
				{
					p.SetDirty(true, false);
					foreach (XRibbonElement el in elements)
					{
						el.ApplyGroupSizing(GroupSizing.CollapsedGalleries, styleSet);
					}
					g.SetSizingRaw(GroupSizing.CollapsedGalleries);
					p.Width = -1;

					using (Graphics gr = ContentView.CreateGraphics())
					{
						p.Layout(gr);
					}

					width = p.Width;
					height = p.Height;
				}
			}
		}

		if (rdd is XRibbonGroupButton)
		{
			// Popups of a ribbon group button are raised by two device units.
			y -= LogicalToDeviceUnits(2);
		}

		// The left edge is aligned to the left of bounds, or the right edge to its right for
		// right-to-left, then clamped into the screen; the left clamp runs last.
		x = rdd.IsRightToLeft ?
			x = bounds.Right - width :
			x = bounds.X;

		if (x + width > workingArea.Right)
			x = workingArea.Right - width;

		// If the popup overflows the bottom, it is placed fully above the button.
		if (y + height > workingArea.Bottom)
			y = bounds.Top - height;

		if (x < workingArea.Left)
			x = workingArea.Left;

		// Returning true means x, y, width and height as set here are the final placement.
		return true;
	}

	#region AccessibleRole
	internal override AccessibleRole AccessibilityRole
	{
		get { return AccessibleRole.Pane; }
	}
	#endregion AccessibleRole

	/// <summary>
	/// Moves non-balloon tooltips to one pixel below ContentView.Bottom, lined up horizontally with
	/// the hovered element. Hit-testing walks up to the nearest IRibbonElement, and the tooltip is
	/// left alone when none is found.
	/// </summary>
	protected override void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs e)
	{
		if (ContentView.EffectiveTooltip.IsBalloon)
			return;

		Point p = ContentView.PointToClient(e.Location);
		Element fe = ContentView.HitTest(p);
		while (fe != null && !(fe is IRibbonElement))
			fe = fe.Parent;

		if (fe == null)
			return;

		if (fe is XRibbonGroup)
		{
			// For a group, the X comes from its label; for an item, from its element; and for a
			// group with a launcher, from the launcher part minus 2. Other groups keep the
			// original location.
			p.X = ContentView.GetBounds(((XRibbonGroup)fe).LabelElement).X;
		}
		else
		{
			IRibbonItem ri = ((IRibbonElement)fe).RibbonItem;
			RibbonItem iri = ri as RibbonItem;
			if (iri != null)
			{
				p.X = ContentView.GetBounds(iri.XRibbonElement).X;
			}
			else
			{
				RibbonGroup rg = ri as RibbonGroup;
				if (rg != null && rg.HasLauncherButton)
				{
					p.X = ContentView.GetBounds(rg.XRibbonGroup.GroupButtonPart).X - 2;
				}
				else
					return;
			}
		}

		p.Y = ContentView.Bottom;
		p.Y += 1;
		
		e.Location = ContentView.PointToScreen(p);
	}
}
