/*
 * Three internal popup classes work out where ribbon drop-downs appear on screen and how big they
 * are. ScrollableDropDownLayout sizes a combo box list from its visible and total item heights,
 * clamps it to the monitor's working area, adds a vertical scroll bar when the list cannot show
 * everything, and tracks which button is hot. It also exposes the list to UI Automation.
 * PopupPositioner places a quick-access-toolbar context menu either centered over its owner
 * control or at a stored point. ListDropDownLayout places a calendar popup next to its owner and
 * flips it above the owner when there is no room below.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using C1.Framework;
using C1.Win.Accessibility;

namespace C1.Win.Ribbon
{
	#region ScrollableDropDownLayout
	/// <summary>
	/// Drop-down form for a RibbonComboBoxElement; the constructor casts the element's Pane to
	/// DropDownScrollPane, so any other pane type throws there.
	/// </summary>
	internal class ScrollableDropDownLayout : DropDownForm
	{
		/// <summary>
		/// A non-editable combo lets the popup take focus and keeps Enter and Escape blocked; an
		/// editable combo leaves focus in its edit box, which NotifyVisible focuses.
		/// </summary>
		public ScrollableDropDownLayout(RibbonComboBoxElement pane) : base(pane)
		{
			_pane = pane;
			_dropDownMenuPane = (DropDownScrollPane)pane.Pane;
			RestoreOnClose = true;
			UsesStyledBackground = true;
			if (!pane.IsEditable)
			{
				AcceptsFocus = true;
				IsEnterBlocked = true;
				IsEscapeBlocked = true;
			}
		}

		private RibbonComboBoxElement _pane;
		private DropDownScrollPane _dropDownMenuPane;

		#region Protected members

		protected override Image PopupBackgroundImage
		{
			get
			{
				var itemHost = OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackgroundImage;
			}
		}

		/// <summary>
		/// Before every placement the scroll panel is reset to vertical scrolling, scrolled back to
		/// the top and given a width of -1 for both panel and content; PositionPopup later sets the
		/// real sizes. Always returns false.
		/// </summary>
		protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
		{
			var sbPanel = _dropDownMenuPane.ScrollBarPanel;

			sbPanel.ScrollBars = ScrollBars.Vertical;
			sbPanel.ScrollablePanel.ScrollPosition = Point.Empty;
			sbPanel.ContentElement.Width = -1;
			sbPanel.Width = -1;

			return false;
		}

		protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
		{
			var sbPanel = _dropDownMenuPane.ScrollBarPanel;

			// determine height of drop down
			int panelHeight = _pane.GetVisibleHeight();
			// The list starts at the height its visible items need; the screen checks below may
			// shrink it.
			sbPanel.Height = panelHeight;

			// topHeight sums the fixed parts outside the list: separator plus secondary panel only
			// when the secondary panel has children, plus the grip when the combo is resizable.
			int topHeight = 0;
			if (_dropDownMenuPane.SecondaryPanel.HasChildren)
			{
				topHeight += _dropDownMenuPane.SeparatorPanel.Height + _dropDownMenuPane.SecondaryPanel.Height;
			}
			if (_pane.IsResizable)
			{
				topHeight += _dropDownMenuPane.GripPanel.Height;
			}

			int scrollBarHeight = _pane.GetTotalHeight();

			// Resizing may not go below 40 logical units of list, or the whole list if it is
			// shorter. Example: total 300, topHeight 10 at 96 DPI gives minimum 50 and initial
			// 310.
			_dropDownMenuPane.MinimumHeight = topHeight + Math.Min(scrollBarHeight, LogicalToDeviceUnits(40));
			_dropDownMenuPane.InitialHeight = topHeight + scrollBarHeight;

			height = topHeight + panelHeight;

			// determine width of drop down
			int paneWidth = _dropDownMenuPane.Width;
			sbPanel.ContentElement.Width = paneWidth;

			width = paneWidth;

			// check borders
			int border = LogicalToDeviceUnits(4);

			width += border;
			height += border;

			// find best location
			Rectangle ownerBounds = bounds;
			Rectangle workingArea = Screen.FromRectangle(ownerBounds).WorkingArea;
			// belowScreen ends up true whenever the popup was placed or pushed upward; it is then
			// used to put the grip on top.
			bool belowScreen = false;

			bool rlp = _pane.IsRightLocationPreferred;

			// just position the dropped part
			if (_pane.IsDropDown)
			{
				y = ownerBounds.Top;

				// check bottom
				if (y + height > workingArea.Bottom)
				{
					y = workingArea.Bottom - height;

					// check top
					if (y < workingArea.Top)
					{
						y = workingArea.Top;
						height = workingArea.Bottom - y;

						int scrBarHeight = height - topHeight - border;
						sbPanel.Height = scrBarHeight;
					}
					else
					{
						belowScreen = true;
					}
				}
			}
			else
			{
				if (DropDownsOnTop)
				{
					y = ownerBounds.Top - height;
					belowScreen = true;

					if (y < workingArea.Top)
					{
						y = workingArea.Top;
					}
				}
				else
				{
					// Opens below the owner and flips above it if it overflows. If neither fits,
					// it stays below and the list shrinks to the screen bottom. Example: owner
					// 880–900, bottom 1040, height 400 gives 1300 > 1040, so y = 480.
					y = ownerBounds.Bottom;

					// check bottom
					if (y + height > workingArea.Bottom)
					{
						y = ownerBounds.Top - height;

						if (y < workingArea.Top)
						{
							y = ownerBounds.Bottom;
							height = workingArea.Bottom - y;

							int scrBarHeight = height - topHeight - border;
							sbPanel.Height = scrBarHeight;
						}
						else
						{
							belowScreen = true;
						}
					}
				}
			}

			// The scroll bar is forced whenever the list area is shorter than the full content or
			// the user can resize. The popup widens by the bar's width, so the content keeps
			// paneWidth.
			if (height - topHeight - border < scrollBarHeight ||
			    _pane.IsResizable)
			{
				sbPanel.ForceScrollBars = true;
				paneWidth += sbPanel.ScrollBarVertical.Width;

				sbPanel.Width = paneWidth;

				// width with borders
				width = paneWidth + border;
			}
			else
			{
				sbPanel.ForceScrollBars = false;
				sbPanel.ScrollBars = ScrollBars.None;
			}

			// Nested drop-downs sit beside the owner with a 1 logical unit gap and switch sides
			// when the preferred side leaves the working area.
			if (_pane.IsDropDown)
			{
				// subdropdown
				int gap = LogicalToDeviceUnits(1);

				if (!rlp)
				{
					x = ownerBounds.Right + gap;

					// check right
					if (x + width > workingArea.Right)
					{
						x = ownerBounds.Left - width - gap;
					}
				}
				else
				{
					x = ownerBounds.Left - width - gap;

					// check left
					if (x < workingArea.Left)
					{
						x = ownerBounds.Right + gap;
					}
				}
			}
			else
			{
				// A top-level popup is at least as wide as its owner; the extra width goes to the
				// content, minus border and any forced scroll bar.
				if (width < ownerBounds.Width)
				{
					width = ownerBounds.Width;

					paneWidth = width - border;
					sbPanel.Width = paneWidth;

					if (sbPanel.ForceScrollBars)
						paneWidth -= sbPanel.ScrollBarVertical.Width;

					sbPanel.ContentElement.Width = paneWidth;
				}

				// With right location preferred, Left and Right swap edges. Example of Center:
				// owner X 100, width 200, popup 300 gives x = 50.
				switch (_pane.DropDownAlignment)
				{
				case DropDownAlignment.Default:
				case DropDownAlignment.Left:
					x = rlp ? ownerBounds.Right - width : ownerBounds.X;
					break;
				case DropDownAlignment.Center:
					x = ownerBounds.X + (ownerBounds.Width - width) / 2;
					break;
				case DropDownAlignment.Right:
					x = rlp ? ownerBounds.X : ownerBounds.Right - width;
					break;
				}

				// check right
				if (x + width > workingArea.Right)
				{
					x = workingArea.Right - width;
				}
			}

			// check left
			if (x < workingArea.Left)
			{
				x = workingArea.Left;
			}

			_dropDownMenuPane.GripOnTop = belowScreen;
		}

		/// <summary>
		/// Subscribes to HotChanged on the enabled buttons, which OnHiding unsubscribes again. The
		/// layout flag is set after the base call.
		/// </summary>
		protected override void NotifyVisible()
		{
			foreach (XRibbonButton item in _pane.EnabledButtons)
				item.HotChanged += _HotChanged;
			if (!_pane.IsDesignMode() &&
			    _pane.IsEditable)
			{
				// focus the text box
				var tb = _pane.EditBox;

				if (!tb.Focused)
					tb.Focus();
			}

			base.NotifyVisible();

			_dropDownMenuPane.NeedsLayout = true;
		}

		/// <summary>
		/// The highlight is cleared before handlers are detached, so a stale hot button does not
		/// stay highlighted.
		/// </summary>
		protected override void OnHiding()
		{
			_pane.HighlightedButton = null;
			foreach (XRibbonButton item in _pane.EnabledButtons)
				item.HotChanged -= _HotChanged;

			base.OnHiding();
		}

		/// <summary>
		/// Keys reach the combo only when the base did not handle them, key tips are hidden and the
		/// combo is not editable; an editable combo's edit box deals with its own keys.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (!e.Handled && 
			    !KeyTipsShown &&
			    !_pane.IsEditable)
			{
				_pane.HandleKeyDown(e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			if (!e.Handled && 
			    !KeyTipsShown &&
			    !_pane.IsEditable)
			{
				_pane.HandleKeyPress(e);
			}
		}

		internal override XView CreateContentView()
		{
			return new ComboDropDownView();
		}

		#endregion
		#region Event handlers

		/// <summary>
		/// Ignored while layout is pending. Only a button becoming hot moves the highlight; a
		/// button losing hot leaves it unchanged.
		/// </summary>
		private void _HotChanged(object sender, EventArgs e)
		{
			if (!IsLayoutPending)
			{
				XRibbonButton button = (XRibbonButton)sender;

				if (button.IsHot)
				{
					_pane.HighlightedButton = button;
				}
			}
		}

		#endregion
		#region View

		/// <summary>
		/// Content view that presents the combo list to UI Automation as a single-selection list.
		/// </summary>
		private class ComboDropDownView : DropDownForm.PopupView, ISupportUiaContainer, ISelectionProvider
		{
			public ComboDropDownView()
			{
				SetStyle(ControlStyles.Selectable, false); // a click on the list leaves the focus where it is (the editable combo's box)
			}

			/// <summary>
			/// Reads the host item of the view's element and casts it to RibbonComboBox; it throws
			/// if the host is another type.
			/// </summary>
			private RibbonComboBox dropDown
			{
				get { return (RibbonComboBox)((XRibbonDropDownPane)Element).HostRibbonItem; }
			}

			/// <summary>
			/// The view itself serves as the list's item container and selection provider.
			/// </summary>
			protected override void EnsureAccessibilityItem()
			{
				AccessibilityItem = new Accessibility.Items.UiaList(
					(Accessibility.UiaItemContainer)dropDown.UiaElement,
					HostDropDown,
					HostDropDown,
					this,
					this,
					null,
					this);

				AccessibilityItem.Initialize();
			}

			#region ISupportUiaContainer Members

			/// <summary>
			/// Builds a new list on each call. Only RibbonButton items become list items; other
			/// ribbon items are skipped.
			/// </summary>
			IEnumerable<Accessibility.UiaItem> Accessibility.ISupportUiaContainer.InnerItems
			{
				get
				{
					List<Accessibility.UiaItem> children = new List<Accessibility.UiaItem>();

					foreach (RibbonItem item in dropDown.Items)
					{
						RibbonButton button = item as RibbonButton;

						if (button != null)
						{
							Accessibility.Items.UiaListItem uiaItem = new Accessibility.Items.UiaListItem(
								AccessibilityItem,
								item.XRibbonElement,
								button,
								button,
								null,
								null,
								null);

							children.Add(uiaItem);
						}
					}

					return children;
				}
			}

			#endregion

			#region ISelectionProvider Members

			/// <summary>
			/// One item at most can be selected, and having no selection is allowed.
			/// </summary>
			bool ISelectionProvider.CanSelectMultiple
			{
				get { return false; }
			}

			bool ISelectionProvider.IsSelectionRequired
			{
				get { return false; }
			}

			System.Windows.Automation.Provider.IRawElementProviderSimple[] ISelectionProvider.GetSelection()
			{
				// Returns a one-element array holding the selected item's UIA element, or null
				// when there is no element or no selection.
				System.Windows.Automation.Provider.IRawElementProviderSimple[] retVal = Element != null && dropDown.SelectedItem != null ?
					new Accessibility.UiaItem[] { dropDown.SelectedItem.UiaElement } : null;
				return retVal;
			}

			#endregion
		}

		#endregion
	}
	#endregion

	#region PopupPositioner

	/// <summary>
	/// Popup placement for a QatContextMenu; both overrides cast OwnerDropDown to that type.
	/// </summary>
	internal class PopupPositioner : RibbonDropDownPopup
	{
		public PopupPositioner(QatContextMenu popupItem) : base(popupItem)
		{
		}

		/// <summary>
		/// Measures the scroll panel's natural size with a graphics context from the content view,
		/// then adds a fixed 4 pixel border that is not DPI-scaled. It returns true after setting
		/// all four values.
		/// </summary>
		protected override bool TryPositionOverride(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
		{
			QatContextMenu pi = (QatContextMenu)OwnerDropDown;
			
			// get size
			ScrollablePanel sp = Parts.ScrollPanel;
			sp.Width = -1;
			sp.Height = -1;

			using (Graphics g = ContentView.CreateGraphics())
			{
				sp.Layout(g);
			}

			width = sp.Width;
			height = sp.Height;
			Parts.Content.Size = new Size(width, height);

			Parts.ControlHeight = height;
			Parts.PanelHeight = height;

			// check borders
			width = width + 4;
			height = height + 4;

			x = pi.PopupLocation.X;
			y = pi.PopupLocation.Y;

			// get owner
			Control c = pi.PopupControl;

			// When the owner control is visible, the menu is centered over the owner's client area
			// clipped to the monitor that contains the owner's center.
			if (c != null && c.Visible)
			{
				// check psys monitors
				Rectangle ownerBounds = c.RectangleToScreen(c.ClientRectangle);

				x = ownerBounds.Width / 2 + ownerBounds.X;
				y = ownerBounds.Height / 2 + ownerBounds.Y;
				Rectangle workingArea = Screen.FromPoint(new Point(x, y)).WorkingArea;

				ownerBounds.Intersect(workingArea);

				// Example: clipped owner X 0, width 800, menu 204 gives x = 298.
				x = (ownerBounds.Width - width) / 2 + ownerBounds.X;

				// check right
				if (x + width > workingArea.Right)
				{
					x = workingArea.Right - width;
				}

				// check left
				if (x < workingArea.Left)
				{
					x = workingArea.Left;
				}

				y = (ownerBounds.Height - height) / 2 + ownerBounds.Y;

				// check bottom
				if (y + height > workingArea.Bottom)
				{
					y = workingArea.Bottom - height;
				}

				// check top
				if (y < workingArea.Top)
				{
					y = workingArea.Top;
				}
			}
			else
			{
			    // check psys monitors
				Rectangle workingArea = Screen.FromPoint(new Point(x, y)).WorkingArea;

				// check right
				if (!pi.IsRibbonSourced)
				{
				    if (x + width > workingArea.Right)
				    {
				        x = x - width;

				        // check left
				        if (x < workingArea.Left)
				        {
				            x = workingArea.Right - width;
				        }
				    }
				}
				else
				{
					// A ribbon-sourced menu opens to the left of the point and returns to the
					// right only if it fits there.
					x = x - width;

					// check left
					if (x < workingArea.Left)
					{
						// check right
					    if (x + width + width <= workingArea.Right)
					    {
					        x = x + width;
					    }
					}
				}

				if (x < workingArea.Left)
				{
					x = workingArea.Left;
				}

				// check bottom
				if (y + height > workingArea.Bottom)
				{
					y = y - height;

					// check top
					if (y < workingArea.Top)
					{
						y = workingArea.Bottom - height;
					}
				}
			}

			return true;
		}

		protected override Control GetHostControl()
		{
			QatContextMenu pi = (QatContextMenu)OwnerDropDown;
			return pi.GetPopupOwner();
		}
	}

	#endregion

	#region ListDropDownLayout

	/// <summary>
	/// Drop-down form for a CalendarRibbonItem; it takes focus and blocks Enter and Escape.
	/// </summary>
	internal class ListDropDownLayout : DropDownForm
	{
		public ListDropDownLayout(CalendarRibbonItem item) : base(item)
		{
			RestoreOnClose = true;
			AcceptsFocus = true;
			IsEnterBlocked = true;
			IsEscapeBlocked = true;
			UsesStyledBackground = true;
		}

		internal override XView CreateContentView()
		{
			return new ListPopupView();
		}

		protected override Image PopupBackgroundImage
		{
			get
			{
				var itemHost = OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackgroundImage;
			}
		}

		#region Properties

		internal override System.Windows.Forms.AccessibleRole AccessibilityRole
		{
			get { return System.Windows.Forms.AccessibleRole.Window; }
		}

		#endregion
		#region Protected members

		/// <summary>
		/// Keeps the incoming size and adds a border of 4 logical units before choosing x and y.
		/// </summary>
		protected override void PositionPopup(ref int x, ref int y, ref int width, ref int height, Rectangle bounds)
		{
			width = width + LogicalToDeviceUnits(4);
			height = height + LogicalToDeviceUnits(4);

			// find best location
			Rectangle ownerBounds = bounds;
			Rectangle workingArea = Screen.FromRectangle(ownerBounds).WorkingArea;
			bool rlp = OwnerDropDown.IsRightLocationPreferred;

			switch (OwnerDropDown.DropDownAlignment)
			{
				case DropDownAlignment.Default:
					{
						// A popup wider than the owner is centered on it. Example: owner width
						// 100, popup 160 gives x = X - 30. A narrower popup is aligned to the
						// owner's right edge, or to its left edge when right location is
						// preferred.
						if (width >= ownerBounds.Width)
						{
							x = ownerBounds.X - ((width - ownerBounds.Width) / 2);
						}
						else
						{
							if (!rlp)
							{
								x = ownerBounds.Right - width;
							}
							else
							{
								x = ownerBounds.X;
							}
						}
					}
					break;
				case DropDownAlignment.Left:
					if (!rlp)
					{
						x = ownerBounds.X;
					}
					else
					{
						x = ownerBounds.Right - width;
					}
					break;
				case DropDownAlignment.Center:
					x = ownerBounds.X + (ownerBounds.Width - width) / 2;
					break;
				case DropDownAlignment.Right:
					if (!rlp)
					{
						x = ownerBounds.Right - width;
					}
					else
					{
						x = ownerBounds.X;
					}
					break;
			}


			// check right
			if (x + width > workingArea.Right)
			{
				x = workingArea.Right - width;
			}

			// check left
			if (x < workingArea.Left)
			{
				x = workingArea.Left;
			}

			// check top
			if (DropDownsOnTop)
			{
				y = ownerBounds.Top - height;

				if (y < workingArea.Top)
				{
					y = workingArea.Top;
				}
			}
			else
			{
				// Opens below the owner and flips above on overflow. If above does not fit either,
				// it is bottom-aligned to the working area, without shrinking.
				y = ownerBounds.Bottom;

				// check bottom
				if (y + height > workingArea.Bottom)
				{
					y = ownerBounds.Top - height;

					if (y < workingArea.Top)
					{
						y = workingArea.Bottom - height;
					}
				}
			}

		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			if (!e.Handled && !KeyTipsShown)
			{
				// F4, or Alt+Up with no other modifier, closes the popup.
				if ((e.KeyData == Keys.F4) || ((e.Modifiers == Keys.Alt) && (e.KeyCode == Keys.Up)))
				{
					e.Handled = true;
					RequestClose();
				}
			}
		}

		#endregion
		#region View

		private class ListPopupView : DropDownForm.PopupView
		{
			public ListPopupView()
			{
				// A zero step size stops the view from scrolling.
				SmallChange = new Size(0, 0);	// disable scrolling
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				base.OnMouseDown(e);

				// Releases mouse capture when a day cell grabbed it on press.
				if (CapturedElement is CalendarPanel.DayElement)
					CapturedElement = null;
			}

			// the calendar takes the arrow keys (WinForms would use them as dialog keys)
			protected override bool IsInputKey(Keys keyData)
			{
				// keyData carries modifier bits, so only the four unmodified arrow keys fall in
				// this range; Shift+Arrow and similar go to the base check.
				return (keyData >= Keys.Left && keyData <= Keys.Down) || base.IsInputKey(keyData);
			}

		}

		#endregion
	}

	#endregion
}
