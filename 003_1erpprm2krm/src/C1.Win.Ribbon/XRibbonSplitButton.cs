/*
 * Builds and styles a ribbon split button: one element made of a clickable button part and a
 * drop-down part, each with its own hover and pressed look. Initialize creates the child elements
 * and SetDefaultLayout arranges them. UpdateStyle(XStyleSet) works out where the item is hosted: a
 * ribbon group, a menu, a gallery, a toolbar, the Quick Access Toolbar or a status bar. For that
 * host it rebuilds the element tree with one of the Set…Layout methods and assigns named styles.
 * UpdateStyle(DynamicStyle, Element) then fills those styles with colors, borders and brushes from
 * the item's current state whenever a style is evaluated. Inside a group, SetModeInLargeGroup
 * picks a medium, large, image-beside-text or small arrangement. With vertical text, the caption
 * is split over two text elements in Layout or Render.
 */
using C1.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Ribbon element behind a split button item. The button part is _buttonElement and the
	/// drop-down part is the inherited _dropDownElement. Which layout is active is recorded in the
	/// inherited _isMenuButton, _isDropDownButton, _isAppSubButton and _isStatusBarButton flags;
	/// AddMainElements clears all of them and each Set…Layout method sets exactly one, except
	/// SetDefaultLayout, which sets none.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonSplitButton : XRibbonDropDownBase
	{
		#region Private Fields

		/// <summary>
		/// Full caption. When text is vertical it is split between _textElement and _text2Element
		/// at layout time, so read the caption from here rather than from those elements.
		/// </summary>
		private string _text = string.Empty;
		/// <summary>
		/// The description last added to _descriptionElement. UpdateStyle compares it with
		/// _description so the paragraph is rebuilt only when the description changes.
		/// </summary>
		private string _descText = string.Empty;
		/// <summary>
		/// Created by CreateRibbonDropDownPane. AddMnemonicCandidateItems reads its item list, so
		/// the pane must exist before that call.
		/// </summary>
		private ComboDropDownPane _pane;

		#region Elements
		/// <summary>
		/// The panels and cells below are created by the Set…Layout methods, so they can be null
		/// until the matching layout has been built. AddMainElements checks them for null before
		/// clearing them.
		/// </summary>
		private protected DockPanel _dockPanel;
		private protected DockPanel _buttonDockPanel;
		private protected RowPanel _imageCell;
		private protected RowPanel _textCell;
		private protected RowPanel _descriptionCell;
		private protected ParagraphElement _descriptionElement;
		private protected RowPanel _arrowCell;
		private protected IconElementWithStates _iconElement;
		private protected AccessibleWrapperElement _textElement;
		private protected TextElement _text2Element;
		private protected ImageElement _arrowElement;
		private protected RowPanel _bottomCell;
		#endregion Elements

		/// <summary>
		/// Plain stored values. Nothing in this class reads them back.
		/// </summary>
		private int _desiredWidth;
		private int _desiredHeight;
		private TextImageRelation _textImageRelation;
		private bool _isVerticalText;
		private bool _isToggleMode;
		private SplitButtonDropDown _buttonElement;
		/// <summary>
		/// Stored through SizeMode only. It is not read anywhere else in this class.
		/// </summary>
		private ItemSize _itemSize = default;
		#endregion

		#region Initialization

		/// <summary>
		/// Layout is not built here; it happens in Initialize, which creates the child elements and
		/// then calls SetDefaultLayout.
		/// </summary>
		internal XRibbonSplitButton(IRibbonItem item)
			: base(item)
		{
			_shouldBeIgnoredByLocator = true;
			SetStyle(true, false);
		}

		/// <summary>
		/// base.Initialize must run first, because SetDefaultLayout and the styling code use
		/// _dropDownElement from the base class. The icon starts hidden;
		/// SetVisibilityForTextImageRelation shows it later once the image state is known.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			_buttonElement = new SplitButtonDropDown(this);

			_iconElement = new IconElementWithStates(RibbonItem);
			_iconElement.Visible = false;

			_textElement = new AccessibleWrapperElement(null);
			_arrowElement = new ImageElement();
			_text2Element = new TextElement();
			_bottomCell = new RowPanel();
			SetDefaultLayout();
		}

		internal override void Dispose()
		{
			base.Dispose();
		}
		#endregion Initialization

		#region Public Properties
		public override bool CanBeAddedToQat
		{
			get
			{
				return true;
			}
		}

		internal override bool AcceptMnemonics
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// True only when one of the menu-like layouts (menu, gallery with description, or
		/// more-menu) is active.
		/// </summary>
		internal override bool GetHyperlinkCursor
		{
			get
			{
				return _isMenuButton || _isAppSubButton || _isDropDownButton;
			}
		}
		#endregion Public Properties

		#region LayoutWhatIf
		public override bool SupportsImageProperty()
		{
			return true;
		}

		/// <summary>
		/// False for a color picker, which makes ApplyLargeIcon return early, so a color picker
		/// never gets the 32-unit icon.
		/// </summary>
		internal override bool CalcImageSize()
		{
			return !IsColorPicker;
		}

		/// <summary>
		/// Always true here. ApplyMediumIcon checks it, so it matters only if a derived class
		/// overrides it.
		/// </summary>
		internal override bool GetShowOnlyText()
		{
			return true;
		}

		/// <summary>
		/// Adds the visible items of the drop-down pane as key-tip candidates. This needs _pane,
		/// which CreateRibbonDropDownPane sets.
		/// </summary>
		internal override void AddMnemonicCandidateItems(List<IPopupLocator> list)
		{
			RibbonUtil.CollectVisibleItems(list, _pane.GetItemList(ItemListType.Items));
		}
		#endregion LayoutWhatIf

		#region Accessibility
		/// <summary>
		/// The split button is exposed as a grouping. AccChildren lists the button part and the
		/// drop-down part as its two accessible children.
		/// </summary>
		protected override System.Windows.Forms.AccessibleRole AccRole
		{
			get
			{
				return System.Windows.Forms.AccessibleRole.Grouping;
			}
		}

		/// <summary>
		/// Uses the caption with mnemonic markers removed, for example "&amp;Paste" becomes
		/// "Paste". When the caption is empty it falls back to the base name.
		/// </summary>
		protected override String AccName
		{
			get
			{
				String rtstr = this.Text;
				if (rtstr.Length > 0)
					rtstr = UiHelper.RemoveMnemonics(rtstr);
				else
					rtstr = base.AccName;
				return rtstr;
			}
		}

		/// <summary>
		/// HasPopup is cleared from the base state, so the grouping itself is not reported as
		/// opening a popup.
		/// </summary>
		protected override System.Windows.Forms.AccessibleStates AccState
		{
			get
			{
				return base.AccState & ~AccessibleStates.HasPopup;
			}
		}

		protected override ArrayList AccChildren
		{
			get
			{
				return new ArrayList() { _buttonElement, _dropDownElement };
			}
		}

		/// <summary>
		/// The grouping has no default action, and DoAccDefaultAction does nothing.
		/// </summary>
		protected override String AccDefaultAction
		{
			get
			{
				return string.Empty;
			}
		}

		protected override void DoAccDefaultAction()
		{
		}
		#endregion Accessibility

		#region Layout Management
		/// <summary>
		/// When set, keyboard activation in DoSelfAccMouseDown flips the Pressed state of the
		/// RibbonSplitButton before raising the click. The menu layouts also copy IsPressed to the
		/// image cell when this is set.
		/// </summary>
		internal bool IsToggleMode
		{
			get
			{
				return _isToggleMode;
			}
			set
			{
				_isToggleMode = value;
			}
		}

		internal bool IsColorPicker
		{
			get
			{
				return RibbonItem.TypeCode == RibbonItemTypeCode.ColorPicker;
			}
		}

		/// <summary>
		/// Exposes the button part so other code can read its hot, pressed and selected state.
		/// </summary>
		internal SplitButtonDropDown ButtonPanel
		{
			get
			{
				return _buttonElement;
			}
			private set
			{
				_buttonElement = value;
			}
		}

		/// <summary>
		/// Checked state lives in the button part's IsSelected. Setting it also moves the icon
		/// between its Pressed and Normal icon sets, so a checked item can show the shared item's
		/// CheckedImage.
		/// </summary>
		internal bool IsChecked
		{
			get
			{
				return _buttonElement.IsSelected;
			}
			set
			{
				// The icon state is only touched on a real change, so setting the same value
				// repeatedly costs nothing.
				if (_buttonElement.IsSelected != value)
				{
					_buttonElement.IsSelected = value;
					_iconElement.State = value ? IconVisualState.Pressed : IconVisualState.Normal;
				}
			}
		}

		internal RowPanel ImageCell
		{
			get
			{
				return _imageCell;
			}
		}

		/// <summary>
		/// Setting the caption updates the single-line text element and empties the second line. If
		/// the text is vertical, RewrapText marks the layout dirty so the next Layout or Render
		/// splits the new caption across both lines.
		/// </summary>
		internal string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
					_textElement.Text = value;
					// The second line must be emptied because it may still hold part of the old
					// caption from an earlier split.
					_text2Element.Text = "";
					RewrapText();
					OnContentChanged();
				}
			}
		}

		/// <summary>
		/// True when the icon element holds an image other than its default one. Many sizing and
		/// visibility decisions below depend on this.
		/// </summary>
		internal bool HasCustomImage
		{
			get
			{
				return !_iconElement.IsDefaultImage;
			}
		}

		/// <summary>
		/// The icon is shown if it has a custom image, if the base class says to always show the
		/// image, or if this is a more-menu item. Otherwise only the text is visible.
		/// </summary>
		private void SetVisibilityForTextImageRelation()
		{
			_iconElement.Visible = HasCustomImage || AlwaysShowImage || _isMoreMenu;
		}

		/// <summary>
		/// A change re-applies the group sizing and raises a content change, but only while the
		/// item sits in a group. Elsewhere the new value is only stored until the next group
		/// layout.
		/// </summary>
		internal override TextImageRelation TextImageRelation
		{
			get
			{
				return _textImageRelation;
			}
			set
			{
				if (_textImageRelation != value)
				{
					_textImageRelation = value;
					// Outside a group the relation has no effect on layout, so only the field is
					// updated.
					if (IsContainedInGroup)
					{
						ApplyGroupSizing(_groupSizing);
						OnContentChanged();
					}
				}
			}
		}

		/// <summary>
		/// Moves _textElement between the two parts. With horizontal text the tree is button [icon,
		/// text] and drop-down [bottom cell]. With vertical text it is button [icon] and drop-down
		/// [text, bottom cell], and the bottom cell holds the second text line and the arrow. The
		/// indexes 1 and 0 assume the tree built by SetDefaultLayout.
		/// </summary>
		internal override bool IsVerticalText
		{
			get
			{
				return _isVerticalText;
			}
			set
			{
				if (IsVerticalText != value)
				{
					// Switching back: UnwrapText runs while _isVerticalText is still true, so it
					// can put the whole caption back into _textElement before the element returns
					// to the button part.
					if (!value)
					{
						UnwrapText();
						// Index 0 of the drop-down part is the text element inserted when vertical
						// text was switched on.
						_dropDownElement.Children.RemoveAt(0);
						_buttonElement.Children.Insert(1, _textElement);
						_dropDownElement.Orientation = Orientation.Horizontal;
						Orientation = Orientation.Horizontal;
						_isVerticalText = false;
					}
					else
					{
						// Vertical text is applied only after item initialization and only inside
						// a group. In any other case the request is ignored and IsVerticalText
						// stays false.
						if (!RibbonItem.Initializing && IsContainedInGroup)
						{
							// Marking the layout dirty makes the next Layout or Render split the
							// caption into two lines.
							LayoutIsDirty = true;
							_buttonElement.Children.RemoveAt(1);
							_dropDownElement.Children.Insert(0, _textElement);
							_dropDownElement.Orientation = Orientation.Vertical;
							Orientation = Orientation.Vertical;
							_isVerticalText = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Marks the layout dirty so the caption is split again on the next Layout or Render. This
		/// only happens when text is vertical; horizontal text needs no split.
		/// </summary>
		public void RewrapText()
		{
			if (IsVerticalText)
			{
				LayoutIsDirty = true;
			}
		}

		/// <summary>
		/// Undoes a split. If a split is still pending (layout dirty), the caption was never
		/// divided, so clearing the flag is enough. Otherwise the full caption goes back into
		/// _textElement and the second line is emptied.
		/// </summary>
		public void UnwrapText()
		{
			if (LayoutIsDirty)
			{
				LayoutIsDirty = false;
				return;
			}
			if (IsVerticalText)
			{
				_textElement.Text = _text;
				_text2Element.Text = "";
			}
		}

		internal ItemSize SizeMode
		{
			get => _itemSize;
			set => _itemSize = value;
		}

		internal int DesiredWidth
		{
			get
			{
				return _desiredWidth;
			}
			set
			{
				_desiredWidth = value;
			}
		}

		internal int DesiredHeight
		{
			get
			{
				return _desiredHeight;
			}
			set
			{
				_desiredHeight = value;
			}
		}

		/// <summary>
		/// Re-applies the group arrangement from the control's current style set. If the item has
		/// no ribbon control yet, it does nothing. It is called after keyboard and hot-tracking
		/// changes so the look follows the new state.
		/// </summary>
		internal void ApplyControlStyle()
		{
			var st = RibbonItem.RibbonControl;
			if (st != null)
			{
				RibbonUtil.ReserveMargin(14);
				lock (RibbonUtil.SyncRoot)
				{
					RibbonUtil.ReserveGutter(14);
					UpdateGroupMode(st.XStyleSet);
				}
				RibbonUtil.ReservePadding(14);
			}
		}

		/// <summary>
		/// The image shown for this item elsewhere is rendered from the icon element in its current
		/// state and size.
		/// </summary>
		internal override System.Drawing.Image GetItemImage()
		{
			return _iconElement.RenderToImage();
		}

		internal override String GetItemText()
		{
			return Text;
		}

		/// <summary>
		/// Keeps a reference to the pane it creates so AddMnemonicCandidateItems can list its items
		/// later.
		/// </summary>
		internal override XRibbonDropDownPane CreateRibbonDropDownPane()
		{
			_pane = new ComboDropDownPane(this);
			return _pane;
		}

		/// <summary>
		/// A more-menu item opens an application-menu style popup. Every other host gets the
		/// regular ribbon drop-down popup.
		/// </summary>
		internal override DropDownForm CreatePopupComboBox()
		{
			DropDownForm rt;
			if (_isMoreMenu)
			{
				rt = new ApplicationMenuPopup(this);
			}
			else
			{
				rt = new RibbonDropDownPopup(this);
			}
			return rt;
		}

		/// <summary>
		/// Sizes the icon to a square of 16 logical units converted to device units. It picks the
		/// Pressed or Normal icon set from the checked state, then updates icon visibility.
		/// ApplyMediumIcon uses 20 units and ApplyLargeIcon uses 32.
		/// </summary>
		internal override void ApplyCompactIcon()
		{
			_iconElement.State = IsChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			var w = RibbonItem.LogicalToDeviceUnits(16);
			_iconElement.UpdateSize(new Size(w, w));
			SetVisibilityForTextImageRelation();
		}

		/// <summary>
		/// Returns early when GetShowOnlyText is false. In this class that value is always true.
		/// </summary>
		internal void ApplyMediumIcon()
		{
			if (!GetShowOnlyText())
				return;
			_iconElement.State = IsChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			var w = RibbonItem.LogicalToDeviceUnits(20);
			_iconElement.UpdateSize(new Size(w, w));
			SetVisibilityForTextImageRelation();
		}

		/// <summary>
		/// Skipped for color pickers, because CalcImageSize returns false for them. Their icon
		/// keeps whatever size was set before.
		/// </summary>
		internal void ApplyLargeIcon()
		{
			if (!CalcImageSize())
				return;
			_iconElement.State = IsChecked ? IconVisualState.Pressed : IconVisualState.Normal;
			var w = RibbonItem.LogicalToDeviceUnits(32);
			_iconElement.UpdateSize(new Size(w, w));
			SetVisibilityForTextImageRelation();
		}

		/// <summary>
		/// Picks the arrangement inside a group from four cases checked in order. First a medium
		/// button: horizontal text at content-area height. Next, an image beside or above the text
		/// when there is a custom image and a non-Overlay TextImageRelation, unless a small image
		/// is also available and the sizing allows the collapsed small mode. Next a large button
		/// with two text lines when a large icon exists. Otherwise a small button. Always returns
		/// true.
		/// </summary>
		internal override bool SetModeInLargeGroup(GroupSizing groupSizing, XStyleSet xStyleSet)
		{
			var bLargeFound = (groupSizing & GroupSizing.MediumToCG) != 0;
			var bLargeIconFound = false;

			// Items limited to large images cannot go into a medium row, so bLargeFound is forced
			// false. The large-icon test becomes a size check: the largest Normal image must be at
			// least Ribbon_LargeImageSize in both width and height after DPI conversion.
			if (_supportedGroupSizing == SupportedGroupSizing.LargeImageOnly)
			{
				bLargeFound = false; // large image only item cannot fit in a medium row.
				var maxSize = _iconElement.GetMaxSize(IconVisualState.Normal);
				var sz = RibbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
				bLargeIconFound = maxSize.Width >= sz.Width && maxSize.Height >= sz.Height;
			}
			// Undoes a tooltip that an earlier small-mode pass copied from the caption. The small
			// branch below sets it again if the item is still collapsed, so the tooltip never
			// outlives the hidden text.
			if (_cancelFullscreenTooltip)
			{
				ToolTip = String.Empty;
				_cancelFullscreenTooltip = false;
			}

			var rs = xStyleSet.CurrentRibbonStyle;
			// When the size check did not apply or did not pass, whether a large image is present
			// in the Normal set decides instead.
			if (!bLargeIconFound)
			{
				bLargeIconFound = _iconElement.HasLargeImage(IconVisualState.Normal);
			}
			bool bSmallFound = _iconElement.HasSmallImage(IconVisualState.Normal);
			// The button part is reset to horizontal every time. Only the outer element and the
			// drop-down part change orientation between the cases below.
			_buttonElement.Orientation = Orientation.Horizontal;

			// Medium buttons always keep text on one line next to the icon, which is why
			// IsVerticalText is cleared first.
			if (IsMediumButton)
			{
				IsVerticalText = false;
				Orientation = Orientation.Horizontal;
				Height = xStyleSet.ContentAreaHeight;
				_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
				ApplyMediumIcon();
				Style = xStyleSet[XElementStyles.MediumSplit];
				_buttonElement.Style = xStyleSet[XElementStyles.MediumSplitButton];
				_dropDownElement.Style = xStyleSet[XElementStyles.MediumSplitDropDown];
				_textElement.Style = xStyleSet[XCommonStyles.CenteredText];
				_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
				_textElement.Visible = true;
				_text2Element.Visible = false;
			}
			else if (TextImageRelation != TextImageRelation.Overlay && HasCustomImage
				&& (!bSmallFound || (groupSizing & GroupSizing.SmallToCG) == 0 || _supportedGroupSizing != SupportedGroupSizing.Any))
			{
				// Right-to-left mirroring is turned off for this arrangement, and SetDirty forces
				// a new layout after the orientation and style changes below.
				IsVerticalText = false;

				SetFlags(ElementFlags.DisableRightToLeftLayout, true, false);
				SetDirty(true, true);

				// ImageBeforeText keeps icon and text side by side in small-split styles. Any
				// other relation stacks them vertically and shows the caption in _text2Element
				// with the large and vertical split styles.
				if (TextImageRelation == TextImageRelation.ImageBeforeText)
				{
					Orientation = Orientation.Horizontal;
					_textElement.Style = xStyleSet[XCommonStyles.NormalText];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_textElement.Visible = true;
					_text2Element.Visible = false;
					Style = xStyleSet[XElementStyles.SmallSplit];
					_buttonElement.Style = xStyleSet[XElementStyles.SmallSplitButton];
					_dropDownElement.Style = xStyleSet[XElementStyles.SmallSplitDropDown];
				}
				else
				{
					Orientation = Orientation.Vertical;
					_text2Element.Text = _text;
					_text2Element.Style = xStyleSet[XCommonStyles.NormalText];
					_text2Element.Height = _text2Element.Style.InflateHeight(xStyleSet.TextRowHeight);
					_text2Element.Visible = true;
					_textElement.Visible = false;
					Style = xStyleSet[XElementStyles.LargeSplit];
					_buttonElement.Style = xStyleSet[XElementStyles.VerticalSplitButton];
					_dropDownElement.Style = xStyleSet[XElementStyles.VerticalSplitDropDown];
				}
				_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
				if (HasCustomImage || !bLargeFound)
				{
					ApplyLargeIcon();
				}
				else
				{
					ApplyCompactIcon();
				}
			}
			else if (bLargeIconFound && (!bSmallFound || !bLargeFound))
			{
				// Large button: setting IsVerticalText moves the text into the drop-down part, and
				// the two text lines sit under the 32-unit icon.
				IsVerticalText = true;
				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.LargeItemHeight]);
				_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
				var s = RibbonItem.LogicalToDeviceUnits(32);
				ApplyLargeIcon();
				Style = xStyleSet[XElementStyles.LargeSplit];
				_buttonElement.Style = xStyleSet[XElementStyles.LargeSplitButton];
				// The drop-down style is cloned because its bottom padding is changed for this one
				// item. Editing the shared style would affect every item that uses it.
				var rs0 = xStyleSet[XElementStyles.LargeSplitDropDown].Clone();
				// Bottom padding = large item height − two text rows − the icon height inflated
				// first by the icon style and then by the button style − 1. Example: a large item
				// height of 90, a text row of 15, and 32 inflated to 36 by the icon style and to
				// 40 by the button style gives 90 − 30 − 40 − 1 = 19.
				int n = _iconElement.Style.InflateHeight(s);
				n = _buttonElement.Style.InflateHeight(n);
				n = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.LargeItemHeight]) - xStyleSet.TextRowHeight * 2 - n - 1;
				rs0.Padding = new Thickness(rs0.Padding.Left, rs0.Padding.Top, rs0.Padding.Right, n);
				_dropDownElement.Style = rs0;
				_textElement.Style = xStyleSet[XCommonStyles.CenteredText];
				_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
				_text2Element.Style = xStyleSet[XCommonStyles.CenteredText];
				_text2Element.Height = _text2Element.Style.InflateHeight(xStyleSet.TextRowHeight);
				_textElement.Visible = true;
				_text2Element.Visible = true;
			}
			else // small image
			{
				// Small button: one text line at small item height with a compact icon.
				IsVerticalText = false;
				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SmallItemHeight]);
				Style = xStyleSet[XElementStyles.SmallSplit];
				_buttonElement.Style = xStyleSet[XElementStyles.SmallSplitButton];
				_dropDownElement.Style = xStyleSet[XElementStyles.SmallSplitDropDown];

				// When the group collapses small items, the item has a custom image and its sizing
				// is Any, only the icon is shown. If there is no tooltip, the caption without
				// mnemonics becomes the tooltip and _cancelFullscreenTooltip is set so the next
				// pass removes it again.
				if ((groupSizing & GroupSizing.SmallToCG) != 0 && HasCustomImage && _supportedGroupSizing == SupportedGroupSizing.Any)
				{
					_textElement.Visible = false;
					if (ToolTip.Length == 0)
					{
						ToolTip = UiHelper.RemoveMnemonics(Text);
						_cancelFullscreenTooltip = true;
					}
				}
				else
				{
					_textElement.Style = xStyleSet[XCommonStyles.NormalText];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_textElement.Visible = true;
				}
				_text2Element.Visible = false;
				_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
				ApplyCompactIcon();
			}

			// Visible text elements that have a style are passed to the control's UpdatingItemFont
			// event, so handlers can change the font before measurement.
			if (_textElement.Visible && _textElement.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
			}
			if (_text2Element.Visible && _text2Element.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _text2Element) { IsHostedInGroup = true });
			}
			return true;
		}

		/// <summary>
		/// Fills a named dynamic style from the current state when it is evaluated. It returns true
		/// when the name is one of the cases below and false for any other name, so unknown styles
		/// are left to the caller. Text cases first put their color into an
		/// UpdatingItemStyleEventArgs and raise UpdatingItemStyle. The possibly changed color is
		/// then copied to the style, so handlers get the last word on text color.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			var ea = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem) { IsEnabled = IsEnabled, IsHot = IsHot, IsDroppedDown = IsDroppedDown };

			var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			var cs = rs.ColorSet;
			var tagName = ds.Name;

			switch (tagName)
			{
				// Icon tint for group and toolbar images. _cancelPaintStyle uses the drop-down
				// text color. A transparent background uses the active title-text color so the
				// icon stays readable on the form caption. Anything else gets the normal text
				// color.
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					if (_cancelPaintStyle)
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					else
					{
						if (this.IsTransparentBackground)
						{
							ds.ForeColor = cs[StyleColor.FormActiveTitleText];
						}
						else
						{
							ds.ForeColor = cs[StyleColor.Text];
						}
					}
					return true;

				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsHostedInAppMenu)
					{
						ds.ForeColor = cs[StyleColor.AppMenuItemText];
					}
					else
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					return true;

				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = cs[StyleColor.MenuBoldText];
					return true;

				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						ds.ForeColor = cs[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = cs[StyleColor.ToolBarText];
					}
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (_cancelPaintStyle)
					{
						ds.ForeColor = cs[StyleColor.DropDownText];
					}
					else
					{
						if (IsTransparentBackground)
						{
							ds.ForeColor = cs[StyleColor.FormActiveTitleText];
						}
						else
						{
							ds.ForeColor = cs[StyleColor.FormItemText];
						}
					}
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = cs[StyleColor.StatusBarText];
					return true;

				// Whole-item background for group split buttons. On a transparent background,
				// dropped-down or checked items get a bordered pressed form brush and hot items
				// get a hover brush. Otherwise dropped-down beats checked, and checked beats hot.
				// The checked brush also depends on whether the button part itself is hot.
				case "MediumSplit":
				case "LargeSplit":
				case "SmallSplit":
					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (IsDroppedDown || IsChecked)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
					}
					else
					{
						if (IsDroppedDown)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
						}
						else if (IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(_buttonElement.IsHot ? StyleBrush.ToggledHot : StyleBrush.Toggled);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
						}
					}
					return true;

				// Same precedence as the group case, but toolbar brushes are used. On a
				// non-transparent background the TabBackground2 brush is assigned first and is
				// replaced whenever a state applies.
				case "ToolBarSplit":
					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (IsDroppedDown || IsChecked)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
					}
					else
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.TabBackground2);
						if (IsDroppedDown)
						{
							ds.Border = ScaleToDeviceDPI(rs.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
						}
						else if (IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(_buttonElement.IsHot ? StyleBrush.ToolBarToggledHot : StyleBrush.ToolBarToggled);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
						}
					}
					return true;

				case "StatusSplit":
					if (IsDroppedDown)
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
					return true;

				// button part of vertical button
				case "LargeSplitButton":
				// Button part of a vertical split. While the item is dropped down or disabled the
				// style is left as it is. Otherwise the order is: pressed button part, hot button
				// part, checked, hot item. The transparent-background block at the end replaces
				// only the background brush and keeps the borders set above.
				case "VerticalSplitButton":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					// The fourth side is zero here. The drop-down part styles vary a different
					// side, so the two parts do not draw a double edge between them.
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 1, 0);

					if (_buttonElement.IsPressed || _buttonElement.IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_buttonElement.IsPressed)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] == 0)
						{
							ds.Border = Thickness.Empty;
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
					}
					else if (_buttonElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					else if (IsChecked)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Toggled);
					}
					else if (IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarPressedToggledBorder);
						}
						// Hot only at the item level: groups, and toolbars that sit inside a
						// group, use the split-button hot background. Other hosts use the form
						// background.
						if (ShouldPaintHotHref())
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.SplitButtonHotBackground);
						}
						else
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
						}
					}

					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (_buttonElement.IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (_buttonElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
						else if (IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
						}
					}
					return true;

				// button part of horizontal button
				case "SmallSplitButton":
				// Button part of a horizontal split. It follows the vertical case, except that the
				// zero side is the third one and a merely hot item on a transparent background
				// gets the pressed form brush.
				case "MediumSplitButton":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 0, 1);

					if (_buttonElement.IsPressed || _buttonElement.IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_buttonElement.IsPressed)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] == 0)
						{
							ds.Border = Thickness.Empty;
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
					}
					else if (_buttonElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					else if (IsChecked)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Toggled);
					}
					else if (IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarPressedToggledBorder);
						}
						if (ShouldPaintHotHref())
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.SplitButtonHotBackground);
						}
						else
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
						}
					}

					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (_buttonElement.IsPressed)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (_buttonElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
						else if (IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppPressedButton : StyleBrush.FormPressedButton);
						}
					}
					return true;

				// Toolbar button part: the same order of states, with toolbar pressed, hot and
				// toggled brushes and no transparent-background block.
				case "ToolBarSplitButton":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 0, 1);

					if (_buttonElement.IsPressed || _buttonElement.IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_buttonElement.IsPressed)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] == 0)
						{
							ds.Border = Thickness.Empty;
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
					}
					else if (_buttonElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					else if (IsChecked)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarToggledBorder);
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarToggled);
					}
					else if (IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(StyleColor.ToolBarPressedToggledBorder);
						}
						ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
					}
					return true;

				// Config toolbar button part: the border color does not depend on state, and a
				// checked item gets no extra border color.
				case "ConfigToolBarSplitButton":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 0, 1);

					if (rs.ConstSet[StyleConst.ElementBorder] > 0)
					{
						ds.BorderBrush = cs.GetBrush(StyleColor.ConfigToolBarElementBorder);
					}

					if (_buttonElement.IsPressed)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] == 0)
						{
							ds.Border = Thickness.Empty;
						}
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
					}
					else if (_buttonElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					else if (IsChecked)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarToggled);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
					}
					return true;

				// Status bar button part: a background is set only when the item is enabled and
				// not dropped down. Pressed or checked uses the pressed item brush, and a hot
				// button part uses the hot item brush.
				case "StatusSplitButton":
					if (!IsDroppedDown && IsEnabled)
					{
						if (_buttonElement.IsPressed || IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
						}
						else if (_buttonElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
						}
					}
					return true;

				// Drop-down part of a vertical split. The second border value is zero when the
				// item is checked but neither the drop-down part nor the item is hot; otherwise it
				// is the theme's ElementBorder. Example: with ElementBorder 1, a checked,
				// unhovered item gets (1, 0, 1, 1) and a hovered one gets (1, 1, 1, 1).
				case "VerticalSplitDropDown":
				case "LargeSplitDropDown":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, IsChecked && !_dropDownElement.IsHot && !IsHot ? 0 : rs.ConstSet[StyleConst.ElementBorder], 1, 1);

					if (_dropDownElement.IsHot || IsChecked || IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_dropDownElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					else if (IsChecked || IsHot)
					{
						if (ShouldPaintHotHref())
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.SplitButtonHotBackground);
						}
						else
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
						}
					}

					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (_dropDownElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
						else if (IsHot || IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppPressedButton : StyleBrush.FormPressedButton);
						}
					}
					return true;

				case "ToolBarSplitDropDown":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(IsChecked && !_dropDownElement.IsHot && !IsHot ? 0 : rs.ConstSet[StyleConst.ElementBorder], 1, 1, 1);

					if (_dropDownElement.IsHot || IsChecked || IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_dropDownElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					else if (IsChecked || IsHot)
					{
						ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
					}
					return true;

				case "ConfigToolBarSplitDropDown":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(IsChecked && !_dropDownElement.IsHot && !IsHot ? 0 : rs.ConstSet[StyleConst.ElementBorder], 1, 1, 1);

					if (rs.ConstSet[StyleConst.ElementBorder] > 0)
					{
						ds.BorderBrush = cs.GetBrush(StyleColor.ConfigToolBarElementBorder);
					}

					if (_dropDownElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					else if (IsHot || IsChecked)
					{
						ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
					}
					return true;

				// drop-down part of horizontal button
				case "MediumSplitDropDown":
				// Drop-down part of a horizontal split: the same rules as the vertical case,
				// except that the state-dependent value is the first side rather than the second.
				case "SmallSplitDropDown":
					if (IsDroppedDown || !IsEnabled)
					{
						return true;
					}
					ds.Border = RibbonItem.LogicalToDeviceUnits(IsChecked && !_dropDownElement.IsHot && !IsHot ? 0 : rs.ConstSet[StyleConst.ElementBorder], 1, 1, 1);

					if (_dropDownElement.IsHot || IsChecked || IsHot)
					{
						if (rs.ConstSet[StyleConst.ElementBorder] > 0)
						{
							ds.BorderBrush = cs.GetBrush(IsChecked ? StyleColor.ToolBarToggledHotBorder : StyleColor.ToolBarHotBorder);
						}
					}

					if (_dropDownElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					else if (IsChecked || IsHot)
					{
						if (ShouldPaintHotHref())
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.SplitButtonHotBackground);
						}
						else
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.FormBackground);
						}
					}

					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						if (_dropDownElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppHotButton : StyleBrush.FormHotButton);
						}
						else if (IsChecked)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppPressedButton : StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(UseAppFormBrushes ? StyleBrush.FormAppPressedButton : StyleBrush.FormPressedButton);
						}
					}
					return true;

				case "StatusSplitDropDown":
					if (!IsDroppedDown && IsEnabled && _dropDownElement.IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
					}
					return true;

				case "MenuSplit":
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
					}
					return true;

				// Image cell in menu layouts while the item is checked. Without a custom image a
				// check mark glyph is drawn. With one, the image is framed by a one-unit border on
				// the check box brush.
				case "MenuToggleImageCell":
					if (IsChecked)
					{
						if (!HasCustomImage)
						{
							ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.MenuCheckMark, cs[StyleColor.MenuCheckMark], false);
						}
						else
						{
							ds.Border = RibbonItem.LogicalToDeviceUnits(1);
							ds.BorderBrush = cs.GetBrush(StyleColor.MenuCheckBoxBorder);
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.MenuCheckBox);
						}
					}
					return true;

				case "MenuSplitDropDown":
					if (!IsDroppedDown && IsEnabled)
					{
						ds.Border = RibbonItem.LogicalToDeviceUnits(0, 1, 1, 1);
						if (_dropDownElement.IsHot)
						{
							ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
						}
						else
						{
							ds.BackBrushProvider = cs.CreateProvider(StyleColor.DropDownBackground);
						}
					}
					return true;

				// Submenu arrow color by precedence: disabled, then dropped down, then hot
				// drop-down part, then normal. The glyph follows the style's right-to-left
				// setting.
				case "SubmenuArrowElement":
					StyleColor sc;
					if (!IsEnabled)
					{
						sc = StyleColor.DisabledSubmenuArrow;
					}
					else if (IsDroppedDown)
					{
						sc = StyleColor.PressedSubmenuArrow;
					}
					else if (_dropDownElement.IsHot)
					{
						sc = StyleColor.HotSubmenuArrow;
					}
					else
					{
						sc = StyleColor.SubmenuArrow;
					}
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, cs[sc],ds.RightToLeft);
					return true;

				// Bold title in the gallery layout. Its color follows the drop-down part's state,
				// because in menus the hot feedback comes from that part.
				case "BoldText":
					if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.DropDownDisabledText];
					}
					else if (IsDroppedDown)
					{
						ea.ForeColor = cs[StyleColor.DropDownPressedText];
					}
					else if (_dropDownElement.IsHot)
					{
						ea.ForeColor = cs[StyleColor.DropDownHotText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.MenuBoldText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				case "DescriptionElement":
				case "LabelText":
					if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.DropDownDisabledText];
					}
					else if (IsDroppedDown)
					{
						ea.ForeColor = cs[StyleColor.DropDownPressedText];
					}
					else if (_dropDownElement.IsHot)
					{
						ea.ForeColor = cs[StyleColor.DropDownHotText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.DropDownText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				case "OuterTextWithHotKey":
				case "OuterText":
					if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.StatusBarDisabledText];
					}
					else if (IsDroppedDown || _buttonElement.IsPressed || IsChecked)
					{
						ea.ForeColor = cs[StyleColor.StatusBarPressedText];
					}
					else if (_buttonElement.IsHot)
					{
						ea.ForeColor = cs[StyleColor.StatusBarHotText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				// Group text. In a horizontal arrangement the text sits in the button part, so its
				// pressed, hot and checked states drive the color. In a vertical arrangement the
				// text sits in the drop-down part, so only that part's hot state changes the
				// color, and the checked text color is not used.
				case "NormalText":
				case "CenteredText":
					var isHorizontalSplitDropDown = Orientation == Orientation.Horizontal;
					if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.DisabledText];
					}
					else if (IsDroppedDown || isHorizontalSplitDropDown && _buttonElement.IsPressed)
					{
						ea.ForeColor = cs[StyleColor.PressedText];
					}
					else if ((isHorizontalSplitDropDown && _buttonElement.IsHot) || (!isHorizontalSplitDropDown && _dropDownElement.IsHot))
					{
						ea.ForeColor = cs[StyleColor.HotText];
					}
					else if (isHorizontalSplitDropDown && IsChecked)
					{
						ea.ForeColor = cs[StyleColor.ToggledText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				// Config toolbar text. A transparent background uses only the enabled or disabled
				// title colors. Otherwise the order is disabled, pressed, hot, checked, normal.
				case "ConfigText":
					if (IsTransparentBackground)
					{
						ea.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph];
					}
					else if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.ToolBarDisabledText];
					}
					else if (IsDroppedDown || _buttonElement.IsPressed)
					{
						ea.ForeColor = cs[StyleColor.ToolBarPressedText];
					}
					else if (_buttonElement.IsHot)
					{
						ea.ForeColor = cs[StyleColor.ToolBarHotText];
					}
					else if (IsChecked)
					{
						ea.ForeColor = cs[StyleColor.ToolBarToggledText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				// Quick Access Toolbar text. _cancelPaintStyle takes priority and uses drop-down
				// colors, then a transparent background uses title colors. Only after that do the
				// regular form-item colors apply.
				case "QatText":
					if (_cancelPaintStyle)
					{
						if (!IsEnabled)
						{
							ea.ForeColor = cs[StyleColor.DropDownDisabledText];
						}
						else if (IsDroppedDown || _buttonElement.IsPressed)
						{
							ea.ForeColor = cs[StyleColor.PressedText];
						}
						else if (_buttonElement.IsHot)
						{
							ea.ForeColor = cs[StyleColor.HotText];
						}
						else if (IsChecked)
						{
							ea.ForeColor = cs[StyleColor.ToggledText];
						}
						else
						{
							ea.ForeColor = cs[StyleColor.DropDownText];
						}
					}
					else if (IsTransparentBackground)
					{
						if (IsEnabled)
						{
							ea.ForeColor = cs[StyleColor.FormActiveTitleText];
						}
						else
						{
							ea.ForeColor = cs[StyleColor.FormDisabledGlyph];
						}
					}
					else if (!IsEnabled)
					{
						ea.ForeColor = cs[StyleColor.FormItemDisabledText];
					}
					else if (IsDroppedDown || _buttonElement.IsPressed)
					{
						ea.ForeColor = cs[StyleColor.PressedText];
					}
					else if (_buttonElement.IsHot)
					{
						ea.ForeColor = cs[StyleColor.HotText];
					}
					else if (IsChecked)
					{
						ea.ForeColor = cs[StyleColor.ToggledText];
					}
					else
					{
						ea.ForeColor = cs[StyleColor.FormItemText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(ea);
					ds.ForeColor = ea.ForeColor;
					return true;

				// Arrow glyph under or beside the drop-down part. A transparent background uses
				// form arrow colors. Otherwise the order is dropped down, then hot drop-down part,
				// then an enabled/disabled pair that depends on _cancelPaintStyle.
				case "DropDownArrow":
					if (IsTransparentBackground && !_cancelPaintStyle)
					{
						ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[IsEnabled ? StyleColor.FormDropDownArrow : StyleColor.FormDropDownArrowDisabled], false);
					}
					else
					{
						StyleColor sc0;
						if (IsDroppedDown)
						{
							sc0 = StyleColor.DropDownArrowPressed;
						}
						else if (_dropDownElement.IsHot)
						{
							sc0 = StyleColor.DropDownArrowHot;
						}
						else if (_cancelPaintStyle)
						{
							sc0 = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled;
						}
						else
						{
							sc0 = IsEnabled ? StyleColor.GroupDropDownArrow : StyleColor.GroupDropDownArrowDisabled;
						}
						ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[sc0], false);
					}
					return true;

				case "ToolBarArrow":
					if (IsTransparentBackground)
					{
						ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[IsEnabled ? StyleColor.FormActiveGlyph : StyleColor.FormDisabledGlyph], false);
					}
					else
					{
						StyleColor sc0;
						if (IsDroppedDown)
						{
							sc0 = StyleColor.ToolBarArrowPressed;
						}
						else if (_dropDownElement.IsHot)
						{
							sc0 = StyleColor.ToolBarArrowHot;
						}
						else
						{
							sc0 = IsEnabled ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled;
						}
						ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[sc0], false);
					}
					return true;

				case "OuterDropDownArrow":
					StyleColor sc1;
					if (!IsEnabled)
					{
						sc1 = StyleColor.StatusDropDownArrowDisabled;
					}
					else if (IsDroppedDown)
					{
						sc1 = StyleColor.StatusDropDownArrowPressed;
					}
					else if (_dropDownElement.IsHot)
					{
						sc1 = StyleColor.StatusDropDownArrowHot;
					}
					else
					{
						sc1 = StyleColor.StatusDropDownArrow;
					}
					ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[sc1], false);
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// True when the owner is a RibbonGroup, or a RibbonToolBar that is itself owned by a
		/// RibbonGroup. It chooses between the split-button hot background and the plain form
		/// background.
		/// </summary>
		private bool ShouldPaintHotHref()
		{
			var item = RibbonItem.Owner;
			if (item is RibbonGroup)
			{
				return true;
			}
			if (item is RibbonToolBar && item.Owner is RibbonGroup)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Loads the icon's image sets and tint for the current host. It must run before the
		/// Apply…Icon calls in UpdateStyle, because those depend on the icon sets and on
		/// HasCustomImage.
		/// </summary>
		protected virtual void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
		{
			// On the Quick Access Toolbar the icon is always monochrome. Elsewhere it is partially
			// monochrome, tinted with the palette color.
			if (IsHostedInQAT)
			{
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.True;
			}
			else
			{
				// The tint is reset to transparent first, so a palette with a zero-alpha color
				// leaves no leftover tint from a previous style.
				var clr = Color.Transparent;
				_iconElement.Style.ForeColor = clr;
				if (rs != null)
					clr = rs.GetImageColor(pal);
				if (clr.A != 0)
				{
					_iconElement.Style.ForeColor = clr;
				}
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
			}

			// Normal and Pressed icon sets are replaced only when a new image exists, so a missing
			// image keeps the previous set.
			var nrm = GetDefaultImage();
			if (nrm != null)
			{
				_iconElement.SetIconSet(IconVisualState.Normal, nrm);
			}

			// The checked image comes from the shared RibbonSplitButtonItem, if there is one, and
			// feeds the Pressed state that IsChecked selects.
			RibbonSplitButtonItem ss = null;
			if (RibbonItem is RibbonItem)
			{
				ss = ((RibbonItem)RibbonItem).SharedItem as RibbonSplitButtonItem;
			}
			if (ss != null)
			{
				IconSet checkedImage = ss.CheckedImage;
				if (checkedImage != null)
				{
					_iconElement.SetIconSet(IconVisualState.Pressed, checkedImage);
				}
			}

			_iconElement.AllowImageScaling = ApplyColorChanges;
			SetVisibilityForTextImageRelation();
		}

		/// <summary>
		/// Selects the host context and applies its layout and styles. The context is checked in a
		/// fixed order: QAT button outside a group (width 0), drop-down menu, group, form toolbar,
		/// QAT button on a toolbar, toolbar, more menu, drop-down gallery, drop-down group, QAT,
		/// status bar. Each host rebuilds the element tree when the current layout flag does not
		/// match, then calls UpdateImages before any icon sizing.
		/// </summary>
		internal override void UpdateStyle(XStyleSet xStyleSet)
		{
			var rs = xStyleSet.CurrentRibbonStyle;
			// Pressed and arrow image state is reset so styling starts from a neutral state. Each
			// branch then sets the arrow's style and size again.
			_buttonElement.IsPressed = false;
			_arrowElement.Image = null;
			_bottomCell.Style = xStyleSet[XElementStyles.Text2ArrowCell];
			Style = xStyleSet[XCommonStyles.SpreadContents];
			AutoWidth = true;
			// A QAT button outside a group returns to the default layout if it was a menu layout,
			// and gets zero width.
			if (_isQuickAccessButton && !IsInGroup)
			{
				if (_isMenuButton)
				{
					SetDefaultLayout();
				}
				Width = 0;
			}
			else if (IsInDropDownMenu)
			{
				// Menus use the menu layout. The item height is MoreMenuItemHeight plus the
				// style's vertical padding and margins. Example: 22 + 4 + 2 = 28 device units.
				if (!_isMenuButton)
				{
					SetMenuLayout();
				}
				UpdateImages(rs, StyleImagePalette.DropDown);
				Style = xStyleSet[XMenuStyles.MenuSplit];
				_buttonElement.Style = xStyleSet[XMenuStyles.MenuSplitButton];
				_dropDownElement.Style = xStyleSet[XMenuStyles.MenuSplitDropDown];
				Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.MoreMenuItemHeight]);
				Height += (this.Style.Padding.Height + this.Style.Margins.Height);
				_dockPanel.Style = xStyleSet[XCommonStyles.SpreadContents];
				_imageCell.Style = xStyleSet[XMenuStyles.MenuToggleImageCell];
				int h = RibbonItem.LogicalToDeviceUnits(16);
				_imageCell.Size = _imageCell.Style.Inflate(h, h);
				_iconElement.Style = xStyleSet[UseFlippedImages ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
				ApplyCompactIcon();
				_text2Element.Visible = false;
				_textCell.Style = xStyleSet[XMenuStyles.MenuLabelCell];
				_textElement.Style = xStyleSet[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
				_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
				_arrowCell.Style = xStyleSet[XMenuStyles.SubmenuArrowCell];
				_arrowCell.Size = new Size(-1, -1);
				_arrowElement.Style = xStyleSet[XMenuStyles.SubmenuArrowElement];
				_arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
			}
			else if (IsContainedInGroup)
			{
				// In a group the arrow width is the glyph width inflated by its style.
				// UpdateGroupMode then picks the arrangement, and the arrow height is matched
				// afterwards to whichever text line was made visible.
				if (_isMenuButton)
				{
					SetDefaultLayout();
				}
				UpdateImages(rs, StyleImagePalette.RibbonItem);

				_arrowElement.Style = xStyleSet[XCommonStyles.DropDownArrow];
				_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);

				// This must come before the arrow height lines, because SetModeInLargeGroup
				// decides which text element is visible.
				UpdateGroupMode(xStyleSet);

				if (_text2Element.Visible)
				{
					_arrowElement.Height = _text2Element.Height;
				}
				else
				{
					_arrowElement.Height = _textElement.Height;
				}
			}
			else
			{
				// No host except a group uses the second text line, so it is hidden for all of
				// them.
				_text2Element.Visible = false;
				// On the form toolbar, UseToolBarStyle chooses between toolbar/config styles and
				// small-split styles with QAT text and images.
				if (IsInFormToolBar)
				{
					if (_isMenuButton)
					{
						SetDefaultLayout();
					}
					UpdateImages(rs, StyleImagePalette.FormItem);
					Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
					if (UseToolBarStyle)
					{
						Style = xStyleSet[XElementStyles.ToolBarSplit];
						_buttonElement.Style = xStyleSet[XElementStyles.ToolBarSplitButton];
						_dropDownElement.Style = xStyleSet[XElementStyles.ToolBarSplitDropDown];
						_textElement.Style = xStyleSet[XCommonStyles.ConfigText];
						_arrowElement.Style = xStyleSet[XCommonStyles.ToolBarArrow];
						_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.ConfigButtonImageFlip : XCommonStyles.ConfigButtonImage];
					}
					else
					{
						Style = xStyleSet[XElementStyles.SmallSplit];
						_buttonElement.Style = xStyleSet[XElementStyles.SmallSplitButton];
						_dropDownElement.Style = xStyleSet[XElementStyles.SmallSplitDropDown];
						_textElement.Style = xStyleSet[XQatStyles.QatText];
						_arrowElement.Style = xStyleSet[XCommonStyles.DropDownArrow];
						_iconElement.Style = xStyleSet[UseFlippedImages ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;
					ApplyCompactIcon();
				}
				else if (IsInToolBar && !IsInConfigToolBar && _isQuickAccessButton)
				{
					// A quick-access button hosted in a toolbar uses medium styles. Because
					// _isQuickAccessButton is true in this branch, the height is always
					// ContentAreaHeight.
					if (_isMenuButton)
					{
						SetDefaultLayout();
					}
					UpdateImages(rs, StyleImagePalette.RibbonItem);

					_textElement.Style = xStyleSet[XCommonStyles.NormalText];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });

					Style = xStyleSet[XElementStyles.MediumSplit];
					_buttonElement.Style = xStyleSet[XElementStyles.MediumSplitButton];
					_dropDownElement.Style = xStyleSet[XElementStyles.MediumSplitDropDown];
					_arrowElement.Style = xStyleSet[XCommonStyles.DropDownArrow];
					Height = _isQuickAccessButton ? xStyleSet.ContentAreaHeight : RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.MediumItemHeight]);
					_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;
					ApplyMediumIcon();
				}
				else if (IsInToolBar)
				{
					// Other toolbars: a config toolbar uses the form-item palette and config
					// styles; a regular toolbar uses small-split styles. Both use small item
					// height and a compact icon.
					if (_isMenuButton)
					{
						SetDefaultLayout();
					}
					if (IsInConfigToolBar)
					{
						UpdateImages(rs, StyleImagePalette.FormItem);
						_textElement.Style = xStyleSet[XCommonStyles.ConfigText];
						Style = xStyleSet[XElementStyles.ToolBarSplit];
						_buttonElement.Style = xStyleSet[XElementStyles.ConfigToolBarSplitButton];
						_dropDownElement.Style = xStyleSet[XElementStyles.ConfigToolBarSplitDropDown];
						_arrowElement.Style = xStyleSet[XCommonStyles.ToolBarArrow];
					}
					else
					{
						UpdateImages(rs, StyleImagePalette.RibbonItem);
						_textElement.Style = xStyleSet[XCommonStyles.NormalText];
						Style = xStyleSet[XElementStyles.SmallSplit];
						_buttonElement.Style = xStyleSet[XElementStyles.SmallSplitButton];
						_dropDownElement.Style = xStyleSet[XElementStyles.SmallSplitDropDown];
						_arrowElement.Style = xStyleSet[XCommonStyles.DropDownArrow];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true });

					Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SmallItemHeight]);
					_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;
					ApplyCompactIcon();
				}
				else if (_isMoreMenu)
				{
					// More menu: the image cell and icon are both inflated from 32 units, and hot
					// testing and right-to-left layout are turned off for the icon.
					if (!_isAppSubButton)
					{
						SetMoreMenuLayout();
					}
					UpdateImages(rs, StyleImagePalette.DropDown);
					_iconElement.SetFlags(ElementFlags.DisableHotTest, true, false);
					_iconElement.SetFlags(ElementFlags.DisableRightToLeftLayout, true, false);
					Style = xStyleSet[XMenuStyles.MenuSplit];
					_buttonElement.Style = xStyleSet[XMenuStyles.MenuSplitButton];
					_dropDownElement.Style = xStyleSet[XMenuStyles.MenuSplitDropDown];
					_dockPanel.Style = xStyleSet[XCommonStyles.SpreadContents];
					_imageCell.Style = xStyleSet[XMenuStyles.MenuToggleImageCell];
					int h = RibbonItem.LogicalToDeviceUnits(32);
					_imageCell.Size = _imageCell.Style.Inflate(h, h);
					_iconElement.Style = xStyleSet[UseFlippedImages ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
					_iconElement.Size = _iconElement.Style.Inflate(h, h);
					_textCell.Style = xStyleSet[XMenuStyles.MenuLabelCell];
					_textElement.Style = xStyleSet[XMenuStyles.LabelText];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_arrowCell.Style = xStyleSet[XMenuStyles.SubmenuArrowCell];
					_arrowCell.Size = new Size(-1, -1);
					_arrowElement.Style = xStyleSet[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				}
				else if (IsInDropDownGallery)
				{
					// Gallery items with a description use a larger bold title and a paragraph
					// below it.
					if (!_isDropDownButton)
					{
						SetMenuLayoutWithDescription();
					}
					UpdateImages(rs, StyleImagePalette.DropDown);
					_iconElement.SetFlags(ElementFlags.DisableHotTest, true, false);
					_iconElement.SetFlags(ElementFlags.DisableRightToLeftLayout, true, false);
					Style = xStyleSet[XMenuStyles.MenuSplit];
					_buttonElement.Style = xStyleSet[XMenuStyles.AppSubSplitButton];
					_dropDownElement.Style = xStyleSet[XMenuStyles.MenuSplitDropDown];
					// The paragraph is rebuilt only when the description text has changed since
					// the last call.
					if (_description != _descText)
					{
						_descriptionElement.Children.Clear();
						_descriptionElement.AddText(_description);
						_descText = _description;
					}
					// With no description the title fills the button part. With one, the title
					// docks to the top and the description fills the rest.
					_buttonDockPanel.SetDock(_textCell, string.IsNullOrEmpty(_description) ? DockStyle.Fill : DockStyle.Top);
					// fill is true only when the owning drop-down host's LargeItemDropDownWidth is
					// under 100 logical units. In that case the item keeps its own width instead
					// of taking the column panel's width.
					var drp = RibbonItem.Owner as DropDownHostItem;
					var fill = drp != null && drp.LargeItemDropDownWidth < RibbonItem.LogicalToDeviceUnits(100);
					if (Parent is ColumnPanel && !fill)
					{
						Width = Parent.Width; // make the list box filling the gallery pane.
					}
					_dockPanel.Style = xStyleSet[XCommonStyles.SpreadContents];
					_buttonDockPanel.Style = xStyleSet[XCommonStyles.SpreadContents];
					_imageCell.Style = xStyleSet[XMenuStyles.MenuToggleImageCell];
					int iw = RibbonItem.LogicalToDeviceUnits(32);
					_imageCell.Size = _imageCell.Style.Inflate(iw, iw);

					_iconElement.Style = xStyleSet[UseFlippedImages ? XMenuStyles.AppSubButtonImageFlip : XMenuStyles.AppSubButtonImage];
					// Color pickers get a compact icon inflated from 16 units inside the 32-unit
					// cell. Other items get the large 32-unit icon.
					if (IsColorPicker)
					{
						// shrink image
						int ih = RibbonItem.LogicalToDeviceUnits(16);
						_iconElement.Size = _iconElement.Style.Inflate(ih,ih);
						ApplyCompactIcon();
					}
					else
					{
						_iconElement.Size = _iconElement.Style.Inflate(iw, iw);
						ApplyLargeIcon();
					}

					_textCell.Style = xStyleSet[XMenuStyles.LargeLabelCell];
					_textElement.Style = xStyleSet[XMenuStyles.BoldText];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.MenuBoldRowHeight);
					_descriptionCell.Style = xStyleSet[XMenuStyles.DescriptionCell];
					_descriptionElement.Style = xStyleSet[XMenuStyles.DescriptionElement];
					_arrowCell.Style = xStyleSet[XMenuStyles.SubmenuArrowCell];
					_arrowCell.Size = new Size(-1, -1);
					_arrowElement.Style = xStyleSet[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				}
				else if (IsInDropDownGroup)
				{
					// Drop-down groups use the plain menu layout with a 16-unit image cell and the
					// submenu arrow.
					if (!_isMenuButton)
					{
						SetMenuLayout();
					}
					UpdateImages(rs, StyleImagePalette.DropDown);

					Style = xStyleSet[XMenuStyles.MenuSplit];
					_buttonElement.Style = xStyleSet[XMenuStyles.MenuSplitButton];
					_dropDownElement.Style = xStyleSet[XMenuStyles.MenuSplitDropDown];
					_dockPanel.Style = xStyleSet[XCommonStyles.SpreadContents];
					_imageCell.Style = xStyleSet[XMenuStyles.MenuToggleImageCell];
					int w = RibbonItem.LogicalToDeviceUnits(16);
					_imageCell.Size = _imageCell.Style.Inflate(w, w);
					_iconElement.Style = xStyleSet[UseFlippedImages ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage];
					ApplyCompactIcon();
					_textCell.Style = xStyleSet[XMenuStyles.MenuLabelCell];
					_textElement.Style = xStyleSet[XMenuStyles.LabelText];
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInMenu = true });
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_arrowCell.Style = xStyleSet[XMenuStyles.SubmenuArrowCell];
					_arrowCell.Size = new Size(-1, -1);
					_arrowElement.Style = xStyleSet[XMenuStyles.SubmenuArrowElement];
					_arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				}
				else if(IsHostedInQAT)
				{
					// On the QAT the text shows only when there is no custom image. The tooltip is
					// refreshed from the caption whenever it is empty or was set here before, so
					// caption changes still reach it.
					if (_isMenuButton)
					{
						SetDefaultLayout();
					}
					UpdateImages(rs, StyleImagePalette.FormItem);
					Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
					Style = xStyleSet[XElementStyles.SmallSplit];
					_buttonElement.Style = xStyleSet[XElementStyles.SmallSplitButton];
					_dropDownElement.Style = xStyleSet[XElementStyles.SmallSplitDropDown];
					_iconElement.Style = xStyleSet[UseFlippedImages ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
					ApplyCompactIcon();
					_textElement.Style = xStyleSet[XQatStyles.QatText];
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);
					_textElement.Visible = !HasCustomImage;
					_arrowElement.Style = xStyleSet[XCommonStyles.DropDownArrow];
					_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;
					if (_cancelFullscreenTooltip || ToolTip.Length == 0)
					{
						ToolTip = UiHelper.RemoveMnemonics(this.Text);
						_cancelFullscreenTooltip = true;
					}
				}
				else if (IsInStatusBar)
				{
					// Status bar items use the status bar layout, status bar height and outer
					// styles.
					if (!_isStatusBarButton)
					{
						SetStatusBarLayout();
					}
					UpdateImages(rs,StyleImagePalette.StatusBar);
					Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StatusBarHeight]);
					Style = xStyleSet[XStatusBarStyles.StatusSplit];
					_buttonElement.Style = xStyleSet[XStatusBarStyles.StatusSplitButton];
					_dropDownElement.Style = xStyleSet[XStatusBarStyles.StatusSplitDropDown];
					_iconElement.Style = xStyleSet[UseFlippedImages ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];
					
					_textCell.Style = xStyleSet[XCommonStyles.SpreadContents];
					_bottomCell.Style = xStyleSet[XCommonStyles.SpreadContents];
					// The hot-key text style is used only when the status bar is in mnemonic mode.
					var bar = RibbonItem.RibbonControl as C1StatusBar;
					if (bar is not null && bar.MnemonicMode)
					{
						_textElement.Style = xStyleSet[XCommonStyles.OuterTextWithHotKey];
					}
					else
					{
						_textElement.Style = xStyleSet[XCommonStyles.OuterText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement));
					_textElement.Height = _textElement.Style.InflateHeight(xStyleSet.TextRowHeight);

					_arrowElement.Style = xStyleSet[XCommonStyles.OuterDropDownArrow];
					_arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
					_arrowElement.Height = _textElement.Height;
					ApplyCompactIcon();
				}
			}
		}
		#endregion Layout Management

		#region Overridden Methods
		/// <summary>
		/// A pending split runs first, so base.Layout measures the two text lines rather than the
		/// old single line.
		/// </summary>
		public override void Layout(Graphics g)
		{
			if (LayoutIsDirty)
			{
				LayoutIsDirty = false;
				UiHelper.SplitTextIntoElements(g, _text, _textElement, _text2Element);
			}
			if (!_isDropDownButton)
			{
				base.Layout(g);
				return;
			}
			// For gallery items the description width is recorded before layout. If it was already
			// nonzero and layout changed it, the paragraph is marked dirty so it rewraps to the
			// new width.
			var w = _descriptionElement.Width;
			base.Layout(g);
			if (w != 0 && w != _descriptionElement.Width)
			{
				_descriptionElement.SetDirty();
			}
		}

		/// <summary>
		/// Runs the pending split here too, so text changed after the last Layout is not painted
		/// unsplit.
		/// </summary>
		public override void Render(Graphics g, Rectangle r)
		{
			if (LayoutIsDirty)
			{
				LayoutIsDirty = false;
				UiHelper.SplitTextIntoElements(g, _text, _textElement, _text2Element);
			}
			base.Render(g, r);
		}

		/// <summary>
		/// Returns an empty rectangle when the single-line text element is hidden, for example in
		/// collapsed small mode or when only the second line is shown.
		/// </summary>
		public override Rectangle GetTextRect(XView xView)
		{
			var rt = Rectangle.Empty;
			if (_textElement.Visible)
			{
				rt = xView.GetBounds(_textElement);
			}
			return rt;
		}

		/// <summary>
		/// The arrow element is where the drop-down is anchored.
		/// </summary>
		public override Element GetDropDownSpot()
		{
			return _arrowElement;
		}

		/// <summary>
		/// The image cell exists only in the menu, gallery and more-menu layouts, so the button
		/// part's hot state is copied to it only there.
		/// </summary>
		protected override void ProcessHotChanged()
		{
			if (_isAppSubButton || _isDropDownButton || _isMenuButton)
			{
				_imageCell.IsHot = _buttonElement.IsHot;
			}
		}

		protected override void ProcessPressedChanged()
		{
			if (_isAppSubButton || _isDropDownButton || _isMenuButton)
			{
				_imageCell.IsPressed = _buttonElement.IsPressed;
			}
		}

		internal override void DoSelfAccHotTracking()
		{
			base.DoSelfAccHotTracking();
			ApplyControlStyle();
		}

		/// <summary>
		/// Keyboard activation: clears state, returns early if the button part is disabled, flips
		/// Pressed in toggle mode, restyles, then raises the click.
		/// </summary>
		internal override void DoSelfAccMouseDown()
		{
			ClearState();
			if (!_buttonElement.Enabled)
				return; // ButtonEnabled off: the keyboard (Enter in a menu, a key tip) does not click the button part
			// The state is flipped before NotifyPressed, so click handlers already see the new
			// Pressed value.
			if (IsToggleMode)
			{
				RibbonSplitButton rs = RibbonItem as RibbonSplitButton;
				if (rs != null)
				{
					rs.Pressed = !rs.Pressed;
				}
			}
			ApplyControlStyle();
			NotifyPressed();
		}

		internal override void DoSelfAccHotTrackingOff()
		{
			// The button part's hot state is read again from the real cursor position before base
			// processing. Ending keyboard hot tracking therefore does not clear hover for a mouse
			// that is still over the button.
			_buttonElement.IsHot = RibbonUtil.IsUnderCursor(_buttonElement);
			base.DoSelfAccHotTrackingOff();
			ApplyControlStyle();
		}

		internal override void DoSelfAccResetHotState()
		{
			base.DoSelfAccResetHotState();
			ApplyControlStyle();
			NotifyAccessibilityChanged();
		}

		/// <summary>
		/// Raises the click only when the item is a RibbonSplitButton. Other item types get no
		/// click from here.
		/// </summary>
		internal virtual void NotifyPressed()
		{
			RibbonSplitButton item = RibbonItem as RibbonSplitButton;
			if (item != null)
				item.PerformClick();
		}

		/// <summary>
		/// Runs SetModeInLargeGroup with the stored group sizing. Nothing happens outside a group.
		/// </summary>
		private void UpdateGroupMode(XStyleSet xStyleSet)
		{
			if (IsContainedInGroup)
			{
				SetModeInLargeGroup(_groupSizing, xStyleSet);
			}
		}
		#endregion Overridden Methods


		#region Element structure

		/// <summary>
		/// Empties the element tree and resets all layout flags before a new layout is built. This
		/// keeps any element from ending up in two parents. The cells themselves are kept; the
		/// Set…Layout methods create new ones where needed.
		/// </summary>
		private void AddMainElements()
		{
			Children.Clear();
			_buttonElement.Children.Clear();
			_dropDownElement.Children.Clear();
			_bottomCell.Children.Clear();
			if (_textCell is not null)
			{
				_textCell.Children.Clear();
			}
			if (_dockPanel is not null)
			{
				_dockPanel.Children.Clear();
			}
			if (_buttonDockPanel is not null)
			{
				_buttonDockPanel.Children.Clear();
			}
			if (_imageCell is not null)
			{
				_imageCell.Children.Clear();
			}
			if (_descriptionCell is not null)
			{
				_descriptionCell.Children.Clear();
			}
			if (_arrowCell is not null)
			{
				_arrowCell.Children.Clear();
			}
			_isStatusBarButton = false;
			_isMenuButton = false;
			_isDropDownButton = false;
			_isAppSubButton = false;
		}

		/// <summary>
		/// Default tree: the outer element holds the button part [icon, text] and the drop-down
		/// part [bottom cell], and the bottom cell holds [second text line, arrow]. The
		/// IsVerticalText setter relies on these child indexes. No layout flag is set.
		/// </summary>
		private void SetDefaultLayout()
		{
			AddMainElements();
			_dropDownElement.Children.Add(_bottomCell);
			_buttonElement.Children.Add(_iconElement);
			_buttonElement.Children.Add(_textElement);
			Children.Add(_buttonElement);
			Children.Add(_dropDownElement);
			_bottomCell.Children.Add(_text2Element);
			_bottomCell.Children.Add(_arrowElement);
		}

		/// <summary>
		/// Like the default tree, but the text is wrapped in its own row panel and the icon starts
		/// hidden until SetVisibilityForTextImageRelation shows it.
		/// </summary>
		private void SetStatusBarLayout()
		{
			AddMainElements();
			_textCell = new RowPanel();
			Children.Add(_buttonElement);
			Children.Add(_dropDownElement);
			_dropDownElement.Children.Add(_bottomCell);
			_textCell.Children.Add(_textElement);
			_bottomCell.Children.Add(_text2Element);
			_bottomCell.Children.Add(_arrowElement);
			_buttonElement.Children.Add(_iconElement);
			_buttonElement.Children.Add(_textCell);
			_iconElement.Visible = false;
			_isStatusBarButton = true;
		}

		/// <summary>
		/// Menu tree: a dock panel with the drop-down part docked right and the button part filling
		/// the rest. The button part holds an image cell and a text cell, and the drop-down part
		/// holds the arrow cell.
		/// </summary>
		private void SetMenuLayout()
		{
			AddMainElements();
			_dockPanel = new DockPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_arrowCell = new RowPanel();
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_buttonElement.Children.Add(_imageCell);
			_buttonElement.Children.Add(_textCell);
			_arrowCell.Children.Add(_arrowElement);
			_dropDownElement.Children.Add(_arrowCell);
			Children.Add(_dockPanel);
			_dockPanel.AddChild(_dropDownElement, DockStyle.Right);
			_dockPanel.AddChild(_buttonElement, DockStyle.Fill);
			_iconElement.Visible = true;

			// A checked or toggle item starts with its image cell in the element's current pressed
			// state.
			if (IsToggleMode || IsChecked)
			{
				_imageCell.IsPressed = IsPressed;
			}
			_isMenuButton = true;
		}

		/// <summary>
		/// Gallery tree: like the menu tree, but inside the button part an inner dock panel puts
		/// the image on the left, the title on top and the description filling the rest.
		/// UpdateStyle can move the title to fill when there is no description.
		/// </summary>
		private void SetMenuLayoutWithDescription()
		{
			AddMainElements();
			_dockPanel = new DockPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_arrowCell = new RowPanel();
			_descriptionCell = new RowPanel();
			_descriptionElement = new ParagraphElement();
			_buttonDockPanel = new DockPanel();
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_descriptionCell.Children.Add(_descriptionElement);
			// The image must be docked before the title and the description, because docking
			// follows the order children are added.
			_buttonDockPanel.AddChild(_imageCell, DockStyle.Left);
			_buttonDockPanel.AddChild(_textCell, DockStyle.Top);	
			_buttonDockPanel.AddChild(_descriptionCell, DockStyle.Fill);
			_buttonElement.Children.Add(_buttonDockPanel);
			_arrowCell.Children.Add(_arrowElement);
			_dropDownElement.Children.Add(_arrowCell);
			Children.Add(_dockPanel);
			_dockPanel.AddChild(_dropDownElement, DockStyle.Right);
			_dockPanel.AddChild(_buttonElement, DockStyle.Fill);
			_iconElement.Visible = true;

			if (IsToggleMode || IsChecked)
			{
				_imageCell.IsPressed = IsPressed;
			}
			_isDropDownButton = true;
		}

		/// <summary>
		/// The same tree as SetMenuLayout. The only difference is that it sets the app-sub flag,
		/// which UpdateStyle checks for more-menu items.
		/// </summary>
		private void SetMoreMenuLayout()
		{
			AddMainElements();
			_dockPanel = new DockPanel();
			_imageCell = new RowPanel();
			_textCell = new RowPanel();
			_arrowCell = new RowPanel();
			_imageCell.Children.Add(_iconElement);
			_textCell.Children.Add(_textElement);
			_buttonElement.Children.Add(_imageCell);
			_buttonElement.Children.Add(_textCell);
			_arrowCell.Children.Add(_arrowElement);
			_dropDownElement.Children.Add(_arrowCell);
			Children.Add(_dockPanel);
			_dockPanel.AddChild(_dropDownElement, DockStyle.Right);
			_dockPanel.AddChild(_buttonElement, DockStyle.Fill);
			_iconElement.Visible = true;

			if (IsToggleMode || IsChecked)
			{
				_imageCell.IsPressed = IsPressed;
			}
			_isAppSubButton = true;
		}

		#endregion Element structure
	}
}
