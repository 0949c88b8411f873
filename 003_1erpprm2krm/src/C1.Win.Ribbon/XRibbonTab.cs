/*
 * Implements the header of a ribbon tab. It draws the caption and an optional icon, keeps the
 * tab's list of visible groups, and builds the tab's content panel from that list. RefreshGroups
 * rebuilds the content: groups that are not collapsed go in directly, collapsed ones are wrapped
 * in group buttons, and when the ribbon root is hidden all of them go into a TabDropDown popup
 * instead. ApplyStyles then styles the tab and whatever was built. Selection runs through OnClick
 * and OnCheckedChanged, which uncheck the other tabs, notify the RibbonTab and refresh the ribbon
 * layout. The popup interfaces let popup navigation find this tab by its key tip or mnemonic and,
 * once it is selected, reach the groups it shows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using C1.Framework;
using C1.Util.Win;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Class implementing UI for <see cref="RibbonTab"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonTab : RadioButtonElement, IRibbonElement, IToolTipElement, IPopupLocator, IPopupManager
	{
		/// <summary>
		/// Set only by a left mouse-down that went on to OnClick, so OnDoubleClick toggles
		/// minimizing only for a mouse double-click.
		/// </summary>
		private bool _clickedWithMouse;
		/// <summary>
		/// True while ToolTipText holds a copy of the caption because the caption is hidden; it
		/// lets ApplyTextLayout clear that copy later without wiping a tooltip given through
		/// SetToolTip.
		/// </summary>
		private bool _tooltipRecovery;
		/// <summary>
		/// True from a left mouse-down until the left button is released or capture is lost; while
		/// it is set, OnMouseMove recomputes IsHot from the cursor position.
		/// </summary>
		private bool _mouseDown;
		private readonly IconElementWithStates _icon;
		private readonly RibbonTabStackPanel _area;
		private readonly RibbonOverflowButton _overflowButton;
		/// <summary>
		/// Never null and kept upper-case by the KeyTipText setter.
		/// </summary>
		private string _shortcut = string.Empty;
		/// <summary>
		/// Groups in display order; RefreshGroups reads this list to rebuild the content panel.
		/// </summary>
		private readonly List<XRibbonGroup> _visibleGroups = new List<XRibbonGroup>();
		/// <summary>
		/// Buttons that currently host collapsed groups; emptied and refilled on every
		/// RefreshGroups.
		/// </summary>
		private readonly List<XRibbonGroupButton> _visibleGroupButtons = new List<XRibbonGroupButton>();
		/// <summary>
		/// Any change to this set goes through IconSet_CollectionChanged to OnImageChanged.
		/// </summary>
		private readonly IconSet _iconSet = new IconSet();
		private AccessibleWrapperElement _innerText;
		private bool _showContent = true;
		private bool _showGroupPopup = true;
		/// <summary>
		/// Exists only while the ribbon root is hidden; it then holds the groups in a popup.
		/// Otherwise it is null.
		/// </summary>
		private TabDropDown _groupPopupElement;
		private RibbonTabColor _groupAreaColor;

		/// <summary>
		/// The icon starts hidden until ApplyImageStyle finds a non-default image. The overflow
		/// button is created here but added to the content only by RefreshGroups in simplified
		/// view.
		/// </summary>
		internal XRibbonTab(IRibbonItem item)
		{
			this.RibbonItem = item;
			ToolTipText = string.Empty;
			_area = new RibbonTabStackPanel(this);
			_icon = new IconElementWithStates(RibbonItem);

			_icon.AllowImageScaling = true;
			_icon.Visible = false;

			_innerText = new AccessibleWrapperElement(null);

			Children.Add(_icon);
			Children.Add(_innerText);

			_overflowButton = new RibbonOverflowButton(RibbonItem);
			_iconSet.CollectionChanged += IconSet_CollectionChanged;
		}

		/// <summary>
		/// Also unsubscribes from the icon set, so later icon changes no longer update the ribbon,
		/// and then empties the content, the popup, the group buttons and the group list.
		/// </summary>
		internal void ClearGroups()
		{
			_iconSet.CollectionChanged -= IconSet_CollectionChanged;
			ContentElement.Children.Clear();
			ClearHiddenGroups();
			ClearGroupButtons();
			_visibleGroups.Clear();
		}

		string IPopupLocator.GetDisplayName()
		{
			// Hidden tabs give an empty name. An explicit key tip wins over the mnemonic taken
			// from the caption.
			if (!IsVisible)
				return string.Empty;

			var name = _shortcut;
			if (name.Length == 0)
				name = RibbonUtil.ExtractMnemonics(Text);
			return name;
		}

		Point IPopupLocator.ComputePopupLocation(Size clientSize, Rectangle buttonBounds)
		{
			// Centers the popup horizontally on the button and puts its top at three quarters of
			// the button height. Example: a button at X=100, Y=0, size 60x40 with a client width
			// of 20 gives the point (120, 30).
			return new Point(
				(buttonBounds.Width - clientSize.Width) / 2 + buttonBounds.X,
				buttonBounds.Height * 3 / 4 + buttonBounds.Y);
		}

		IPopupManager IPopupLocator.GetOwner()
		{
			// Selects the tab and pumps pending messages so the selection and layout finish before
			// the caller asks for popups through RegisterPopups.
			this.PerformClick();
			Application.DoEvents();
			return this;
		}

		void IPopupManager.RegisterPopups(List<IPopupLocator> popups)
		{
			// Only the selected tab registers anything.
			if (!Checked)
			{
				return;
			}

			C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
			ElementList elements = ContentElement.Children;
			// While the ribbon is minimized, the groups live in the popup's panel rather than in
			// the content element.
			if (ribbon.Minimized && _groupPopupElement != null)
			{
				elements = (_groupPopupElement.DropDownContent as DropDownPane).GroupPanel.Children;
			}
			for (int i = 0; i < elements.Count; i++)
			{
				Element element = elements[i];
				if (!element.Visible)
				{
					continue;
				}
				// Visible group buttons register themselves; visible groups add their own elements
				// through CollectElements.
				if (element is XRibbonGroupButton)
				{
					popups.Add((IPopupLocator)element);
				}
				else
				{
					XRibbonGroup group = element as XRibbonGroup;
					if (group != null)
					{
						group.CollectElements(popups);
					}
				}
			}
		}

		/// <summary>
		/// Close popups.
		/// </summary>
		void IPopupManager.ClosePopups()
		{
			// Only the hidden-groups drop-down is closed here.
			if (_groupPopupElement != null)
			{
				_groupPopupElement.IsDroppedDown = false;
			}
		}

		/// <summary>
		/// Get shortcut key for this tab.
		/// </summary>
		internal string KeyTipText
		{
			get
			{
				return _shortcut;
			}
			set
			{
				// A null value becomes empty; for example, "h" is stored as "H".
				_shortcut = value == null ? string.Empty : value.ToUpper(CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Gets icon.
		/// </summary>
		internal IconElementWithStates ImageElement
		{
			get { return _icon; }
		}

		/// <summary>
		/// Gets reference to the element which represents caption.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public TextElement TextElement
		{
			get { return _innerText; }
		}

		internal List<XRibbonGroup> Groups
		{
			get { return _visibleGroups; }
		}

		internal List<XRibbonGroupButton> GroupButtons
		{
			get { return _visibleGroupButtons; }
		}

		internal IconSet Icons
		{
			get { return _iconSet; }
		}

		void IconSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnImageChanged();
		}

		internal DropDownForm GroupSettings
		{
			get { return _overflowButton.PopupForm; }
		}

		/// <summary>
		/// Gets the ribbon item of the tab.
		/// </summary>
		public IRibbonItem RibbonItem { get; }

		/// <summary>
		/// Gets reference to the tab.
		/// </summary>
		internal RibbonTab RibbonTabItem { get { return (RibbonTab)RibbonItem; } }

		internal bool ShowContent
		{
			get { return _showContent; }
			set { _showContent = value; }
		}

		/// <summary>
		/// A real change restyles the attached ribbon through UpdateState(false).
		/// </summary>
		internal RibbonTabColor ColorKind
		{
			get { return _groupAreaColor; }
			set
			{
				if (_groupAreaColor != value)
				{
					_groupAreaColor = value;
					C1Ribbon c1Ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
					if (c1Ribbon != null)
					{
						c1Ribbon.UpdateState(false);
					}
				}
			}
		}

		internal string Text
		{
			get { return _innerText.Text; }
			set
			{
				// A null value becomes empty. The ribbon is updated and the caption re-measured
				// only on an actual change, and only while the tab is visible.
				if (value == null)
					value = string.Empty;

				if (_innerText.Text != value)
				{
					_innerText.Text = value;
					IRibbonControl c1Ribbon = RibbonItem.RibbonControl;
					if (c1Ribbon != null && IsVisible)
					{
						c1Ribbon.Update(false, true);
						EnsureTabSize();
					}
				}
			}
		}

		internal Element ContentElement
		{
			get { return ContentHost.ContentPanel; }
		}

		internal RibbonTabStackPanel ContentHost
		{
			get { return _area; }
		}

		internal bool IsInDesignMode()
		{
			IRibbonControl c1Ribbon = this.RibbonItem.RibbonControl;
			return (c1Ribbon != null) && c1Ribbon.DesignMode;
		}

		internal TabDropDown HiddenGroups
		{
			get { return _groupPopupElement; }
			private set { _groupPopupElement = value; }
		}

		internal RibbonStyle RibbonStyleValue
		{
			get
			{
				IRibbonControl c1Ribbon = this.RibbonItem.RibbonControl;
				if (c1Ribbon == null)
				{
					return null;
				}
				return c1Ribbon.RibbonStyle;
			}
		}

		internal bool AutoDropDown
		{
			get { return _showGroupPopup; }
			set { _showGroupPopup = value; }
		}

		internal int GetGroupLayoutWidth()
		{
			return _overflowButton.GetButtonWidth();
		}

		/// <summary>
		/// Each group is first taken out of its button's drop-down, since it may already sit
		/// somewhere else. The buttons stay linked through each group's GroupButton, and
		/// RefreshGroups reuses them.
		/// </summary>
		internal void ClearGroupButtons()
		{
			foreach (XRibbonGroupButton xRibbonGroupButton in _visibleGroupButtons)
			{
				xRibbonGroupButton.DropDownContent.Children.Remove(xRibbonGroupButton.Group); // the group may have moved on
			}
			_visibleGroupButtons.Clear();
		}

		/// <summary>
		/// Empties the popup's group panel before disposing the popup, then nulls the field so
		/// GetElementAt, ApplyStyles and the other callers see no popup.
		/// </summary>
		internal void ClearHiddenGroups()
		{
			if (_groupPopupElement != null)
			{
				(_groupPopupElement.DropDownContent as DropDownPane).GroupPanel.Children.Clear();
				_groupPopupElement.Dispose();
				_groupPopupElement = null;
			}
		}

		internal void RefreshRibbonLayout()
		{
			// Skipped while the item is initializing. Otherwise it refreshes tab scrolling,
			// rebuilds the tab pages and updates the ribbon state.
			if (!RibbonItem.Initializing)
			{
				C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
				ribbon.Root.RefreshTabScroll();
				ribbon.Root.RebuildTabPages();
				ribbon.UpdateState(true, true);
			}
		}

		internal Element GetElementAt(int index)
		{
			ElementList c = ContentElement.Children;
			// A TabDropDown first child means the root is hidden, so the index counts into the
			// popup's group panel instead.
			if (c.Count > 0 && c[0] is TabDropDown)
			{
				c = (_groupPopupElement.DropDownContent as DropDownPane).GroupPanel.Children;
			}
			return c[index];
		}

		/// <summary>
		/// Checks that there is at least one visible group.
		/// </summary>
		internal bool HasVisibleGroups
		{
			get { return Groups.FirstOrDefault(x => x.Visible) != null; }
		}

		internal XRibbonGroup LastVisibleGroup
		{
			get { return Groups.LastOrDefault(x => x.Visible); }
		}

		internal bool IsGroupLayoutVisible
		{
			get { return _overflowButton.Visible; }
		}

		/// <summary>
		/// Recalculates local state for the tab.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void RefreshGroups()
		{
			// Invalidation stays suppressed during the rebuild, so the removals and additions do
			// not each repaint.
			_overflowButton.ClearOverflowGroups();
			C1Ribbon c1Ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
			c1Ribbon.IsInvalidateSuppressed = true;
			var oldChildren = ContentElement.Children;
			oldChildren.Clear();
			ClearHiddenGroups();
			ClearGroupButtons();
			ElementList newChildren = ContentElement.Children;
			RibbonLayoutPanel root = c1Ribbon.Root;
			List<XRibbonGroup> collapsed = new List<XRibbonGroup>();
			// When the root is hidden, only the popup is added to the content, and everything
			// below goes into its group panel.
			if (root.IsHidden)
			{
				_groupPopupElement = new TabDropDown(RibbonItem);
				newChildren.Add(_groupPopupElement);

				newChildren = (_groupPopupElement.DropDownContent as DropDownPane).GroupPanel.Children;
			}

			for (int i = 0; i < _visibleGroups.Count; i++)
			{
				XRibbonGroup group = _visibleGroups[i];
				// A group back at full size gets back the elements it hid while it was smaller.
				if (group.Sizing == GroupSizing.Full)
				{
					group.RestoreHiddenElements();
				}
				// Any group not collapsed is added directly, whatever its own Visible flag says.
				if (group.Sizing != GroupSizing.Collapsed)
				{
					newChildren.Add(group);
					if (!group.Visible && group.RibbonItem.Visible)
					{
						collapsed.Add(group);
					}
					continue;
				}
				// A collapsed group is shown through a button. The button is created once per
				// group and reused on later rebuilds.
				XRibbonGroupButton element = group.GroupButton;
				if (element == null)
				{
					element = new XRibbonGroupButton(this.RibbonItem);
					group.GroupButton = element;
				}
				element.SetGroup(group);
				_visibleGroupButtons.Add(element);
				newChildren.Add(element);
			}
			// In simplified view, the overflow button is added after the groups, and only when
			// PopulateOverflowGroups left it visible.
			if (root.IsSimplifiedView)
			{
				_overflowButton.PopulateOverflowGroups(_visibleGroups);
				if (_overflowButton.Visible)
				{
					newChildren.Add(_overflowButton);
				}
			}

			// Styles go to the list just filled, which is the popup's panel when the root is
			// hidden.
			ApplyStyles(root.RibbonStyleSet, newChildren);
			c1Ribbon.IsInvalidateSuppressed = false;
		}

		/// <summary>
		/// Sets the tool tip text of the tab.
		/// </summary>
		internal void SetToolTip(string text)
		{
			// Marks the tooltip as set on purpose, so ApplyTextLayout neither replaces a non-empty
			// one nor clears it.
			_tooltipRecovery = false;
			if (text == null)
				text = string.Empty;

			this.ToolTipText = text;
		}

		/// <summary>
		/// Applies the style color to the tab icon.
		/// </summary>
		internal void ApplyImageStyle(RibbonStyle style, StyleImagePalette palette = StyleImagePalette.RibbonItem)
		{
			// Resets the icon to transparent first. The style's image color is used only if its
			// alpha is non-zero.
			var color = Color.Transparent;
			_icon.Style.ForeColor = color;

			if (style != null)
				color = style.GetImageColor(palette);

			if (color.A != 0)
				_icon.Style.ForeColor = color;

			_icon.ShowAsMonochrome = ShowAsMonochrome.Partial;
			_icon.SetIconSet(IconVisualState.Normal, _iconSet);
			// The icon shows only when the icon set yields a non-default image.
			_icon.Visible = !_icon.IsDefaultImage;
		}

		/// <summary>
		/// Set padding for tab.
		/// </summary>
		internal void ApplyPadding(int width)
		{
			Style style = this.Style;
			if (style is not null)
            {
				// Width has a minimum of twice 4 logical units. It is split with the smaller half
				// on the left; for example, 9 gives 4 on the left and 5 on the right, with 2 at
				// top and bottom.
				if (width < this.RibbonItem.LogicalToDeviceUnits(4) * 2)
                {
					width = this.RibbonItem.LogicalToDeviceUnits(4) * 2;
                }
				var padding = new Thickness(width >> 1, 2, width - (width >> 1), 2);
				style.Padding = padding;
				// Hot and pressed padding are copied only when the style has no Owner.
				if (style.Owner == null)
				{
					style.Hot.Padding = padding;
					style.Pressed.Padding = padding;
					style.HotPressed.Padding = padding;
				}
			}
		}

		/// <summary>
		/// Set padding for tab.
		/// </summary>
		internal void ApplyTextLayout(int width, bool showIcon)
		{
			// The caption shows when it is non-empty and either icons are not wanted or no custom
			// icon exists. Example: caption "Home", showIcon true, custom icon present → text
			// hidden, and "Home" becomes the tooltip if none was set.
			bool showText = (_innerText.Text.Length > 0) && (!showIcon || _icon.IsDefaultImage);
			_innerText.Visible = showText;

			if (!showText && _innerText.Text.Length > 0
				&& (_tooltipRecovery || this.ToolTipText.Length == 0)
				&& !IsInDesignMode())
			{
				this.ToolTipText = _innerText.Text;
				_tooltipRecovery = true;
			}
			else if (_tooltipRecovery)
			{
				_tooltipRecovery = false;
				this.ToolTipText = string.Empty;
			}

			Style style = this.Style;
			if (style is not null)
			{
				// With text, the horizontal padding is width and the vertical is 2 logical units.
				// An icon-only tab gets 6 by 2 logical units.
				var padding = showText
					? new Thickness(width, this.RibbonItem.LogicalToDeviceUnits(2)) :
					RibbonItem.LogicalToDeviceThickness(new Thickness(6, 2));
				style.Padding = padding;
				if (style.Owner == null)
				{
					style.Hot.Padding = padding;
					style.Pressed.Padding = padding;
					style.HotPressed.Padding = padding;
				}
			}
		}

		/// <summary>
		/// Fills in the dynamic styles named "Tab", "TabText" and "TabImage" from the current
		/// ribbon style's color set. It returns false for any other name.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			XStyleSet ribbonStyleSet = (XStyleSet)ds.Owner;
			RibbonStyle ribbonStyle = ribbonStyleSet.CurrentRibbonStyle;
			StyleColorSet colorSet = ribbonStyle.ColorSet;
			ContextualTabGroupPanel gp = Parent as ContextualTabGroupPanel;

			switch (ds.Name)
			{
				case "Tab":
					{
						StyleColor sc;

						// An unchecked tab gets a hot bottom line only while hot. A checked tab
						// always gets the normal bottom line, colored by its contextual group if
						// it has one.
						if (CheckState != CheckState.Checked)
						{
							if (IsHot)
							{
								ds.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 0,
									ribbonStyle.ConstSet[StyleConst.TabLineHotHeight]);
								ds.BorderBrush = colorSet.GetBrush(StyleColor.TabCaptionHotBorder);
							}
						}
						else
						{
							ds.Border = RibbonItem.LogicalToDeviceUnits(0, 0, 0,
								ribbonStyle.ConstSet[StyleConst.TabLineHeight]);
							if (gp != null)
							{
								switch (gp.ContextualTabGroup.TabColor)
								{
									case RibbonTabColor.Blue: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Blue); break;
									case RibbonTabColor.Cyan: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Cyan); break;
									case RibbonTabColor.Green: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Green); break;
									case RibbonTabColor.Orange: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Orange); break;
									case RibbonTabColor.Red: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Red); break;
									case RibbonTabColor.Violet: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Violet); break;
									case RibbonTabColor.Yellow: ds.BorderBrush = colorSet.GetBrush(StyleColor.TabGroupLine_Yellow); break;
								}
							}
							else
							{
								ds.BorderBrush = colorSet.GetBrush(StyleColor.TabCaptionBorder);
							}
						}
						sc = IsHot ? StyleColor.TabHot : StyleColor.TabDefault;
						// The back brush is replaced only when the color set defines the chosen
						// color.
						if (colorSet[sc] != Color.Empty)
						{
							ds.BackBrushProvider = colorSet.CreateProvider(sc);
						}
						return true;
					}

				case "TabText":
					{
						if (!IsEnabled || !RibbonTabItem.Enabled)
						{
							ds.ForeColor = colorSet[StyleColor.DisabledTabText];
						}
						else
						{
							if (gp != null)
							{
								switch (gp.ContextualTabGroup.TabColor)
								{
									case RibbonTabColor.Blue: ds.ForeColor = colorSet[IsHot ? StyleColor.BlueTabHoveredText : StyleColor.BlueTabText]; break;
									case RibbonTabColor.Cyan: ds.ForeColor = colorSet[IsHot ? StyleColor.CyanTabHoveredText : StyleColor.CyanTabText]; break;
									case RibbonTabColor.Green: ds.ForeColor = colorSet[IsHot ? StyleColor.GreenTabHoveredText : StyleColor.GreenTabText]; break;
									case RibbonTabColor.Orange: ds.ForeColor = colorSet[IsHot ? StyleColor.OrangeTabHoveredText : StyleColor.OrangeTabText]; break;
									case RibbonTabColor.Red: ds.ForeColor = colorSet[IsHot ? StyleColor.RedTabHoveredText : StyleColor.RedTabText]; break;
									case RibbonTabColor.Violet: ds.ForeColor = colorSet[IsHot ? StyleColor.VioletTabHoveredText : StyleColor.VioletTabText]; break;
									case RibbonTabColor.Yellow: ds.ForeColor = colorSet[IsHot ? StyleColor.YellowTabHoveredText : StyleColor.YellowTabText]; break;
								}
							}
							else
							{
								// Checked tabs, and hot tabs whose set has no HotTabText, fall
								// through to TabHoveredText or TabText. For example, a hot
								// unchecked tab with an empty HotTabText uses TabHoveredText.
								bool handled = CheckState == CheckState.Checked;
								if (!handled)
								{
									if (!IsHot)
									{
										ds.ForeColor = colorSet[StyleColor.TabText];
									}
									else
									{
										var c = colorSet[StyleColor.HotTabText];
										if (c != Color.Empty)
										{
											ds.ForeColor = c;
										}
										else
											handled = true;
									}
								}
								if (handled)
								{
									ds.ForeColor = colorSet[IsHot ? StyleColor.TabHoveredText : StyleColor.TabText];
								}
							}

							// The font follows the state: selected, then hot, then normal.
							if (CheckState == CheckState.Checked)
							{
								te.Style.Font = ribbonStyleSet[XRibbonStyles.TabSelectedText].Font;
							}
							else
							{
								if (IsHot)
								{
									te.Style.Font = ribbonStyleSet[XRibbonStyles.TabHotText].Font;
								}
								else
								{
									te.Style.Font = ribbonStyleSet[XRibbonStyles.TabText].Font;
								}
							}
						}

						return true;
					}
				case "TabImage":
					ds.ForeColor = colorSet[StyleColor.Text];
					return true;
			}

			return false;
		}

		private void EnsureTabSize()
		{
			// Measures the caption in the normal, hot and selected fonts, so the size can hold
			// whichever font is current.
			XStyleSet styleSet = ((C1Ribbon)this.RibbonItem.RibbonControl).Root.RibbonStyleSet;

			// measure text for tab
			var tabTextStyle = styleSet[XRibbonStyles.TabText];
			Size textSize = System.Windows.Forms.TextRenderer.MeasureText(this.Text, tabTextStyle.Font);

			var tabHotTextStyle = styleSet[XRibbonStyles.TabHotText];
			Size hotTextSize = System.Windows.Forms.TextRenderer.MeasureText(this.Text, tabHotTextStyle.Font);

			var tabSelTextStyle = styleSet[XRibbonStyles.TabSelectedText];
			Size selTextSize = System.Windows.Forms.TextRenderer.MeasureText(this.Text, tabSelTextStyle.Font);

			// A candidate wins if it is wider or taller, so the result is not the maximum of each
			// dimension. Example: normal 40x15 and hot 38x16 gives 38x16.
			if ((hotTextSize.Width > textSize.Width) || (hotTextSize.Height > textSize.Height))
			{
				tabTextStyle = tabHotTextStyle;
				textSize = hotTextSize;
			}

			if ((selTextSize.Width > textSize.Width) || (selTextSize.Height > textSize.Height))
			{
				tabTextStyle = tabSelTextStyle;
				textSize = selTextSize;
			}

			// The winning style's Inflate grows the measured size into the element size.
			textSize = tabTextStyle.Inflate(textSize);
			_innerText.Width = textSize.Width;
			_innerText.Height = textSize.Height;
		}

		/// <summary>
		/// Decorate tab and its elements with current styles.
		/// </summary>
		internal void ApplyStyles(XStyleSet s, ElementList elementList)
		{
			ApplyImageStyle(s.CurrentRibbonStyle, StyleImagePalette.RibbonItem);
			Height = RibbonItem.LogicalToDeviceUnits(s.CurrentRibbonStyle.ConstSet[StyleConst.TabAreaHeight]);

			// The cloned style keeps the padding that ApplyTextLayout writes on this tab and off
			// the shared style set.
			Style = s[XRibbonStyles.Tab].Clone();

			// set correct padding value...
			C1Ribbon control = (C1Ribbon)this.RibbonItem.RibbonControl;
			// Text layout and padding are applied only to tabs hosted in an EmptyRowPanel.
			if (this.Parent is EmptyRowPanel)
			{
				ApplyTextLayout(control.TabGap, control.TabsCompressed);
			}

			_icon.Style = s[XRibbonStyles.TabImage];

			_icon.Size = _icon.Style.Inflate(RibbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_SmallImageSize));
			_icon.UpdateSize(_icon.Size);

			_innerText.Height = -1;
			_innerText.Style = s[XRibbonStyles.TabText].Clone();
			EnsureTabSize();

			ContentElement.Style = s[XRibbonStyles.TabContentArea];
			if (_area.Visible)
			{
				_area.ApplyStyleSet(s);
			}

			// update groups themselves
			if (!Checked)
			{
				return;
			}
			// With no list passed and no popup, the content children are styled. With a popup and
			// no list, nothing more is styled.
			if (elementList == null && _groupPopupElement == null)
			{
				elementList = ContentElement.Children;
			}
			if (elementList != null)
			{
				foreach (Element element in elementList)
				{
					XRibbonGroup group = element as XRibbonGroup;
					if (group != null)
					{
						group.ApplyStyles(s);
						continue;
					}
					XRibbonGroupButton xRibbonGroupButton = element as XRibbonGroupButton;
					if (xRibbonGroupButton != null)
					{
						xRibbonGroupButton.ApplyStyle(s);
						continue;
					}
					RibbonOverflowButton overflowButton = element as RibbonOverflowButton;
					if (overflowButton != null)
					{
						overflowButton.ApplyStyles(s);
					}
				}
			}
		}

		private void OnImageChanged()
		{
			// A visible tab uses the two-argument Update, and a hidden one uses only the first
			// flag.
			IRibbonControl x = this.RibbonItem.RibbonControl;
			if (x != null)
			{
				if (IsVisible)
				{
					x.Update(true, true);
				}
				else
				{
					x.Update(true);
				}
			}
		}

		/// <summary>
		/// Handles click notification for the element.
		/// </summary>
		internal void ClickTab()
		{
			this.OnClick();
		}

		/// <summary>
		/// Handles click notification for the element.
		/// </summary>
		protected override void OnClick()
		{
			// Clicking the selected tab does nothing. base.OnClick is what can check this tab.
			if (Checked)
			{
				return;
			}

			base.OnClick();
			C1Ribbon r = (C1Ribbon)this.RibbonItem.RibbonControl;
			// During initialization, the check happens without any of the ribbon work below.
			if (((IRibbonItem)r).Initializing)
			{
				return;
			}
			IRibbonClientDesigner designer = ((IRibbonControl)r).ClientDesigner;
			if (designer != null)
			{
				designer.SelectComponent((Component)RibbonItem);
			}
			// Other popups close before the selection is announced through SyncCheckedState.
			r.CloseAllPopups();
			r.UpdateResizing();
			SyncCheckedState();

			if (!Checked)
			{
				return;
			}

			// When the root is hidden, selecting a tab opens its groups popup unless AutoDropDown
			// is off.
			if (_groupPopupElement != null && _showGroupPopup)
			{
				_groupPopupElement.IsDroppedDown = true;
			}

			// change state, as visibility of tabs change.
			ContentElement.SetDirty();

			// Selection is deferred during ShowChanges only while minimized, and it is reset in
			// finally so an exception cannot leave it set.
			r.IsSelectionDeferred = r.Minimized;

			try
			{
				r.ShowChanges();
			}
			finally
			{
				r.IsSelectionDeferred = false;
			}

			r.UiaProvider = null;
		}

		/// <summary>
		/// Set some flags after double click event.
		/// </summary>
		/// <param name="e"></param>
		public override void OnDoubleClick(EventArgs e)
		{
			// Only a double-click whose first press was a left mouse-down toggles minimizing. Any
			// open groups popup is closed first.
			if (_clickedWithMouse)
			{
				RibbonTab tab = (RibbonTab)this.RibbonItem;
				if (!tab.IsInitializing)
				{
					tab.NotifyDoubleClick();
					if (tab.Ribbon.AllowMinimize)
					{
						if (_groupPopupElement != null)
						{
							_groupPopupElement.IsDroppedDown = false;
						}
						tab.Ribbon.Root.ToggleMinimized();
					}
				}
			}
			base.OnDoubleClick(e);
		}

		/// <summary>
		/// OnCheckedChanged event
		/// </summary>
		protected override void OnCheckedChanged()
		{
			// Unchecking only releases the pressed look and sends the deselect notification.
			if (CheckState != CheckState.Checked)
			{
				IsPressed = false;
				SyncCheckedState();
				return;
			}

			IsPressed = true;

			C1Ribbon ribbon = (C1Ribbon)this.RibbonItem.RibbonControl;
			if (ribbon != null)
			{
				// Keeps one selected tab across plain and contextual tabs by unchecking every tab
				// but this one.
				foreach (RibbonTab tab in ribbon.Tabs)
				{
					tab.XRibbonTab.Checked = tab.XRibbonTab == this;
				}
				foreach (RibbonContextualTabGroup group in ribbon.ContextualTabGroups)
				{
					foreach (RibbonTab tab in group.Tabs)
					{
						tab.XRibbonTab.Checked = tab.XRibbonTab == this;
					}
				}
			}

			IntPtr fcsControl = Win32.GetFocus();

			// If an editor TextBox tagged with an Element has focus, focus goes back to the
			// previous control, or else to the ribbon.
			if (fcsControl != IntPtr.Zero)
			{
				TextBox control = Control.FromHandle(fcsControl) as TextBox;
				if (control != null && control.Tag is Element)
				{
					IRibbonControl c1Ribbon = this.RibbonItem.RibbonControl;
					if (c1Ribbon != null)
					{
						if (!UiHelper.RestorePreviousFocus(c1Ribbon))
						{
							((Control)c1Ribbon).Focus();
						}
					}
				}
			}

			RefreshRibbonLayout();
		}

		/// <summary>
		/// HitTest
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		public override Element HitTest(Point pt)
		{
			// At run time, hit testing is the base behavior. In the designer, the tab itself is
			// returned for any point inside its bounds minus margins, so its children are never
			// hit.
			if (!IsInDesignMode())
			{
				return base.HitTest(pt);
			}

			if (!Visible || !Bounds.Contains(pt))
			{
				return null;
			}

			Rectangle innerRect = this.RenderStyle.MarginsRtl.Deflate(Bounds);
			if (!innerRect.Contains(pt))
			{
				return null;
			}

			return this;
		}

		/// <summary>
		/// OnStateChanged event
		/// </summary>
		/// <param name="oldFlags"></param>
		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// The XOR compares the current hot state with the old flag, so enter and leave are
			// reported only on a real change.
			if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
			{
				SyncHotState();
			}
		}

		/// <summary>
		/// Set flag to focus the ribbon, when control was clicked with a mouse
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseDown(MouseEventArgs e)
		{
			// Only a hot tab reacts. A left press selects at once, without waiting for release,
			// and a right press goes to the tab strip.
			_clickedWithMouse = false;
			if (IsHot)
			{
				base.OnMouseDown(e);
				if (e.Button == MouseButtons.Left)
				{
					_clickedWithMouse = true;
					_mouseDown = true;
					OnClick();
				}
				else if (e.Button == MouseButtons.Right)
				{
					C1Ribbon ribbon = this.RibbonItem.RibbonControl as C1Ribbon;
					if (ribbon != null)
					{
						ribbon.Root.TabStrip.OnMouseDown(e);
					}
				}
			}
		}

		/// <summary>
		/// OnMouseMove event
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_mouseDown)
			{
				IsHot = RibbonUtil.IsUnderCursor(this);
			}
		}

		/// <summary>
		/// The method checks what the user has clicked,
		/// if the it is the first click on a tab, the ribbon
		/// will be updated accordingly.
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseUp(MouseEventArgs e)
		{
			// A release over a tab that is not hot makes it hot at run time. In the designer, a
			// left release selects instead, since the press needed a hot tab.
			if (!IsHot)
			{
				if (!IsInDesignMode())
				{
					IsHot = true;
				}
				else if (e.Button == MouseButtons.Left)
				{
					OnClick();
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				C1Ribbon ribbon = this.RibbonItem.RibbonControl as C1Ribbon;
				if (ribbon != null)
				{
					ribbon.Root.TabStrip.OnMouseUp(e);
				}
			}
			// A left release ends the cursor tracking that OnMouseMove does.
			if (e.Button == MouseButtons.Left)
			{
				_mouseDown = false;
			}
		}

		/// <summary>
		/// Resets the mouse-down flag when the mouse capture is lost.
		/// </summary>
		/// <param name="e"></param>
		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			_mouseDown = false;
		}

		/// <summary>
		/// Gets path how to draw the element.
		/// </summary>
		/// <param name="style">Style for tab is passed.</param>
		/// <param name="bounds">Bounds of the tab.</param>
		/// <returns>GraphicsPath with tab shape.</returns>
		protected override GraphicsPath GetBorderPath(Style style, Rectangle bounds, Thickness broder)
		{
			// When exactly one of hot and pressed holds, the frame shrinks to the text plus icon
			// width, centered. Example: width 100, text 60, icon 20 → X moves by 10 and the width
			// becomes 80.
			if ((IsHot && !IsPressed) || (!IsHot && IsPressed))
			{
				int wi = bounds.Width - _innerText.Width;
				wi -= _iconSet.Any() ? _icon.Width : 0;

				if (wi > 0)
				{
					bounds.Location = new Point(bounds.Location.X + wi / 2, bounds.Location.Y);
					bounds.Width -= wi;
				}
			}

			// The outer rectangle plus the inner rectangle deflated by the border make a frame
			// under the path's default alternate fill. The inner one is skipped when it is empty.
			GraphicsPath path = new GraphicsPath();
			path.AddRectangle(bounds);
			bounds = broder.Deflate(bounds);

			if (bounds.Width > 0 && bounds.Height > 0)
			{
				path.AddRectangle(bounds);
			}

			return path;
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string UiaName
		{
			// Leading ampersands are removed from the accessible name.
			get { return this.Text.TrimStart('&'); }
		}

		/// <summary>
		/// Passes the current checked state to the RibbonTab as a select or deselect notification.
		/// </summary>
		internal void SyncCheckedState()
		{
			RibbonTab tab = this.RibbonItem as RibbonTab;
			if (tab != null)
			{
				if (Checked)
				{
					tab.NotifySelect();
				}
				else
				{
					tab.NotifyDeselect();
				}
			}
		}

		/// <summary>
		/// Passes the current hot state to the RibbonTab as a mouse enter or leave notification.
		/// </summary>
		internal void SyncHotState()
		{
			RibbonTab tab = this.RibbonItem as RibbonTab;
			if (tab != null)
			{
				if (IsHot)
				{
					tab.NotifyMouseEnter();
				}
				else
				{
					tab.NotifyMouseLeave();
				}
			}
		}
	}
}
