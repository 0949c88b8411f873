/*
 * Provides keyboard navigation and on-screen placement for the popups of a ribbon application menu
 * and its backstage view. RibbonDropDownNavigator flattens the menu's left pane, recent-document
 * groups and bottom buttons into one list each time it is shown. Its key handlers move one
 * highlighted element through that list, using per-section counts to decide which column a key
 * moves into. ApplicationMenuPopup lays a submenu over the recent-documents area of its parent
 * popup. BackstagePopup fills its parent form, rebuilds a list of selectable items on show and
 * cycles the selection with arrow keys, while its BackstageHost view passes non-client mouse
 * messages to the backstage's system buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Util;
using C1.Util.Win;
using C1.Win.Ribbon;

#region Popup implementation

internal class RibbonDropDownNavigator : DropDownForm
{
	private AppMenuPane _pane;
	/// <summary>
	/// The three counts split _items into sections that the index arithmetic below depends on: [0,
	/// primary) are left-pane items, [primary, primary+group) are recent-document group entries,
	/// and the rest are bottom buttons. With 3, 2 and 2 the indices are 0-2, 3-4 and 5-6.
	/// </summary>
	private int _primaryCount;
	private int _groupCount;
	private int _bottomCount;
	private XRibbonDropDownBase _openedDropDown = null;
	private List<IRibbonElement> _items = new List<IRibbonElement>();
	/// <summary>
	/// Tab-stop children of the group entries; they are kept out of _items so the section counts
	/// stay valid.
	/// </summary>
	private List<IRibbonElement> _groupItems = new List<IRibbonElement>();
	/// <summary>
	/// The element currently drawn as hot by keyboard navigation, or null when nothing is
	/// highlighted.
	/// </summary>
	private object _current;

	public RibbonDropDownNavigator(AppMenuButton r)
		: base(r)
	{
		// PopupItem must be an AppMenuPane, otherwise the cast throws.
		_pane = (AppMenuPane)r.PopupItem;
		AcceptsFocus = true;
		RestoreOnClose = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
	}

	internal void SelectElement(XRibbonElement item)
	{
		// Clearing _current first makes the setter see a change, so item is marked hot even when
		// it already was the current element.
		_current = null;
		CurrentElement = item;
	}

	protected override void PositionPopup(ref int x, ref int y, ref int w, ref int h, Rectangle popupRect) 
	{
		ContentView.AutoSizeElement = AutoSizeElement.Width;

		Rectangle rect = popupRect;
		Rectangle bounds = Screen.FromRectangle(rect).WorkingArea;

		AppMenuButton p = (AppMenuButton)OwnerDropDown;
		// The pane width is stored in logical units and scaled here for the current DPI.
		w = LogicalToDeviceUnits(_pane.PaneWidth);
		// In right-to-left layout the popup's right edge is aligned with the anchor's right edge,
		// otherwise the left edges are aligned.
		bool rightDirection = p.IsRightToLeft;
		int hMargin = 0;
		int vMargin = 0;

		// In the non-compact look the popup is lifted by the owner button's height.
		if (!_pane.IsCompactAppearance)
			vMargin = p.Height;

		x = rightDirection ? rect.Right + hMargin - w : rect.X - hMargin;
		y = rect.Bottom - vMargin;

		// When the popup would run past the bottom of the working area it is flipped above the
		// anchor and the pane's own app button is hidden. For example, with rect.Top 100 and h 400
		// the result is -299, which is then clamped to the top of the working area.
		if (y + h > bounds.Bottom)
		{
			_pane.AppButton.Visible = false;
			y = rect.Top - h;
			y += LogicalToDeviceUnits(1);

			if (y < bounds.Top)
				y = bounds.Top;
		}
		else
		{
			_pane.AppButton.Visible = true;
		}

		// An embedded popup ignores all the placement above and covers the parent form's client
		// area.
		if (IsEmbedded)
		{
			x = 0;
			y = 0;
			w = ParentForm.ClientRectangle.Width;
			h = ParentForm.ClientRectangle.Height - y;
		}
	}

	protected override void NotifyVisible()
	{
		// The lists are rebuilt every time the popup is shown, in primary, group, bottom order,
		// because the section counts assume that order. Only visible and enabled entries are
		// counted, and each one gets a VisibleChanged handler.
		_items.Clear();
		_groupItems.Clear();

		_primaryCount = 0;
		_groupCount = 0;
		_bottomCount = 0;

		foreach (Element e in _pane.LeftPane.Children)
		{
			if (e.Visible && e.Enabled)
			{
				if (e is XRibbonButton || e is XRibbonDropDownBase)
				{
					XRibbonElement ri = (XRibbonElement)e;
					_items.Add(ri);
					_primaryCount += 1;
					ri.VisibleChanged += OnItemVisibleChanged;
				}
				else
				{
					CollapsibleGroupElement tstrip = e as CollapsibleGroupElement;
					if (tstrip != null)
					{
						// Every child of a collapsible group is added without its own visibility
						// check. The typed foreach throws if a child is not a toggle button.
						foreach (XRibbonToggleButton tb in tstrip.Children)
						{
							_items.Add(tb);
							_primaryCount += 1;
							tb.VisibleChanged += OnItemVisibleChanged;
						}
					}
				}
			}
		}

		// The typed loops here and over the bottom pane cast every child, so a child of any other
		// type throws.
		foreach (RibbonListEntryElement group in _pane.RecentDocumentsPane.Children)
		{
			if (group.Visible && group.Enabled && group.HitTestable)
			{
				group.VisibleChanged += OnItemVisibleChanged;
				_items.Add(group);
				_groupCount += 1;

				foreach (XRibbonElement me in group.Children)
				{
					if (me.GetFlags(Element.ElementFlags.TabStop))
					{
						me.VisibleChanged += OnItemVisibleChanged;
						_groupItems.Add(me);
					}
				}
			}
		}

		foreach (XRibbonButton item2 in _pane.BottomPane.Children)
		{
			if (item2.Visible && item2.Enabled)
			{
				item2.VisibleChanged += OnItemVisibleChanged;
				_items.Add(item2);
				_bottomCount += 1;
			}
		}

		// Any highlight left over from the last time the popup was shown is cleared before showing
		// it again.
		this.DoSelectFirstChildElement();

		base.NotifyVisible();
	}

	protected override void OnHiding()
	{
		base.OnHiding();
		this.DoSelectFirstChildElement();

		// Handlers added in NotifyVisible are removed here so the next show does not subscribe
		// them twice.
		for (int i = 0; i < _items.Count; i++)
		{
			XRibbonElement e = _items[i] as XRibbonElement;
			if (e != null)
				e.VisibleChanged -= OnItemVisibleChanged;
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		bool rtl = OwnerDropDown.IsRightToLeft;

		base.OnKeyDown(e);
		// Navigation runs only if the base class left the key unhandled and key tips are not on
		// screen.
		if (!e.Handled && !KeyTipsShown)
		{
			switch (e.KeyCode)
			{
				// IME keys and Page Up/Page Down are left unhandled on purpose.
				case Keys.IMEConvert:
				case Keys.IMENonconvert:
				case Keys.IMEAccept:
				case Keys.IMEModeChange:
				case Keys.Prior:
				case Keys.Next:
					break;
				case Keys.Space:
					if (this.HandleSpace())
						e.Handled = true;
					break;
				case Keys.Enter:
					if (this.HandleEnter())
						e.Handled = true;
					break;
				case Keys.Left:
					// Left and Right swap meaning in right-to-left layout.
					if (rtl)
					{
						if (this.HandleRight())
							e.Handled = true;
					}
					else if (this.HandleLeft())
						e.Handled = true;
					break;
				case Keys.Escape:
					// An embedded popup resets IsClosing before it is asked to close.
					if (IsEmbedded)
						IsClosing = false;
					CloseDropDown(false);
					e.Handled = true;
					break;
				case Keys.Right:
					if (rtl)
					{
						if (this.HandleLeft())
							e.Handled = true;
					}
					else if (this.HandleRight())
						e.Handled = true;
					break;
				case Keys.Up:
					this.DoHandleUp();
					e.Handled = true;
					break;
				case Keys.Down:
					this.DoHandleDown();
					e.Handled = true;
					break;
				case Keys.Home:
					this.DoHandleHome();
					e.Handled = true;
					break;
				case Keys.End:
					this.DoHandleEnd();
					e.Handled = true;
					break;
			}
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);
		// Only characters above the space are looked up as mnemonics, so space and control
		// characters are skipped. The highlight is cleared before the mnemonic runs.
		if (!e.Handled && !KeyTipsShown && e.KeyChar > ' ')
		{
			IMnemonicElement el = Element.FindMnemonic(_pane, e.KeyChar);
			if (el != null)
			{
				this.DoSelectFirstChildElement();
				e.Handled = el.HandleMnemonic();
			}
		}
	}

	/// <summary>
	/// Keeps _current in step with the mouse: if the current item stops being hot it is cleared,
	/// and if another item becomes hot it becomes current. IsLocked is raised around the changes,
	/// and the handler does nothing while it is set, so changes made here and in the CurrentElement
	/// setter are not handled again.
	/// </summary>
	private void OnItemVisibleChanged(object sender, EventArgs e)
	{
		if (!IsLocked)
		{
			Element t = sender as Element;
			if ((t == _current) && !t.IsHot)
			{
				IsLocked = true;
				this.SelectCurrenElement(false);
				_current = null;
				IsLocked = false;
			}
			else if ((t != _current) && t.IsHot)
			{
				IsLocked = true;
				this.SelectCurrenElement(false);
				_current = t;
				this.SelectCurrenElement(true);
				IsLocked = false;
			}
		}
	}

	/// <summary>
	/// Opens the drop-down by adjusting its size. If its popup is then visible, keyboard focus
	/// moves to that popup's first navigable item.
	/// </summary>
	private void OpenDropDown(Element current)
	{
		XRibbonDropDownBase dd = current as XRibbonDropDownBase;
		_openedDropDown = dd;

		dd.AdjustSize();

		RibbonDropDownPopup dp = dd.PopupForm as RibbonDropDownPopup;
		if (dp != null && dp.Visible)
		{
			if (dp.NavigableItems.Count > 0)
				dp.ActiveElement = dp.NavigableItems[0];
		}
	}

	/// <summary>
	/// Maps an element to its section: left-pane items give Primary, group entries and their
	/// tab-stop children give Secondary, and bottom buttons or unknown elements give Other. With
	/// counts 3/2/2, index 4 gives Secondary and index 5 gives Other.
	/// </summary>
	private NavigationTarget GetCurrentElementSelector(Element e)
	{
		int ind = _items.IndexOf(e as IRibbonElement);
		if (ind >= 0)
		{
			if (ind < _primaryCount)
				return NavigationTarget.Primary;
			if (ind < _primaryCount + _groupCount)
				return NavigationTarget.Secondary;
		}
		else if (_groupItems.Contains(e as IRibbonElement))
			return NavigationTarget.Secondary;
		return NavigationTarget.Other;
	}

	private void SetNextTab(int dir)
	{
		// Gets the index relative to the bottom section, steps by dir and wraps around. With 3
		// bottom buttons, relative 2 plus 1 gives 0, and relative 0 minus 1 gives -1, which
		// becomes 2. That index is applied to BottomPane.Children, so it matches the bottom
		// section of _items when every bottom button is visible and enabled.
		int ind = _items.IndexOf(CurrentElement as IRibbonElement) - (_groupCount + _primaryCount) + dir;
		if (ind < 0)
			ind = _bottomCount - 1;
		else
			ind %= _bottomCount;
		if (ind >= 0)
			CurrentElement = _pane.BottomPane.Children[ind];
	}

	/// <summary>
	/// Moves from the left column into the group column. When up is false, a split button or menu
	/// opens its drop-down instead. Otherwise it picks the first hit-testable group entry whose
	/// bottom lies below the current element's top. With up true it goes further into that entry's
	/// first tab-stop child. If no entry matches, the last group entry scanned is used, or current
	/// when there are no groups.
	/// </summary>
	private void DoHandleFocusDerived(Element current, bool up)
	{
		if (!up)
		{
			if (current is XRibbonSplitButton || current is XRibbonMenu)
			{
				OpenDropDown(current);
				return;
			}
		}

		Rectangle rect1 = current.GetBounds(_pane);

		int count = _items.Count;
		int start = _primaryCount;
		int end = _primaryCount + _groupCount;
		Element res = current;
		for (int i = start; i < end; i++)
		{
			res = _items[i] as Element;
			if (res.HitTestable && res.GetBounds(_pane).Bottom > rect1.Top)
			{
				if (!up || !(res is RibbonListEntryElement))
					break;
				foreach (XRibbonElement e in ((RibbonListEntryElement)res).Children)
					if (e.GetFlags(Element.ElementFlags.TabStop))
					{
						res = e;
						break;
					}
				break;
			}
		}

		CurrentElement = res;
	}

	/// <summary>
	/// Moves back to the left column. It picks the first hit-testable primary item whose top lies
	/// below current's top, or the last primary item when none does.
	/// </summary>
	private void DoHandleFocusDown(Element current)
	{
		Rectangle rect = current.GetBounds(_pane);

		int count = _items.Count;
		int start = 0;
		int end = _primaryCount;
		Element res = current;
		for (int i = start; i < end; i++)
		{
			res = _items[i] as Element;
			if (res.HitTestable && res.GetBounds(_pane).Top > rect.Top)
				break;
		}

		CurrentElement = res;
	}

	private bool HandleEnter()
	{
		XRibbonElement r = CurrentElement as XRibbonElement;

		// A menu in the left column opens as a submenu and the key counts as handled.
		if (r is XRibbonMenu && GetCurrentElementSelector(r) == NavigationTarget.Primary)
		{
			OpenDropDown(r);
			return true;
		}

		// Other actionable items run their default action, but false is still returned, so Enter
		// stays unhandled.
		if (_current is XRibbonButton || _current is XRibbonSplitButton || _current is RibbonComboBoxElement || _current is RibbonListEntryElement)
			((XRibbonElement)_current).ExecuteDefaultAction();

		return false;
	}

	private bool HandleSpace()
	{
		// Always returns false, so Space is never marked handled by this popup.
		return false;
	}

	private bool HandleRight()
	{
		bool res = false;

		Element current = CurrentElement as Element;
		if (current != null)
		{
			switch (GetCurrentElementSelector(current))
			{
				case NavigationTarget.Other:
					SetNextTab(1);
					res = true;
					break;
				case NavigationTarget.Secondary:
					// Right on a group entry moves into its first tab-stop child. Right on such a
					// child moves through its parent back to the left column.
					if (current is RibbonListEntryElement)
						DoHandleFocusDerived(current, true);
					else
					{
						if (current.Parent is RibbonListEntryElement)
							current = current.Parent;
						DoHandleFocusDown(current);
					}
					res = true;
					break;
				case NavigationTarget.Primary:
					DoHandleFocusDerived(current, false);
					res = true;
					break;
			}
		}

		return res;
	}

	private bool HandleLeft()
	{
		bool res = false;

		Element current = CurrentElement as Element;
		if (current != null)
		{
			switch (GetCurrentElementSelector(current))
			{
				case NavigationTarget.Other:
					SetNextTab(-1);
					res = true;
					break;
				case NavigationTarget.Secondary:
					// Left on a group child goes back to its own entry, because that entry is the
					// first one reaching below its top. Left on a group entry goes to the left
					// column.
					if (current.Parent is RibbonListEntryElement)
						DoHandleFocusDerived(current.Parent, false);
					else
						DoHandleFocusDown(current);
					res = true;
					break;
				case NavigationTarget.Primary:
					DoHandleFocusDerived(current, true);
					res = true;
					break;
			}
		}

		return res;
	}

	private void DoHandleHome()
	{
		if (CurrentElement == null)
			return;

		// Works only when the current element is a direct child of the left pane. Toggle buttons
		// inside a collapsible group are not direct children, so Home and End do nothing from
		// them.
		if (_pane.LeftPane.Children.Contains(CurrentElement))
		{
			Element ch = _pane.LeftPane.Children[0];
			if (ch is XRibbonButton || ch is XRibbonDropDownBase)
				CurrentElement = ch;
			else if (ch is CollapsibleGroupElement)
			{
				CollapsibleGroupElement tstrip = ch as CollapsibleGroupElement;
				CurrentElement = tstrip.Children[0];
			}
		}
	}

	private void DoHandleEnd()
	{
		if (CurrentElement == null)
			return;

		if (_pane.LeftPane.Children.Contains(CurrentElement))
		{
			int count = _pane.LeftPane.Children.Count;
			// When the last left-pane child is a collapsible group, End selects that group's first
			// toggle button.
			Element ch = _pane.LeftPane.Children[count - 1];
			if (ch is XRibbonButton || ch is XRibbonDropDownBase)
				CurrentElement = ch;
			else if (ch is CollapsibleGroupElement)
			{
				CollapsibleGroupElement tstrip = ch as CollapsibleGroupElement;
				CurrentElement = tstrip.Children[0];
			}
		}
	}

	private void DoHandleDown()
	{
		if (_items.Count == 0)
			return;

		if (CurrentElement == null)
		{
			CurrentElement = _items[0];
			return;
		}

		Element current = CurrentElement as Element;
		int ind;
		// From a group child, Down goes to the first tab-stop child of the next group if there is
		// one. Otherwise navigation continues from the parent entry in _items.
		if (current.Parent is RibbonListEntryElement)
		{
			int groupIndex = _items.IndexOf(current.Parent as IRibbonElement);
			if (groupIndex < (_primaryCount + _groupCount - 1))
			{
				foreach (XRibbonElement e in ((RibbonListEntryElement)_items[groupIndex + 1]).Children)
				{
					if (e.GetFlags(Element.ElementFlags.TabStop))
					{
						CurrentElement = e;
						return;
					}
				}
			}

			current = current.Parent;
		}

		// The index wraps from the last item to the first. An element not in _items gives IndexOf
		// -1, so it moves to item 0.
		ind = _items.IndexOf(current as IRibbonElement) + 1;
		if (ind > (_items.Count - 1))
			ind = 0;
		CurrentElement = _items[ind];
	}

	private void DoHandleUp()
	{
		if (_items.Count == 0)
			return;

		if (CurrentElement == null)
		{
			CurrentElement = _items[_items.Count - 1];
			return;
		}

		Element current = CurrentElement as Element;
		int ind;
		if (current.Parent is RibbonListEntryElement)
		{
			int groupIndex = _items.IndexOf(current.Parent as IRibbonElement);
			// groupIndex equal to _primaryCount is the first group, so Up from its child falls
			// through to the parent and then moves to the last primary item.
			if (groupIndex > _primaryCount)
			{
				foreach (XRibbonElement e in ((RibbonListEntryElement)_items[groupIndex - 1]).Children)
				{
					if (e.GetFlags(Element.ElementFlags.TabStop))
					{
						CurrentElement = e;
						return;
					}
				}
			}

			current = current.Parent;
		}

		// The index wraps from the first item to the last. An unknown element gives -2, which also
		// becomes the last item.
		ind = _items.IndexOf(current as IRibbonElement) - 1;
		if (ind < 0)
			ind = _items.Count - 1;
		CurrentElement = _items[ind];
	}

	/// <summary>
	/// The hot state goes to the inner part that draws the highlight for each element type.
	/// Elements of any other type, such as toggle buttons or group children, get no highlight
	/// change here.
	/// </summary>
	private void SelectCurrenElement(bool hot)
	{
		if (_current != null)
		{
			if (_current is XRibbonButton)
				XRibbonElement.SetElementIsHot(((XRibbonButton)_current).Button, hot);
			else if (_current is XRibbonSplitButton)
				XRibbonElement.SetElementIsHot(((XRibbonSplitButton)_current).ButtonPanel, hot);
			else if (_current is XRibbonDropDownBase)
				XRibbonElement.SetElementIsHot(((XRibbonDropDownBase)_current).DropDownButton, hot);
			else if (_current is RibbonListEntryElement)
				XRibbonElement.SetElementIsHot((RibbonListEntryElement)_current, hot);
		}
	}

	internal object CurrentElement
	{
		get
		{
			return _current;
		}
		set
		{
			// The old element is un-highlighted before the new one is highlighted, under IsLocked
			// so OnItemVisibleChanged ignores the change.
			if (value != _current)
			{
				IsLocked = true;
				this.SelectCurrenElement(false);
				_current = value;
				this.SelectCurrenElement(true);
				IsLocked = false;
			}
		}
	}

	/// <summary>
	/// Clears the highlight and leaves nothing current.
	/// </summary>
	private void DoSelectFirstChildElement()
	{
		this.SelectCurrenElement(false);
		_current = null;
	}

	private enum NavigationTarget
	{
		Primary = 0,
		Secondary = 1,
		Other = 2,
		Unused = 3,
	}
}

internal class ApplicationMenuPopup : RibbonDropDownPopup
{
	public ApplicationMenuPopup(XRibbonDropDownBase owner)
		: base(owner)
	{
	}

	/// <summary>
	/// When the owner sits in a parent popup, this popup is placed over that parent's
	/// recent-documents pane in screen coordinates, inset by one pixel and narrowed by two. The
	/// extra 4 on width and height makes room for the frame. It returns true even without a parent.
	/// </summary>
	protected override bool TryPositionOverride(ref int x, ref int y, ref int w, ref int h, Rectangle popupRect)
	{
		ContentView.AutoSizeElement = AutoSizeElement.Both;
		DropDownForm p = OwnerDropDown.ParentPopup;
		if (p != null)
		{
			RibbonApplicationMenu appMenu = ((C1Ribbon)((IRibbonElement)OwnerDropDown).RibbonItem.RibbonControl).ApplicationMenu;

			Element et = appMenu.ApplicationMenuElementData.CurrentPane.RecentDocumentsPane;
			Rectangle rect = p.ContentView.GetBounds(et);
			rect = p.ContentView.RectangleToScreen(rect);

			rect.X -= 1;
			rect.Y -= 1;
			rect.Width -= 2;
			rect.Height -= 2;

			ScrollablePanel sb = this.Parts.ScrollPanel;
			sb.ScrollPosition = Point.Empty; // to disable auto-scrolling to keep this rect visible

			Parts.ContentPanel.Width = rect.Width;
			sb.Width = rect.Width;
			x = rect.X;
			y = rect.Y;
			w = rect.Width + 4;

			// Without extended height the popup matches the pane exactly. Otherwise the scroll
			// panel is laid out before and after ApplyStyle to measure its natural height, and
			// each Graphics is disposed right after use.
			if (!appMenu.AllowExtendedSubmenuHeight)
			{
				Parts.RootPanel.Size = rect.Size;
				h = rect.Height + 4;
			}
			else
			{
				Parts.RootPanel.Width = rect.Width;
				sb.Height = -1;

				Graphics g;
				g = ContentView.CreateGraphics();
				sb.Layout(g);

				g.Dispose();

				this.ApplyStyle();

				g = ContentView.CreateGraphics();
				sb.Layout(g);

				g.Dispose();

				// Content shorter than the pane keeps the pane height. Taller content uses its own
				// height, cut at the screen bottom. For example, content 500 with y 400 and bottom
				// 800 gives h 504; that overflows, so h becomes 400 and RootPanel 396.
				if (sb.Height < rect.Height)
				{
					Parts.RootPanel.Height = rect.Height;
					h = rect.Height + 4;
				}
				else
				{
					Parts.RootPanel.Height = sb.Height;
					h = sb.Height + 4;

					Rectangle bounds = Screen.FromRectangle(popupRect).WorkingArea;

					if (y + h > bounds.Bottom)
					{
						h = bounds.Bottom - y;
						Parts.RootPanel.Height = h - 4;
					}
				}
			}
		}
		return true;
	}
}

internal class BackstagePopup : DropDownForm
{
	private BackstageDropDown _backstage;
	private IItemSelector _selectedItem;
	private List<IItemSelector> _items = new List<IItemSelector>();

	/// <summary>
	/// The popup is embedded and covers the form. ContentView must be the BackstageHost made by
	/// CreateContentView so that its Settings can be set here.
	/// </summary>
	public BackstagePopup(AppButtonDropDown r)
		: base(r)
	{
		_backstage = (BackstageDropDown)r.PopupItem;
		((BackstageHost)ContentView).Settings = _backstage;
		AcceptsFocus = true;
		RestoreOnClose = true;
		IsEnterBlocked = true;
		IsEscapeBlocked = true;
		IsClosing = true;
		this.IsEmbedded = true;
	}

	protected override bool TryPositionOverride(ref int x, ref int y, ref int w, ref int h, Rectangle popupRect)
	{
		// the backstage fills the form: here Both makes the view follow the element's size
		ContentView.AutoSizeElement = AutoSizeElement.None;
		// The popup takes the parent form's whole client area with automatic sizing turned off.
		ContentView.Element.AutoWidth = ContentView.Element.AutoHeight = false;
		x = ParentForm.ClientRectangle.X;
		y = ParentForm.ClientRectangle.Y;
		w = ParentForm.ClientRectangle.Width;
		h = ParentForm.ClientRectangle.Height;
		return true;
	}

	protected override void OnDpiChangedAfterParent(EventArgs e)
	{
		base.OnDpiChangedAfterParent(e);
		// Position and style are refreshed after a DPI change only while the popup is visible.
		if (Visible)
		{
			PositionToElement();
			ApplyStyle();
		}
	}

	protected override bool ClipsToRoundedCorners
	{
		get
		{
			return false;
		}
	}

	internal override XView CreateContentView()
	{
		return new BackstageHost();
	}

	protected override void NotifyVisible()
	{
		// The app button comes first and must implement IItemSelector. The left items follow in
		// order, and each one gets an ItemSelected handler.
		_items.Clear();
		_items.Add((IItemSelector)_backstage.AppButton);
		this.AddItems(_backstage.LeftItems.Children);
		this.AddItems(_backstage.LeftExtraItems.Children);

		// The first visible, enabled item that is already selected becomes the start item, or else
		// the first highlighted one. It is recorded without scrolling and then selected.
		IItemSelector item = SelectableItems.FirstOrDefault(x => x.IsSelected);
		if (item != null)
		{
			this.SetSelectedItem(item, false);
			item.SelectItem();
		}
		else
		{
			item = SelectableItems.FirstOrDefault(x => x.IsHighlighted);
			if (item != null)
			{
				this.SetSelectedItem(item, false);
				item.SelectItem();
			}
		}

		base.NotifyVisible();
	}

	protected override void RaiseCloseRequested(CancelEventArgs e)
	{
		// A backstage view raises its Closing event with the same CancelEventArgs before the base
		// handling runs.
		C1BackstageView view = OwnerDropDown.RibbonItem as C1BackstageView;
		if (view != null)
			view.RaiseClosing(e);
		base.RaiseCloseRequested(e);
	}

	protected override void OnHiding()
	{
		base.OnHiding();
		if (_selectedItem != null)
		{
			_selectedItem.IsSelected = false;
			_selectedItem = null;
		}
		foreach (IItemSelector item in _items)
			item.ItemSelected -= OnItemSelected;
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		bool rtl = OwnerDropDown.IsRightToLeft;

		base.OnKeyDown(e);
		if (!e.Handled && !KeyTipsShown)
		{
			switch (e.KeyCode)
			{
				case Keys.IMEConvert:
				case Keys.IMENonconvert:
				case Keys.IMEAccept:
				case Keys.IMEModeChange:
				case Keys.Prior:
				case Keys.Next:
					break;
				case Keys.Space:
					// Space acts like Enter.
					if (this.HandleEnter())
						e.Handled = true;
					break;
				case Keys.Enter:
					if (this.HandleEnter())
						e.Handled = true;
					break;
				case Keys.Left:
					// Only the arrow that points away from the tab list activates the item: Left
					// in right-to-left layout, Right otherwise.
					if (rtl && this.HandleHorizontal())
						e.Handled = true;
					break;
				case Keys.Escape:
					IsClosing = false;
					CloseDropDown(false);
					e.Handled = true;
					break;
				case Keys.Right:
					if (!rtl && this.HandleHorizontal())
						e.Handled = true;
					break;
				case Keys.Up:
					if (this.HandleUp())
						e.Handled = true;
					break;
				case Keys.Down:
					if (this.HandleDown())
						e.Handled = true;
					break;
				case Keys.Home:
					if (this.HandleHome())
						e.Handled = true;
					break;
				case Keys.End:
					if (this.HandleEnd())
						e.Handled = true;
					break;
			}
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		base.OnKeyPress(e);
		if (!e.Handled && !KeyTipsShown && e.KeyChar > ' ')
		{
			IMnemonicElement el = Element.FindMnemonic(_backstage, e.KeyChar);
			if (el != null)
				e.Handled = el.HandleMnemonic();
		}
	}

	/// <summary>
	/// Evaluated again on each enumeration, so it always reflects current visibility and enabled
	/// state.
	/// </summary>
	private IEnumerable<IItemSelector> SelectableItems
	{
		get
		{
			return _items.Where(x =>
			{
				Element el = x as Element;
				return el != null && el.Visible && el.Enabled;
			});
		}
	}

	private void AddItems(ElementList list)
	{
		foreach (object o in list)
		{
			// Every entry is cast to Element, which throws for anything else. Elements that are
			// not item selectors are skipped.
			IItemSelector item = (Element)o as IItemSelector;
			if (item != null)
			{
				item.ItemSelected += OnItemSelected;
				_items.Add(item);
			}
		}
	}

	/// <summary>
	/// A selected tab is shown in the backstage, and the previously tracked item is deselected.
	/// </summary>
	private void OnItemSelected(object sender, EventArgs e)
	{
		BackstageTabItem tab = sender as BackstageTabItem;
		if (tab != null)
			_backstage.SelectTab(tab);

		IItemSelector item = sender as IItemSelector;
		if (_selectedItem != item)
		{
			if (_selectedItem != null)
				_selectedItem.IsSelected = false;
			_selectedItem = item;
		}
	}

	private bool HandleEnter()
	{
		(_selectedItem as XRibbonButton)?.ExecuteDefaultAction();
		return this.ActivateSelectedItem();
	}

	private bool HandleHorizontal()
	{
		return this.ActivateSelectedItem();
	}

	private bool HandleHome()
	{
		if (_selectedItem == null)
			return false;
		// Nothing happens when no item is selected or when the selected item is both highlighted
		// and checked. If ActivateSelectedItem succeeds, the && short-circuits, no jump to the
		// first item happens and false is returned.
		if (_selectedItem != null && _selectedItem.IsHighlighted && _selectedItem.IsChecked)
			return false;
		return !this.ActivateSelectedItem() && this.SetSelectedItem(SelectableItems.FirstOrDefault(), true);
	}

	private bool HandleEnd()
	{
		if (_selectedItem == null)
			return false;
		if (_selectedItem != null && _selectedItem.IsHighlighted && _selectedItem.IsChecked)
			return false;
		return !this.ActivateSelectedItem() && this.SetSelectedItem(SelectableItems.LastOrDefault(), true);
	}

	private bool HandleDown()
	{
		if (!SelectableItems.Any())
			return false;
		// Arrow keys are ignored while the selected item is highlighted and checked.
		if (_selectedItem != null && _selectedItem.IsHighlighted && _selectedItem.IsChecked)
			return false;
		if (_selectedItem == null)
		{
			this.SetSelectedItem(SelectableItems.First(), true);
			return true;
		}

		List<IItemSelector> list = SelectableItems.ToList();
		// Wraps from the end to the start. With 4 items and index 3 selected, 4 becomes 0. A
		// selected item that is no longer selectable gives -1+1 = 0.
		int ind = list.IndexOf(_selectedItem) + 1;
		if (ind > list.Count - 1)
			ind = 0;
		return this.SetSelectedItem(list[ind], true);
	}

	private bool HandleUp()
	{
		if (!SelectableItems.Any())
			return false;
		if (_selectedItem != null && _selectedItem.IsHighlighted && _selectedItem.IsChecked)
			return false;
		if (_selectedItem == null)
		{
			this.SetSelectedItem(SelectableItems.Last(), true);
			return true;
		}

		List<IItemSelector> list = SelectableItems.ToList();
		// Wraps from the start to the end. An unselectable current item gives -2, which becomes
		// the last item.
		int ind = list.IndexOf(_selectedItem) - 1;
		if (ind < 0)
			ind = list.Count - 1;
		return this.SetSelectedItem(list[ind], true);
	}

	private bool ActivateSelectedItem()
	{
		// Only an item that is highlighted but not yet checked is activated.
		if (_selectedItem != null && _selectedItem.IsHighlighted && !_selectedItem.IsChecked)
		{
			_selectedItem.SelectItem();
			return true;
		}
		return false;
	}

	private bool SetSelectedItem(IItemSelector item, bool scrollIntoView = false)
	{
		// Returns false when item is already the tracked selection. An item that is already
		// selected and is a tab has its tab shown directly, without setting IsSelected again.
		if (item != _selectedItem)
		{
			if (_selectedItem != null)
				_selectedItem.IsSelected = false;
			_selectedItem = item;
			if (scrollIntoView)
				_backstage.ScrollElementIntoView((Element)item);
			if (item.IsSelected)
			{
				BackstageTabItem tab = item as BackstageTabItem;
				if (tab != null)
				{
					_backstage.SelectTab(tab);
					return true;
				}
			}
			item.IsSelected = true;
			return true;
		}
		return false;
	}

	internal class BackstageHost : DropDownForm.PopupView
	{
		private const int WM_NCHITTEST = 0x84;
		private const int WM_NCMOUSEMOVE = 0xA0;
		private const int WM_NCLBUTTONDOWN = 0xA1;
		private const int WM_NCLBUTTONUP = 0xA2;
		private const int HTTRANSPARENT = -1;

		private BackstageDropDown _settings;

		/// <summary>
		/// Simulates the mouse entering the view.
		/// </summary>
		internal void EnsureAccessibilityItem()
		{
			this.OnMouseEnter(EventArgs.Empty);
		}

		internal BackstageDropDown Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}

		/// <summary>
		/// Non-client mouse messages go to the backstage's system buttons first, and a message they
		/// handle skips the default processing. Settings must be assigned before any message
		/// arrives.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_NCLBUTTONUP:
					if (Settings.SystemButtons.ProcessNcButtonUp(ref m))
						return;
					break;
				case WM_NCLBUTTONDOWN:
					if (Settings.SystemButtons.ProcessNcButtonDown(ref m))
						return;
					break;
				case WM_NCMOUSEMOVE:
					if (Settings.SystemButtons.ProcessNcMouseMove(ref m))
						return;
					break;
				case WM_NCHITTEST:
					// The screen coordinates in lParam are turned into client coordinates for hit
					// testing. Over the caption panel the view answers HTTRANSPARENT, so Windows
					// sends the hit test on to the window underneath.
					int x = Win32.GET_X_LPARAM(m.LParam);
					int y = Win32.GET_Y_LPARAM(m.LParam);
					Point pt = PointToClient(new Point(x, y));
					Element element = HitTest(pt);
					if (Settings.IsCaptionPanel(element))
					{
						m.Result = new IntPtr(HTTRANSPARENT);
						return;
					}
					if (Settings.SystemButtons.ProcessNcHitTest(ref m))
						return;
					break;
			}
			base.WndProc(ref m);
		}

		public BackstageHost()
		{
		}
	}
}

#endregion
