using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The base of the elements that open a drop-down: menus, split buttons, the gallery, the application
    /// button, the collapsed group button, the QAT buttons. It owns the drop-down pane (the elements of the
    /// drop-down items) and the popup form that shows it, opens and closes them, places the popup, and lists
    /// the items of the drop-down for the key tips.
    /// </summary>
    /// <remarks>
    /// The subclasses choose the pane and the form by overriding one of the "create" methods; each of them
    /// hands on to the next one, so whichever a subclass overrides is the one used.
    /// The names ending with '_' are the names the callers use for the same members.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XRibbonDropDownBase : XRibbonElement, IPopupLocator, IPopupManager
    {
        /// <summary>The pane of the drop-down (created on first use).</summary>
        internal XRibbonDropDownPane _pane;

        /// <summary>The popup form while it exists.</summary>
        internal DropDownForm _dropDownForm;

        /// <summary>The button part that opens the drop-down (the arrow of a split button, the whole menu button).</summary>
        internal ObjectModelPanel _dropDownElement;

        /// <summary>
        /// Only ShowPopup sets this (after the empty check) and only ClearPopup clears it.
        /// </summary>
        private bool _droppedDown;
        private bool _inShowPopup;
        private bool _openedByMouse;
        private long _dropDownTick;
        private int _maxItems;
        private int _minItems;
        private bool _resizable;
        /// <summary>
        /// Labels are shown unless turned off.
        /// </summary>
        private bool _showLabel = true;
        private ItemSize _itemSize;

        internal XRibbonDropDownBase(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        /// <summary>Builds the drop-down button part; the subclasses fill it.</summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Every member below uses _dropDownElement without a null check, so none of them may
            // run before Initialize.
            _dropDownElement = new ObjectModelPanel(this);
        }

        internal override void Dispose()
        {
            // The drop-down is closed first, so DropDownClosed is raised and the form let go while
            // the element is still whole. The pane is dropped and would be created again on use.
            CloseDropDown();
            _pane = null;
            base.Dispose();
        }

        #region the names the subclasses give the button part and the pane

        /// <summary>
        /// All of these names return the same button part, so a state set through one name is seen
        /// through all of them.
        /// </summary>
        internal ObjectModelPanel ObjectModelPanel => _dropDownElement;
        internal ObjectModelPanel DropDownPart => _dropDownElement;
        internal ObjectModelPanel DropDownButton => _dropDownElement;
        internal ObjectModelPanel m_SplitButtonExpandBox => _dropDownElement;
        internal ObjectModelPanel _RibbonContainer => _dropDownElement;
        internal ObjectModelPanel _launcher => _dropDownElement;
        internal ObjectModelPanel _masterStack => _dropDownElement;
        internal ObjectModelPanel _buttonPanel => _dropDownElement;
        internal ObjectModelPanel outerElement => _dropDownElement;

        /// <summary>Gets the pane of the drop-down, creating it when needed.</summary>
        internal XRibbonDropDownPane DropDownPane { get => _pane ?? (_pane = CreateDropDownPane()); set => _pane = value; }
        /// <summary>
        /// All of these names return the same pane, and each creates it on first use.
        /// </summary>
        internal XRibbonDropDownPane Pane => DropDownPane;
        internal XRibbonDropDownPane _dropDownPane => DropDownPane;
        internal XRibbonDropDownPane _contentPanel => DropDownPane;
        internal XRibbonDropDownPane pane => DropDownPane;
        internal XRibbonDropDownPane DropDownContent => DropDownPane;
        internal XRibbonDropDownPane PopupContent => DropDownPane;
        internal XRibbonDropDownPane PopupItem => DropDownPane;
        internal XRibbonDropDownPane PaneElement => DropDownPane;

        /// <summary>Gets the popup form, if the drop-down was opened.</summary>
        internal DropDownForm PopupForm => _dropDownForm;
        internal DropDownForm DropDownForm => _dropDownForm;
        internal DropDownForm RibbonDropDown => _dropDownForm;
        internal DropDownForm Popup => _dropDownForm;

        /// <summary>Gets the popup that holds this element (a sub-menu's parent menu).</summary>
        internal DropDownForm ParentPopup => PopupHost ?? HostChildPanel;
        internal DropDownForm HostForm => ParentPopup;

        /// <summary>Gets or sets the popup the element is shown in when its host is not that popup itself (the filter of a gallery popup).</summary>
        internal DropDownForm PopupHost { get; set; }

        /// <summary>Gets the element the popup is placed against.</summary>
        internal new Element Owner => this;

        /// <summary>Gets the element lists of the drop-down, for the model's item collections.</summary>
        internal ElementList GetItemList(ItemListType listType) => DropDownPane.GetItemList(listType);

        #endregion

        #region creating the pane and the popup

        /// <summary>Creates the pane of the drop-down.</summary>
        internal virtual XRibbonDropDownPane CreateDropDownPane() => CreatePane();

        internal virtual XRibbonDropDownPane CreatePane() => CreateRibbonDropDownPane();

        /// <summary>The end of the chain: a plain column of items.</summary>
        internal virtual XRibbonDropDownPane CreateRibbonDropDownPane() => new SimpleDropDownPane(this);

        /// <summary>Creates the popup form that shows the pane.</summary>
        internal virtual DropDownForm CreatePopupState() => CreatePaneController();

        internal virtual DropDownForm CreatePaneController() => CreateDropDownContent();

        internal virtual DropDownForm CreateDropDownContent() => CreateContentPanel();

        internal virtual DropDownForm CreateContentPanel() => CreatePopupComboBox();

        internal virtual DropDownForm CreatePopupComboBox() => CreateAccessible();

        internal virtual DropDownForm CreateAccessible() => CreateDropDownHost();

        /// <summary>The end of the chain: a popup navigated with the arrow keys.</summary>
        internal virtual DropDownForm CreateDropDownHost() => new RibbonPopupNavigator(this);

        #endregion

        #region open and close

        /// <summary>Gets whether the drop-down has nothing to show.</summary>
        public virtual bool DropDownIsEmpty
        {
            get
            {
                ElementList items = DropDownPane.GetItemList(ItemListType.Items);
                // A null list counts as empty just like a list with no items.
                return items == null || items.Count == 0;
            }
        }

        /// <summary>Gets whether the element can open its drop-down.</summary>
        internal virtual bool SupportsDropDown => true;

        /// <summary>
        /// Opening is refused in design mode and while the element is disabled, whatever the
        /// subclass says.
        /// </summary>
        internal virtual bool AllowsDropDown() => SupportsDropDown && IsEnabled && !DesignMode;

        /// <summary>Gets or sets whether the drop-down is open.</summary>
        internal bool IsDroppedDown
        {
            get => _droppedDown;
            // Setting true on an open drop-down, or false on a closed one, does nothing: ShowPopup
            // and CloseDropDown both check the state.
            set
            {
                if (value)
                    ShowPopup();
                else
                    CloseDropDown();
            }
        }

        /// <summary>Gets or sets whether the popup is closing (set by the popup form).</summary>
        internal bool IsClosing { get; set; }

        /// <summary>Gets the time (ticks) the drop-down was last opened.</summary>
        internal long DropDownTick => _dropDownTick;

        /// <summary>Gets whether the drop-down is opening or closing (the focus moves without the user).</summary>
        internal bool IsPopupTransition => _inShowPopup || IsClosing;

        /// <summary>Gets whether a click on this element opened the drop-down (the click closes it again).</summary>
        internal bool TriggeredByExpandableElement => _droppedDown && _openedByMouse;

        /// <summary>
        /// This is true only while the drop-down is open and its button part is still pressed.
        /// </summary>
        internal bool TriggeredByExpandedElement => _droppedDown && _dropDownElement.IsPressed;

        /// <summary>Opens the drop-down: creates the pane and the popup, styles, places and shows it.</summary>
        internal void ShowPopup()
        {
            // The guard covers three cases: an already open drop-down, an element that may not
            // open (disabled, design mode, no drop-down), and an element not yet on a control.
            // Each returns without any state change.
            if (_droppedDown || !AllowsDropDown() || HostControl == null)
                return;
            XRibbonDropDownPane pane = DropDownPane;
            RebuildMenu(); // a menu built from its model is built as it opens (the QAT's customize menu)
            // The menu is rebuilt before the check, so an empty list is judged after its rebuild.
            // When the list is empty nothing is opened and _droppedDown stays false.
            if (DropDownIsEmpty)
                return;
            // the popup first: the gallery hooks its items into it as it opens
            if (_dropDownForm == null || _dropDownForm.IsDisposed)
                _dropDownForm = CreatePopupState();
            // The opening hook applies the pane's styles before _droppedDown is set and before the
            // form is styled and shown.
            OnDropDownOpening();
            _droppedDown = true;
            // Only the current button state is read. An opening by key tip or keyboard has no
            // button down and counts as not opened by the mouse.
            _openedByMouse = Control.MouseButtons != MouseButtons.None;
            // These are UTC ticks of 100 ns each, so 10,000 ticks are 1 ms. Only differences
            // between tick values mean anything.
            _dropDownTick = DateTime.UtcNow.Ticks;
            _dropDownElement.IsPressed = true;
            DoDropDownOpen();
            // _inShowPopup is true only while styling, placing and showing, so focus changes
            // during those steps are reported as a popup transition. The finally block resets it
            // even when showing throws.
            _inShowPopup = true;
            try
            {
                _dropDownForm.ApplyStyle();
                // an embedded popup (the backstage) is placed in its form as it shows
                if (!_dropDownForm.IsEmbedded)
                    _dropDownForm.PositionToElement();
                _dropDownForm.ShowDropDown();
            }
            finally
            {
                _inShowPopup = false;
            }
            // The DropDown event is raised only after the form is shown, and not at all when
            // ShowPopup returned early.
            OnDropDown();
            Invalidate();
        }
        internal virtual void ShowDropDown() => ShowPopup();
        internal void OpenDropDown() => ShowPopup();
        // A press on a split button's button part: its open list closes (the release clicks the button).
        internal void ShowDropDownInternal() => CloseDropDown();
        // opens a closed drop-down, closes an open one (RibbonSplitButton's UIA Expand and Collapse both call it)
        internal void ToggleDropDown()
        {
            // This checks only the open state, so calling it while the drop-down is closing still
            // goes to CloseDropDown.
            if (_droppedDown)
                CloseDropDown();
            else
                ShowPopup();
        }

        /// <summary>Closes the drop-down (and the sub-menus it opened).</summary>
        internal void CloseDropDown()
        {
            // The form is asked to close only when it exists, is open and this element is not
            // already closing. The form then calls ClearPopup, so the state is reset once.
            if (_dropDownForm != null && _droppedDown && !IsClosing)
            {
                // Worked values: when IsClosing is true it stays true for a normal popup
                // (IsEmbedded false) and becomes false for an embedded one. When it is false it
                // stays false.
                _dropDownForm.IsClosing &= !_dropDownForm.IsEmbedded; // the backstage's form holds it while open: cleared as its Escape does
                _dropDownForm.CloseDropDown(false);
            }
            else if (_droppedDown)
                ClearPopup();
        }

        /// <summary>Called by the popup form when it lets the pane go: the drop-down is closed.</summary>
        internal void ClearPopup()
        {
            // This makes ClearPopup safe to call twice. It returns only when the drop-down is
            // closed and no form is held, and runs again if either is still set.
            if (!_droppedDown && _dropDownForm == null)
                return;
            OnDropDownClosing();
            _droppedDown = false;
            _openedByMouse = false;
            // The field is cleared before the form is disposed. A nested ClearPopup then finds
            // nothing open and no form, and returns at once. The next ShowPopup builds a new form
            // instead of reusing one that is being disposed.
            DropDownForm f = _dropDownForm;
            _dropDownForm = null;
            if (f != null && !f.IsDisposed)
            {
                // the controls its items host (editors, backstage pages) live on with the items: out of the view first
                MethodInvoker dispose = () => { f.ContentView.Controls.Clear(); f.Dispose(); };
                // Control.BeginInvoke throws while the form has no window handle, so a form that
                // never got one is disposed at once. A form with a handle is disposed only after
                // the current message is handled, so the form is never disposed while one of its
                // own calls is still on the stack.
                if (f.IsHandleCreated)
                    f.BeginInvoke(dispose);
                else
                    dispose();
            }
            // The button part is released only after the form was let go, then the closing hooks
            // and the DropDownClosed event follow.
            _dropDownElement.IsPressed = false;
            DoDropDownClose();
            OnClosed();
            Invalidate();
        }

        /// <summary>Called before the drop-down opens.</summary>
        internal virtual void OnDropDownOpening() => HookupDropDown();

        /// <summary>Called when the drop-down starts closing.</summary>
        internal virtual void OnDropDownClosing() => UnhookDropDown();

        /// <summary>Called when the drop-down is open: raises the item's DropDown event.</summary>
        internal virtual void OnDropDown() => RibbonControl?.RaiseRibbonEvent(RibbonItem, RibbonEventType.DropDown);

        /// <summary>Called once the drop-down is closed.</summary>
        internal virtual void OnClosed() => RibbonControl?.RaiseRibbonEvent(RibbonItem, RibbonEventType.DropDownClosed);

        /// <summary>Called as the popup opens (the button shows as pressed).</summary>
        internal virtual void DoDropDownOpen() => Invalidate();

        /// <summary>Called as the popup closes (the button is released).</summary>
        internal virtual void DoDropDownClose() => ClearHotState();

        /// <summary>Attaches the content of the drop-down before it opens.</summary>
        protected virtual void HookupDropDown() => DropDownPane.ApplyStyles();

        /// <summary>Detaches the content of the drop-down as it closes.</summary>
        protected virtual void UnhookDropDown() => _dropDownElement.IsHot = false;

        /// <summary>Called by the popup form once it is visible.</summary>
        internal void OnBeforeDropDownPopup() => _dropDownElement.IsPressed = true;

        /// <summary>The popup was closed by one of its elements: the item leaves the hot state.</summary>
        internal void BubbleMarkClean(Element element)
        {
            // The selected item is told first, then both the element and its button part leave the
            // hot state.
            OnItemSelected(element);
            ClearHotState();
            _dropDownElement.IsHot = false;
        }

        /// <summary>The popup is hidden.</summary>
        internal void BubbleMarkClean() => _dropDownElement.IsPressed = false;
        internal void ResetDropDownState() => BubbleMarkClean();

        /// <summary>Gets whether the drop-down part of the element is hot.</summary>
        internal bool IsInnerHot => _dropDownElement.IsHot;

        /// <summary>The popup was dismissed (click outside, Escape): the button is released.</summary>
        internal void BubbleMarkDirty()
        {
            _dropDownElement.IsPressed = false;
            Invalidate();
        }

        /// <summary>Gets the control of the popup that takes the focus (none: the popup itself).</summary>
        internal virtual Control GetFocusControl() => null;

        /// <summary>Gets the element that shows the drop-down arrow.</summary>
        public virtual Element GetDropDownSpot() => this;

        #endregion

        #region placing the popup

        /// <summary>Gets whether the popup opens above the element (status bar).</summary>
        internal bool DownsideUp => IsInStatusBar;

        /// <summary>Gets whether the popup opens beside the element (a sub-menu) rather than under it.</summary>

        /// <summary>Gets whether the layout is right to left.</summary>
        internal bool IsRightToLeft => ActualRightToLeft;

        /// <summary>Gets whether the popup is preferably placed at the right of the element.</summary>
        internal bool IsRightLocationPreferred => ActualRightToLeft;

        /// <summary>Gets how the popup is aligned with the element.</summary>
        internal DropDownAlignment DropDownAlignment { get; set; }

        /// <summary>Gets the style of the ribbon the popup paints its background with.</summary>
        internal RibbonStyle _ribbonStyle => CurrentRibbonStyle;

        /// <summary>Gets the style set of the ribbon.</summary>
        internal XStyleSet StyleSet => RibbonControl?.XStyleSet;

        // The screen location of the element's key tip (of the given size) for the element's screen bounds,
        // under the names the subclasses override; each hands on to the next.

        internal virtual Point GetPopupLocation(Size size, Rectangle bounds) => GetDropDownLocation(size, bounds);

        internal virtual new Point GetDropDownLocation(Size size, Rectangle bounds) => GetArrowPosition(size, bounds);

        /// <summary>A button with a drop-down arrow under its text has its key tip centred under it.</summary>
        internal virtual Point GetArrowPosition(Size size, Rectangle bounds)
        {
            // With no arrow under the text the tip goes where the glyph puts it.
            if (!HasDropDownArrow())
                return GetGlyphLocation(size, bounds);
            // Example: bounds X=100, Width=60, Bottom=140 and a 20x16 tip give (100+20, 140-8) =
            // (120, 132), so the tip straddles the bottom edge. A tip wider than the element gets
            // a negative offset and is still centred, e.g. Width 10 and tip 20 give X-5.
            return new Point(bounds.X + (bounds.Width - size.Width) / 2, bounds.Bottom - size.Height / 2);
        }

        /// <summary>Gets whether the element shows its drop-down arrow under its text (large layout).</summary>
        internal virtual bool HasDropDownArrow() => HasDropDownButton || IsVertical;

        /// <summary>Gets or sets whether the element always has its drop-down button (a gallery's), whatever its layout.</summary>
        internal bool HasDropDownButton { get; set; }

        #endregion

        #region text, image and state hooks

        // The text of the element under the names the subclasses override; each hands on to the next.
        internal override string GetPlainText() => GetText();

        internal virtual string GetText() => GetItemText();

        internal virtual string GetItemText() => GetCaptionText();

        internal virtual string GetCaptionText() => GetOriginalText();

        internal virtual string GetOriginalText() => base.GetPlainText();

        // The image of the element (for the QAT menus) under the names the subclasses override.
        internal override Image GetIconImage() => GetItemImage();

        internal virtual Image GetItemImage() => GetOriginalImage();

        internal virtual Image GetOriginalImage() => null;

        /// <summary>Gets the icons the element shows in its normal state (the item's icons).</summary>
        internal IconSet GetDefaultImage() => GetIconSet();

        /// <summary>The large layout chain: applies the group sizing, then lets the subclass place its parts.</summary>
        internal override bool ApplyGroupSizing(GroupSizing sizing, XStyleSet styleSet)
        {
            bool changed = base.ApplyGroupSizing(sizing, styleSet);
            // The call comes before "|| changed" so it always runs. Written the other way round, a
            // change in the base sizing would skip the subclass layout.
            return SetDefaultStyleSize(sizing, styleSet) || changed;
        }

        internal virtual bool SetDefaultStyleSize(GroupSizing sizing, XStyleSet styleSet) => SetModeInLargeGroup(sizing, styleSet);

        /// <summary>Lays the parts out for a sizing of the group with the ribbon's current style set.</summary>
        internal bool SetDefaultStyleSize(GroupSizing sizing) => StyleSet != null && SetDefaultStyleSize(sizing, StyleSet);

        /// <summary>Lays the parts out for a sizing of the group; returns whether the element changed.</summary>
        internal virtual bool SetModeInLargeGroup(GroupSizing sizing, XStyleSet styleSet) => false;

        // The end of the style chain of XRibbonElement goes on with the names of the drop-down subclasses.
        internal override void ApplyStyleCore(XStyleSet styleSet)
        {
            // The subclass style goes on before the base chain applies its own.
            SetDefaultStyle(styleSet);
            base.ApplyStyleCore(styleSet);
        }

        internal virtual void SetDefaultStyle(XStyleSet styleSet) => UpdateStyle(styleSet);

        internal virtual void UpdateStyle(XStyleSet styleSet) => _dropDownElement.Style = styleSet[XElementStyles.SmallButton];

        // The small icon chain.
        internal override void ApplySmallIconSize() => SetSmallIconSize();

        internal virtual void SetSmallIconSize() => BindGlyphStyle();

        internal virtual void BindGlyphStyle() => ApplyCompactIcon();

        internal virtual void ApplyCompactIcon() => UpdateIconSize();

        /// <summary>Gets whether the element handles its mnemonic (the letter after '&amp;').</summary>
        internal virtual bool AcceptMnemonics => !DesignMode;

        /// <summary>Gets whether the element shows the hand cursor (menu-like buttons).</summary>
        internal virtual bool GetHyperlinkCursor => false;

        /// <summary>Gets whether the element measures its image to lay out (not a colour swatch).</summary>
        internal virtual bool CalcImageSize() => true;

        /// <summary>Gets whether the element shows only its text where it has no image.</summary>
        internal virtual bool GetShowOnlyText() => !HasImage;

        /// <summary>Gets or sets whether the text is wrapped on two lines under the image (large layout).</summary>
        internal virtual bool IsVerticalText { get => IsVertical; set => IsVertical = value; }
        /// <summary>
        /// Both names read and write the same vertical flag as IsVerticalText.
        /// </summary>
        internal virtual bool IsTextWrapped { get => IsVerticalText; set => IsVerticalText = value; }
        internal virtual bool WrapText { get => IsVerticalText; set => IsVerticalText = value; }

        /// <summary>Gets whether the element can shrink to its image only.</summary>
        internal virtual bool IsCompactCapable => HasImage;

        /// <summary>Gets whether the element lays out its parts itself.</summary>
        internal virtual bool HasCustomLayout => false;

        internal virtual bool SupportsGroupSpacing() => false;

        internal virtual bool SupportsSmallIconMode() => HasImage;

        /// <summary>Gets whether the element's styles were built (it can be drawn).</summary>
        internal virtual bool ESSModeReady => Style != null;

        /// <summary>Gets whether the element can shrink in a narrow group.</summary>
        internal virtual bool IsMinimizable() => IsCollapsible;

        /// <summary>Gets whether the element is the drop-down of a tab (the minimized ribbon's tab popup).</summary>
        internal virtual bool IsTabActivatedMenu => false;

        /// <summary>Gets whether the element is in a popup (its hot state follows the keyboard navigation).</summary>
        internal virtual bool IsInPopup => HostChildPanel != null;

        /// <summary>Gets the element the popup and the hot state belong to.</summary>
        internal virtual Element HostElement => this;

        /// <summary>Gets the element painted hot while the keyboard navigates to the element.</summary>
        internal Element BackgroundElement => HostElement;

        internal ObjectModelPanel Button => _dropDownElement;
        internal ObjectModelPanel _button => _dropDownElement;

        // The right button over the part: the context menu of the item.
        internal void OnRightMouseDown(MouseEventArgs e) => OnMouseDownRClick(e);
        internal void OnRightMouseUp(MouseEventArgs e) => ProcessRightButtonUp(e);
        internal void OnIsPressedChanged() => ProcessPressedChanged();

        /// <summary>Sets whether the width and the height follow the contents (the subclasses' constructors).</summary>
        internal void SetStyle(bool autoWidth, bool autoHeight) => SetAutoSize(autoWidth, autoHeight);
        internal void ResetImageCell(bool autoWidth, bool autoHeight) => SetAutoSize(autoWidth, autoHeight);

        /// <summary>The text changed: the width is measured again.</summary>
        internal void IgnoreResize() => WidthLayoutIsDirty();

        #endregion

        #region the layouts the subclasses build, and where the element stands, under their names

        // Which layout a split button or a menu built last (they build their parts again when it changes).
        internal bool _isMenuButton { get => IsMenuItemLayout; set => IsMenuItemLayout = value; }
        /// <summary>
        /// Each pair of names shares one layout flag, so setting one name sets the other.
        /// </summary>
        internal bool _isMenuItemStyleCreated { get => IsMenuItemLayout; set => IsMenuItemLayout = value; }
        internal bool _isDropDownButton { get => IsAppMenuItemLayout; set => IsAppMenuItemLayout = value; }
        internal bool _isAppStyleCreated { get => IsAppMenuItemLayout; set => IsAppMenuItemLayout = value; }
        internal bool _isAppSubButton { get => IsAppSubMenuItemLayout; set => IsAppSubMenuItemLayout = value; }
        internal bool _isStatusBarButton { get => IsStatusBarItemLayout; set => IsStatusBarItemLayout = value; }
        internal bool _isTextStyleCreated { get => IsStatusBarItemLayout; set => IsStatusBarItemLayout = value; }
        internal bool _isMorePaneStyleCreated { get; set; }
        internal bool _textWrapped { get; set; }
        internal bool LayoutIsDirty { get; set; }
        internal bool _autoHideImage { get; set; }
        internal bool _shouldBeIgnoredByLocator { get; set; }

        // A tooltip that a layout without text set (the text is shown again in another layout).
        internal bool _hasToolTip { get => IsTooltipByGroupSizing; set => IsTooltipByGroupSizing = value; }
        /// <summary>
        /// Both names share one flag.
        /// </summary>
        internal bool _cancelFullscreenTooltip { get => IsTooltipByGroupSizing; set => IsTooltipByGroupSizing = value; }

        internal bool _isQuickAccessButton => IsInQuickAccessToolBar;
        internal bool IsMenuSplittableQATControl => IsInQuickAccessToolBar;
        internal bool IsMenuSplittableGroupControlInGroup => IsInGroup;
        internal bool IsMenuInRibbonLauncher => IsInGroupPopup;
        internal bool _isMoreMenu => IsInMoreMenu || IsInRibbonMenu; // a submenu is laid out as a menu item too
        internal bool _isMoreMenuItem => IsInMoreMenu;
        internal bool _isMainMenu => IsInAppMenu;
        internal bool _isLargeMenuItem => IsLargeMenuItem;
        internal bool _cancelPaintStyle => HostChildPanel != null;
        internal bool UseFlippedImages => IsImageFlipped;
        internal SupportedGroupSizing ForceImageSizeType => SupportedGroupSizings;

        /// <summary>Gets whether the element stands on the caption of the form (drawn without its own background).</summary>
        internal bool IsTransparentBackground => IsInCaptionToolBar || IsShownInFormCaption;
        internal bool UseAppFormBrushes => IsShownInFormCaption;

        /// <summary>Gets whether an element without an image of its own shows the default image (QAT).</summary>
        internal bool AlwaysShowImage => IsHostedInQAT;
        internal bool IsDefaultImageEnabled => !HasImage && IsHostedInQAT;
        internal bool _isDefaultImageEnabled => IsDefaultImageEnabled;

        // The collapsed group button: its group goes into the drop-down; the text is measured again after a change.
        internal XRibbonDropDownPane _dropDownPlace => DropDownPane;
        internal bool _shouldMeasureText { get; set; }
        internal bool _roundedStyle { get; set; }
        internal bool _allowImageScaling => AllowImageScaling;
        internal bool ApplyColorChanges => AllowImageScaling;

        /// <summary>Gets whether a QAT split button has the tool bar look (the QAT below the ribbon, not on the caption).</summary>
        internal bool UseToolBarStyle => !IsTransparentBackground;

        /// <summary>The drop-down closed: the arrow is drawn again for the current layout direction.</summary>
        internal void ProcessArrowRightToLeftChanged()
        {
            _dropDownElement.SetDirty(true, true);
            _dropDownElement.Invalidate();
        }

        /// <summary>Gets the context menu element of the drop-down (its pane) to repaint.</summary>
        internal Element ContextMenu => _pane;

        /// <summary>Lays out and places the open popup again (its content changed).</summary>
        internal void AdjustSize()
        {
            // Nothing is laid out or placed while the drop-down is closed. A change to a closed
            // drop-down shows the next time it opens.
            if (_droppedDown && _dropDownForm != null)
            {
                // The pane may not exist yet. When it is created later it is laid out fresh.
                _pane?.SetDirty();
                _dropDownForm.PositionToElement();
            }
        }

        internal virtual void OnContentChanged() => AdjustSize();

        /// <summary>Called when the hot state changes: the hot hooks of the subclasses.</summary>
        internal override void OnHotStateChanged()
        {
            HandleHotChanged();
            base.OnHotStateChanged();
        }

        internal virtual void HandleHotChanged() => ProcessHotChanged();

        protected virtual void ProcessHotChanged() => InvalidateParent();

        protected virtual void ProcessPressedChanged() => Invalidate();

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            // The pressed hook runs only when the Pressed flag really changed between the old
            // flags and now, not on every state change.
            if (IsPressed != ((oldFlags & ElementFlags.Pressed) != 0))
                ProcessPressedChanged();
        }

        /// <summary>Leaves the hot and pressed states (the drop-down closed).</summary>
        internal virtual void ResetHotState()
        {
            ClearHotState();
            _dropDownElement.IsHot = false;
            _dropDownElement.IsPressed = false;
        }

        internal virtual void ClearState() => ResetHotState();

        /// <summary>Builds the items of the drop-down again (their model changed).</summary>
        internal virtual void RebuildMenu() => RefreshGroupItems();

        internal virtual void RebuildFilterItems() => RefreshGroupItems();

        internal virtual void RefreshGroupItems()
        {
            _pane?.ApplyStyles();
            AdjustSize();
        }

        /// <summary>Enables the items of the drop-down as their model items are.</summary>
        internal virtual void UpdateItemsEnabled() => SyncItemsEnabled();

        internal virtual void SyncItemsEnabled()
        {
            ElementList items = _pane?.GetItemList(ItemListType.Items);
            // Only items backed by a RibbonItem are synchronised. The others keep their Enabled
            // state.
            if (items != null)
                foreach (Element e in items)
                    if (e is XRibbonElement x && x.RibbonItem is RibbonItem item)
                        e.Enabled = item.Enabled;
        }

        /// <summary>An item of the drop-down was selected (galleries scroll it into view).</summary>
        internal virtual void OnItemSelected(Element element) => element?.Invalidate();

        /// <summary>The items of the drop-down were replaced.</summary>
        internal virtual void OnItemsReset() => AdjustSize();

        // UI Automation: the element follows the mouse and keyboard like its button part.
        internal virtual void DoSelfAccHotTracking() => IsHot = true;

        internal virtual void DoSelfAccHotTrackingOff() => IsHot = false;

        internal virtual void DoSelfAccMouseDown() => ShowPopup();

        /// <summary>Runs the action of the drop-down: a split button clicks its button part, the others open (DoSelfAccMouseDown).</summary>
        internal override void ExecuteDefaultAction()
        {
            // The action is prepared before the drop-down is opened.
            PrepareAction();
            DoSelfAccMouseDown();
        }

        internal virtual void DoSelfAccResetHotState() => ResetHotState();

        /// <summary>The expand/collapse state changed: repaints, UI Automation clients read the new state when they ask.</summary>
        internal void NotifyAccessibilityChanged() => Invalidate();

        #endregion

        #region settings of the menu kept by the shared item

        /// <summary>Gets or sets the most items the drop-down shows before it scrolls.</summary>
        internal int MaxItems { get => _maxItems; set => _maxItems = value; }

        /// <summary>Gets or sets the fewest items the drop-down shows when resized.</summary>
        internal int MinItems { get => _minItems; set => _minItems = value; }

        /// <summary>Gets or sets whether the drop-down can be resized by its grip.</summary>
        internal bool IsDropDownResizable { get => _resizable; set => _resizable = value; }
        /// <summary>
        /// The application menu layout never shows the grip, even when resizing is on.
        /// </summary>
        internal bool ResizeGripVisible => _resizable && !IsAppMenuItemLayout;
        internal bool ResizingAllowed => _resizable;
        internal bool IsResizable => _resizable;

        /// <summary>Gets whether the grip only resizes the menu (not a gallery's columns).</summary>
        internal bool MenuResizeOnly => _resizable && !(this is XRibbonGallery);

        /// <summary>Gets or sets whether the label of the element is shown.</summary>
        internal bool ShowLabel { get => _showLabel; set { _showLabel = value; WidthLayoutIsDirty(); } }

        /// <summary>Gets or sets the size of the drop-down's items.</summary>
        internal ItemSize MenuItemSize { get => _itemSize; set { _itemSize = value; _pane?.SetDirty(); } }
        internal bool IsLargeMenuItem => _itemSize == ItemSize.Large;

        #endregion

        #region key tips

        /// <summary>
        /// A hidden element gives an empty key tip text.
        /// </summary>
        string IPopupLocator.GetDisplayName() => GetVisibleKey();

        // The key tip text under the names the subclasses override.
        internal virtual string GetVisibleKey() => IsVisible ? GetItemKey() : string.Empty;

        internal virtual string GetItemKey() => GetKey();

        internal virtual string GetKey() => GetCommandKey();

        Point IPopupLocator.ComputePopupLocation(Size size, Rectangle bounds) => GetPopupLocation(size, bounds);

        /// <summary>The key tip of the element was typed: opens the drop-down and goes on with its items.</summary>
        IPopupManager IPopupLocator.GetOwner()
        {
            // ShowPopup can decline to open (empty, disabled, no host control). Returning null
            // then stops key tip navigation from going into a drop-down that is not shown.
            ShowPopup();
            return _droppedDown ? this : null;
        }

        void IPopupManager.RegisterPopups(List<IPopupLocator> popups) => CollectItems(popups);

        void IPopupManager.ClosePopups() => CloseDropDown();

        /// <summary>Lists the items of the drop-down that show key tips.</summary>
        internal virtual void CollectItems(List<IPopupLocator> list)
        {
            // Key tips are listed in this order: the main items, then the right-pane items, then
            // the extra items.
            PopulateItems(list);
            AddExtraItems(list);
        }

        internal virtual void PopulateItems(List<IPopupLocator> list) => PopulateGroupItems(list);

        internal virtual void PopulateGroupItems(List<IPopupLocator> list) => AddMnemonicCandidateItems(list);

        internal virtual void AddMnemonicCandidateItems(List<IPopupLocator> list) => ConfigureChildCaptions(list);

        /// <summary>The end of the chain: the visible items and right-pane items of the pane.</summary>
        internal virtual void ConfigureChildCaptions(List<IPopupLocator> list)
        {
            AddLocators(list, DropDownPane.GetItemList(ItemListType.Items));
            AddLocators(list, DropDownPane.GetItemList(ItemListType.RightPaneItems));
        }

        /// <summary>Adds the extra items (bottom buttons of a menu).</summary>
        internal virtual void AddExtraItems(List<IPopupLocator> list)
        {
            AddLocators(list, DropDownPane.GetItemList(ItemListType.ExtraItems));
        }

        private static void AddLocators(List<IPopupLocator> list, ElementList items)
        {
            // A null list adds nothing. Hidden items, and items that cannot place a key tip, get
            // no key tip.
            if (items != null)
                foreach (Element e in items)
                    if (e.Visible && e is IPopupLocator l)
                        list.Add(l);
        }

        #endregion
    }
}
