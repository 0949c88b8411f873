/*
 * Builds and styles the visual element tree for one ribbon button, wherever it is hosted. The
 * constructor path creates an inner button element holding an icon, a first text line and a second
 * text line. ApplyStyleSet checks the hosting context in a fixed order (group, more menu,
 * backstage, toolbar, application menu, ribbon menu, QAT, status bar, combo box, menu button, list
 * item) and rebuilds the child tree through one of the Setup*Mode methods, each of which starts
 * from ClearChildrenButtonPart. Top-level group buttons are sized by ApplyGroupSizing, and
 * UpdateStyle supplies colors and brushes for each named dynamic style. Layout and Render split
 * the text into two lines when a wrap is pending and hand owner-drawn buttons to the
 * RibbonButton's MeasureItem and DrawItem handlers, while clicks reach RibbonButton.PerformClick
 * through ClickItem.
 */
namespace C1.Win.Ribbon
{ 
    /// <summary>
    /// Visual element that displays a ribbon button.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class XRibbonButton : XRibbonElement, C1.Framework.IMnemonicElement, global::IPopupLocator, global::IItemSelector
    {
        #region Initialize

        /// <summary>
        /// Initializes a new instance of the XRibbonButton class.
        /// </summary>
        /// <param name="ribbonItem"></param>
        internal XRibbonButton(global::C1.Win.Ribbon.IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            this.SetValueTipSupported = true;
            this.AccessibleRoleChanged(true, false);
        }

        /// <summary>
        /// This method is called automatically from the element constructor.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Builds the default tree, the same one SetupDefaultMode restores: the button element
            // holds the icon, the first text line and the second text line, in that order. The
            // icon and the second line start hidden, and ApplyGroupSizing or UpdateIconVisible
            // turn them on later. CreateButton is virtual, so a derived class can supply another
            // element type; MinWidth and MinHeight then only take effect if that type is a
            // RibbonRepeatButtonElement.
            _button = this.CreateButton();
            _iconElement = new global::C1.Win.Ribbon.IconElementWithStates(this.RibbonItem);
            _iconElement.Visible = false;
            _textElement = new AccessibleWrapperElement(null);
            _text2Element = new global::C1.Framework.TextElement();
            _text2Element.Visible = false;
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            _button.Children.Add(_text2Element);
            this.Children.Add(_button);
        }
        /// <summary>
        /// Relase all the reference.
        /// </summary>
        internal override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Determines if the item can be added to QAT.
        /// </summary>
        public override bool CanBeAddedToQat
        {
            get
            {
                // The button cannot go to the QAT when it is an option inside a combo box or is
                // itself a combo item; in every other host it can.
                return !this.ParentIsComboBox &&
                    !this.ComboItem;
            }
        }

        internal override bool ShowsIcon
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true to indicate the item does support the Image property.
        /// </summary>
        /// <returns></returns>
        public override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsTextWrap()
        {
            return true;
        }

        internal override bool SupportsCustomDraw()
        {
            return true;
        }

        #endregion
        #region D&D Imp

        bool C1.Framework.IMnemonicElement.HandleMnemonic()
        {
            // Pressing the button's mnemonic clicks the inner button element, and returning true
            // reports the mnemonic as handled so it is not passed on.
            this._button.PerformClick();
            return true;
        }

        string global::IPopupLocator.GetDisplayName()
        {
            // Popups opened for this button are named after the text the button would show in the
            // QAT.
            return this.TextOfQATButton();
        }

        System.Drawing.Point global::IPopupLocator.ComputePopupLocation(
            System.Drawing.Size size, System.Drawing.Rectangle bounds)
        {
            // Places a popup of the given size at the bottom-left of the parent, measured from the
            // supplied bounds.
            return this.AlignToParentBottomLeft(size, bounds);
        }

        global::IPopupManager global::IPopupLocator.GetOwner()
        {
            // Performs a click on the inner button element first. Then, when the button sits in a
            // list entry whose host drop-down is a RibbonDropDownNavigator, that entry becomes the
            // navigator's current element. No popup manager is returned.
            this._button.PerformClick();

            global::RibbonListEntryElement parent = this.Parent as global::RibbonListEntryElement;
            if (parent != null && parent.HostChildPanel is global::RibbonDropDownNavigator)
            {
                ((global::RibbonDropDownNavigator)parent.HostChildPanel).CurrentElement = parent;
            }

            return null;
        }

        #endregion
        #region Object Model

        internal string Description
        {
            get
            {
                // The description is kept in this element's own field, and GetDescriptionValue
                // reads the same field.
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        internal override string GetDescriptionValue()
        {
            return _description;
        }

        internal override string GetPlainText()
        {
            return this.Text;
        }

        /// <summary>
        /// return the role whether is item.
        /// </summary>
        protected override System.Windows.Forms.AccessibleRole AccRole
        {
            get
            {
                // The combo-box check comes first, so a combo option reports ListItem even when
                // the combo box itself is inside a menu. Menu and application menu buttons report
                // MenuItem, and all others report PushButton.
                if (ParentIsComboBox)
                {
                    return System.Windows.Forms.AccessibleRole.ListItem;
                }
                if (IsInRibbonMenu || IsInAppMenu)
                {
                    return System.Windows.Forms.AccessibleRole.MenuItem;
                }
                return System.Windows.Forms.AccessibleRole.PushButton;
            }
        }

        /// <summary>
        /// return the name of accessibility.
        /// </summary>
        protected override string AccName
        {
            get
            {
                // Mnemonic markers are removed from the text before it is used as the accessible
                // name; with empty text the base name is used instead.
                string text = this.Text;
                text = text.Length > 0 ? UiHelper.RemoveMnemonics(text) : base.AccName;
                return text;
            }
        }

        /// <summary>
        /// return the state of item.
        /// </summary>
        protected override System.Windows.Forms.AccessibleStates AccState
        {
            get
            {
                System.Windows.Forms.AccessibleStates state = base.AccState;
                // Selected is added only for a combo option, and only while the owning
                // RibbonComboBox's list host has this very element as its SelectedButton; every
                // other state comes from the base class.
                if (ParentIsComboBox)
                {
                    if (((global::C1.Win.Ribbon.RibbonComboBox)(object)this.RibbonItem.Owner)._comboListHost.SelectedButton == this)
                    {
                        state |= System.Windows.Forms.AccessibleStates.Selected;
                    }
                }
                return state;
            }
        }

        /// <summary>
        /// return the default action of item.
        /// </summary>
        protected override string AccDefaultAction
        {
            get
            {
                // The default action names follow the same order of checks as AccRole: Click for
                // combo options, Execute inside menus, Press for everything else.
                if (ParentIsComboBox)
                {
                    return "Click";
                }
                if (IsInRibbonMenu || IsInAppMenu)
                {
                    return "Execute";
                }
                return "Press";
            }
        }

        /// <summary>
        /// call default action for accessibility
        /// </summary>
        protected override void DoAccDefaultAction()
        {
            // The action runs only when the element is enabled, and then only if it is visible or
            // belongs to a list item, so a hidden button inside a list item can still be invoked
            // through accessibility.
            if (IsEnabled == true)
            {
                if (IsVisible || IsInListItem)
                {
                    this.ExecuteDefaultAction();
                }
            }
        }

        #endregion
        #region Drop Down Item

        bool global::IItemSelector.IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Nothing happens when the value does not change. ItemSelected is raised only on
                // the change to selected, not on deselection, and the element is invalidated both
                // ways because UpdateStyle reads _selected for the MenuItem style in
                // application-menu mode.
                if (_selected != value)
                {
                    _selected = value;
                    if (_selected)
                    {
                        this.RaiseItemSelected();
                    }
                    this.Invalidate();
                }
            }
        }
        bool global::IItemSelector.IsHighlighted
        {
            get
            {
                // This element never reports itself as highlighted or checked to an item selector.
                return false;
            }
        }

        bool global::IItemSelector.IsChecked
        {
            get
            {
                return false;
            }
        }

        void global::IItemSelector.SelectItem()
        {
        }

        /// <summary>
        /// Raised when this item has been selected.
        /// </summary>
        public event global::System.EventHandler ItemSelected;
        private void RaiseItemSelected()
        {
            // Raises ItemSelected with this element as the sender; with no subscribers nothing
            // happens.
            this.ItemSelected?.Invoke(this, global::System.EventArgs.Empty);
        }

        #endregion
        #region Internal Properties API for Designer

        internal bool IsOwnerDrawn
        {
            get
            {
                // A plain flag read by Layout and Render; SetOwnerDrawn is the path that also
                // invalidates the element when the flag changes.
                return _isOwnerDrawn;
            }
            set
            {
                _isOwnerDrawn = value;
            }
        }

        internal bool HasCustomIcon
        {
            get
            {
                // True when the icon element holds an image other than its default one. This
                // drives icon visibility in menus, whether a group or QAT button can hide its
                // text, and which ApplyGroupSizing branch is taken.
                return !_iconElement.IsDefaultImage;
            }
        }

        internal global::C1.Framework.ButtonElement Button
        {
            get
            {
                // The inner button element, which is the root of every layout built by the
                // Setup*Mode methods.
                return _button;
            }
        }

        internal global::C1.Framework.RowPanel ImageCell
        {
            get
            {
                // Null until a layout that uses an image cell (menu, application menu, application
                // submenu or combo option) has been built.
                return _imageCell;
            }
        }

        internal int MinWidth
        {
            set
            {
                // Forwards the value to the repeat button's Delay; if the inner button is not a
                // RibbonRepeatButtonElement the value is dropped.
                global::RibbonRepeatButtonElement button =
                    this._button as global::RibbonRepeatButtonElement;
                if (button != null)
                {
                    button.Delay = value;
                }
            }
        }

        internal int MinHeight
        {
            set
            {
                // Forwards the value to the repeat button's RepeatInterval; if the inner button is
                // not a RibbonRepeatButtonElement the value is dropped.
                global::RibbonRepeatButtonElement button =
                    this._button as global::RibbonRepeatButtonElement;
                if (button != null)
                {
                    button.RepeatInterval = value;
                }
            }
        }

        internal string ShortcutText
        {
            get
            {
                return _shortcutText;
            }
            set
            {
                // Explicit shortcut text; when it is not empty it wins over ShortcutKeys in
                // ProcessShortcutText, and it is shown at once if a menu layout already exists.
                _shortcutText = value;
                this.ProcessShortcutText();
            }
        }

        internal System.Windows.Forms.Keys ShortcutKeys
        {
            get
            {
                return _shortcutKeys;
            }
            set
            {
                // Stored keys are turned into text only when ShortcutText is empty and a shortcut
                // element exists.
                _shortcutKeys = value;
                this.ProcessShortcutText();
            }
        }

        #endregion
        #region Public API

        internal string Text
        {
            get
            {
                return _text;
            }
            set
            {
                // Only a real change does any work. The whole text goes onto the first line and
                // the second line is cleared; RewrapText then marks a split when the button is
                // vertical, and that split happens in the next Layout(Graphics) or Render because
                // it needs a Graphics to measure with. The width layout is marked dirty so the
                // button is measured again.
                if (_text != value)
                {
                    _text = value;
                    _textElement.Text = value;
                    _text2Element.Text = string.Empty;
                    this.RewrapText();
                    this.WidthLayoutIsDirty();
                }
            }
        }

        internal override global::C1.Win.Ribbon.TextImageRelation TextImageRelation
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
                    // Only top-level group buttons are resized at once, using the sizing they
                    // already use; in other hosts the new value is just stored.
                    if (this.IsTopLevelButton)
                    {
                        this.LayoutButtonByGroupSizing(UsedSizing);
                        this.WidthLayoutIsDirty();
                    }
                }
            }
        }

        internal override bool IsVertical
        {
            get
            {
                return _isVertical;
            }
            set
            {
                // Turning vertical off always works: the text is unwrapped and the button becomes
                // horizontal. Turning it on takes effect only for a top-level button whose item is
                // not initializing, and then only marks the text for splitting. For example,
                // setting true during initialization leaves _isVertical false and the orientation
                // unchanged.
                if (this.IsVertical != value)
                {
                    if (value == false)
                    {
                        this.UnwrapText();
                        _button.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
                        _isVertical = false;
                    }
                    else
                    {
                        if (!this.RibbonItem.Initializing && this.IsTopLevelButton)
                        {
                            this.IsTextPendingForWrapping = true;
                            _button.Orientation = global::System.Windows.Forms.Orientation.Vertical;
                            _isVertical = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determine the item is pressed.
        /// </summary>
        /// <param name="pressed"></param>
        internal void SetPressedState(bool pressed)
        {
            // While the pressed state changes, the host drop-down's IsLayoutPending is held at
            // true, and the earlier value is restored afterwards, so a caller that already had it
            // set keeps it set. Without a host drop-down the state is updated directly.
            bool oldUpdatingState = false;
            if (HostChildPanel != null)
            {
                oldUpdatingState = HostChildPanel.IsLayoutPending;
                HostChildPanel.IsLayoutPending = true;
            }
            if (pressed)
            {
                // Pressing is left to UpdateButtonState alone, while releasing clears IsPressed
                // first and then updates the state.
                XRibbonElement.UpdateButtonState(_button, true);
            }
            else
            {
                _button.IsPressed = false;
                XRibbonElement.UpdateButtonState(_button, false);
            }
            if (HostChildPanel != null)
            {
                HostChildPanel.IsLayoutPending = oldUpdatingState;
            }
        }

        internal void SetOwnerDrawn(bool ownerDrawn)
        {
            // Invalidates only on a change. RibbonButton.OwnerDraw calls this on every
            // synchronized element, so each copy of the button repaints.
            if (this.IsOwnerDrawn != ownerDrawn)
            {
                this.IsOwnerDrawn = ownerDrawn;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Force the item to refresh.
        /// </summary>
        public void RewrapText()
        {
            // Only marks the text for splitting, and only when vertical; the split itself needs a
            // Graphics and is done in Layout(Graphics) or Render.
            if (this.IsVertical == true)
            {
                this.IsTextPendingForWrapping = true;
            }
        }

        /// <summary>
        /// Remove the text on button with hexadecimal value \r\n.
        /// </summary>
        public void UnwrapText()
        {
            // A split that was marked but not done yet is only cancelled, and the text elements
            // keep their current text. Otherwise the full text goes back onto the first line and
            // the second line is emptied.
            if (this.IsTextPendingForWrapping)
            {
                this.IsTextPendingForWrapping = false;
                return;
            }
            _textElement.Text = this._text;
            _text2Element.Text = string.Empty;
        }

        #endregion
        #region Event Handling, Layout and Rendering

        /// <summary>
        /// Creates the button element hosted by this item.
        /// Inherited class can overload it to create a custom button element.
        /// </summary>
        protected virtual global::C1.Framework.ButtonElement CreateButton()
        {
            // The default button is a repeat button, so the repeat delay and interval forwarded by
            // MinWidth and MinHeight take effect.
            return new global::RibbonRepeatButtonElement();
        }

        /// <summary>
        /// This method is called automatically when the Hot state is changed.
        /// Inherited class can overload it to perform additional tasks.
        /// </summary>
        protected virtual void ProcessHotChanged()
        {
            // Only the application menu, application submenu and menu layouts have an image cell
            // that mirrors the hot state; in other layouts the state stays on the element itself.
            if (IsAppMenuItemLayout || IsAppSubMenuItemLayout || IsMenuItemLayout)
            {
                _imageCell.IsHot = IsHot;
            }
        }

        internal virtual void OnPressedChanged()
        {
            // Pressed-state changes go through the overridable hook so derived elements can add
            // work.
            ProcessPressedChanged();
        }

        /// <summary>
        /// This method is called automatically when the Pressed state is changed.
        /// Inherited class can overload it to perform additional tasks.
        /// </summary>
        protected virtual void ProcessPressedChanged()
        {
            // Same rule as ProcessHotChanged: the image cell mirrors the pressed state only in the
            // three menu-style layouts.
            if (IsAppMenuItemLayout || IsAppSubMenuItemLayout || IsMenuItemLayout)
            {
                _imageCell.IsPressed = IsPressed;
            }
        }

        private void UpdateIconVisible()
        {
            // The icon shows when it is custom, when the button is a combo option, or when it is
            // in the application menu. A ribbon menu then hides any non-custom icon, so a default
            // icon shows in the application menu but not in a ribbon menu.
            _iconElement.Visible = this.HasCustomIcon || ParentIsComboBox || IsInAppMenu;
            // Set image as invisible in menus if hasn't custom image.
            if (IsInRibbonMenu && !this.HasCustomIcon)
            {
                _iconElement.Visible = false;
            }
        }

        internal override void ApplySmallIconSize()
        {
            // The small size is 16 logical units converted to device units; the medium and large
            // variants below use 20 and 32. Each of them also refreshes the icon's visibility,
            // since the icon set may have changed with the size.
            int imageSize = this.RibbonItem.LogicalToDeviceUnits(16);
            _iconElement.UpdateSize(new System.Drawing.Size(imageSize, imageSize));
            this.UpdateIconVisible();
        }

        internal virtual void ApplyMediumIconSize()
        {
            int imageSize = this.RibbonItem.LogicalToDeviceUnits(20);
            _iconElement.UpdateSize(new System.Drawing.Size(imageSize, imageSize));
            this.UpdateIconVisible();
        }

        internal virtual void ApplyLargeIconSize()
        {
            int imageSize = this.RibbonItem.LogicalToDeviceUnits(32);
            _iconElement.UpdateSize(new System.Drawing.Size(imageSize, imageSize));
            this.UpdateIconVisible();
        }

        internal override bool ApplyGroupSizing(
            global::C1.Win.Ribbon.GroupSizing sizing, global::C1.Win.Ribbon.XStyleSet newStyles)
        {
            // Collapsing from large toward medium is requested by the MediumToCG flag of the new
            // sizing.
            bool collapseToMedium = (sizing & global::C1.Win.Ribbon.GroupSizing.MediumToCG) != 0;
            bool hasLargeImage = false;
            // A button limited to large images never collapses to medium. It counts as having a
            // large image when the biggest normal-state icon reaches the large image size in both
            // width and height.
            if (this.SupportedGroupSizings == global::C1.Win.Ribbon.SupportedGroupSizing.LargeImageOnly)
            {
                collapseToMedium = false;
                System.Drawing.Size size = _iconElement.GetMaxSize(IconVisualState.Normal);
                System.Drawing.Size largeImageSize =
                    this.RibbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
                hasLargeImage = size.Width >= largeImageSize.Width &&
                    size.Height >= largeImageSize.Height;
            }
            // restore to avoid effecting new sizing
            if (this.IsTooltipByGroupSizing)
            {
                // A tooltip that an earlier sizing pass put in place is cleared, so only the
                // current pass decides whether the text is shown as a tooltip.
                this.ToolTip = string.Empty;
                this.IsTooltipByGroupSizing = false;
            }
            if (!hasLargeImage)
            {
                // For any other button, or when the size check failed, the icon element itself
                // says whether it has a large image.
                hasLargeImage = _iconElement.HasLargeImage(IconVisualState.Normal);
            }
            bool hasSmallImage = _iconElement.HasSmallImage(IconVisualState.Normal);
            // Four layouts are tried in order: medium button; custom icon beside or above text;
            // large with two text lines; small as the fallback. The first match wins.
            if (this.IsMediumButton)
            {
                this.IsVertical = false;
                this.Height = newStyles.ContentAreaHeight;
                _button.Style = newStyles[XElementStyles.MediumButton];
                _button.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
                // The text stays visible unless all four hold: SmallToCG is set, the icon is
                // custom, any sizing is supported and the text overlays the image. When it is
                // hidden, the text without mnemonics becomes the tooltip, but only if there is no
                // tooltip already.
                if ((sizing & global::C1.Win.Ribbon.GroupSizing.SmallToCG) == 0 ||
                    this.HasCustomIcon == false ||
                    this.SupportedGroupSizings != global::C1.Win.Ribbon.SupportedGroupSizing.Any ||
                    this.TextImageRelation != global::C1.Win.Ribbon.TextImageRelation.Overlay)
                {
                    _textElement.Style = newStyles[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(newStyles.TextRowHeight);
                    _textElement.Visible = true;
                }
                else
                {
                    _textElement.Visible = false;
                    if (this.ToolTip.Length == 0)
                    {
                        this.ToolTip = UiHelper.RemoveMnemonics(this.Text);
                        this.IsTooltipByGroupSizing = true;
                    }
                }
                _text2Element.Visible = false;
                _iconElement.Style =
                    newStyles[(IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage)];
                this.ApplyMediumIconSize();
            }
            else if (this.TextImageRelation != global::C1.Win.Ribbon.TextImageRelation.Overlay &&
                this.HasCustomIcon &&
                (hasSmallImage == false ||
                 (sizing & GroupSizing.SmallToCG) == 0 ||
                 this.SupportedGroupSizings != global::C1.Win.Ribbon.SupportedGroupSizing.Any))
            {
                // This branch needs a custom icon, a relation other than Overlay, and one of
                // these: no small image, SmallToCG off, or sizing limited to something other than
                // Any. The height of -1 lets the button size itself to its image and text.
                this.IsVertical = false;
                this.Height = -1; // sized to the image and text (a smaller sizing measured before set a height)
                // ImageExtent changes but the layout is not dirty, call SetDirty here.
                this.SetFlags(global::C1.Framework.Element.ElementFlags.LayoutIsDirty, true, false);
                this.SetDirty(true, true);
                if (this.TextImageRelation == global::C1.Win.Ribbon.TextImageRelation.ImageBeforeText)
                {
                    // ImageBeforeText gives a horizontal small button; every other relation stacks
                    // image and text vertically with the vertical button style.
                    _button.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
                    _button.Style = newStyles[XElementStyles.SmallButton];
                }
                else
                {
                    _button.Orientation = global::System.Windows.Forms.Orientation.Vertical;
                    _button.Style = newStyles[XElementStyles.VerticalButton];
                }
                _textElement.Style = newStyles[XCommonStyles.NormalText];
                _textElement.Height = _textElement.Style.InflateHeight(newStyles.TextRowHeight);
                _textElement.Visible = true;
                _text2Element.Visible = false;
                _iconElement.Style =
                    newStyles[(IsImageFlipped ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage)];
                if (this.HasCustomIcon || collapseToMedium == false)
                {
                    this.ApplyLargeIconSize();
                }
                else
                {
                    this.ApplySmallIconSize();
                }
            }
            else if (hasLargeImage &&
                (hasSmallImage == false ||
                 collapseToMedium == false))
            {
                // Chosen when there is a large image and either no small image or no request to
                // collapse. For example, a button with both images under a MediumToCG sizing skips
                // this branch and ends up small. The text gets two centered lines and the height
                // is the style's large item height.
                this.IsVertical = true;
                this.Height =
                    this.RibbonItem.LogicalToDeviceUnits(newStyles.CurrentRibbonStyle.ConstSet[StyleConst.LargeItemHeight]);
                _button.Style = newStyles[XElementStyles.LargeButton];
                _textElement.Style = newStyles[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(newStyles.TextRowHeight);
                _text2Element.Style = newStyles[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(newStyles.TextRowHeight);
                _textElement.Visible = true;
                _text2Element.Visible = true;
                _iconElement.Style =
                    newStyles[(IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage)];
                this.ApplyLargeIconSize();
            }
            else
            {
                // Fallback small layout. Here the text is hidden for SmallToCG, a custom icon and
                // Any sizing, with no check on the text-image relation; its tooltip is filled in
                // the same way as for a medium button.
                this.IsVertical = false;
                this.Height = this.RibbonItem.LogicalToDeviceUnits(
                    newStyles.CurrentRibbonStyle.ConstSet[StyleConst.SmallItemHeight]);
                _button.Style = newStyles[XElementStyles.SmallButton];
                _button.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
                if ((sizing & global::C1.Win.Ribbon.GroupSizing.SmallToCG) == 0 ||
                    this.HasCustomIcon == false ||
                    this.SupportedGroupSizings != global::C1.Win.Ribbon.SupportedGroupSizing.Any)
                {
                    _textElement.Style = newStyles[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(newStyles.TextRowHeight);
                    _textElement.Visible = true;
                }
                else
                {
                    _textElement.Visible = false;
                    if (this.ToolTip.Length == 0)
                    {
                        this.ToolTip = UiHelper.RemoveMnemonics(this.Text);
                        this.IsTooltipByGroupSizing = true;
                    }
                }
                _text2Element.Visible = false;
                _iconElement.Style =
                    newStyles[(IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage)];
                this.ApplySmallIconSize();
            }
            // Once the final styles are set, the control's UpdatingItemFont event is raised for
            // each visible, styled text line (second line first) so handlers can change the font
            // of the element they receive.
            if (_text2Element.Visible == true && _text2Element.Style != null)
            {
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(
                        this.RibbonItem as RibbonItem, _text2Element) { IsHostedInGroup = true });
            }
            if (_textElement.Visible == true && _textElement.Style != null)
            {
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(
                        this.RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
            }
            // This override always reports that the sizing was applied.
            return true;
        }

        /// <summary>
        /// Updates the dynamic style for the current state of the item.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="te"></param>
        /// <returns></returns>
        protected override bool UpdateStyle(global::C1.Framework.DynamicStyle ds, global::C1.Framework.Element te)
        {
            // Initialize UpdatingItemStyleEventArgs
            global::C1.Win.Ribbon.UpdatingItemStyleEventArgs uis =
                new global::C1.Win.Ribbon.UpdatingItemStyleEventArgs(this.RibbonItem as global::C1.Win.Ribbon.RibbonItem);
            // The enabled, hot and pressed states are copied into the event arguments so
            // UpdatingItemStyle handlers can choose colors from them.
            uis.IsEnabled = IsEnabled;
            uis.IsHot = IsHot;
            uis.IsPressed = IsPressed;

            // The dynamic style's owner is cast to XStyleSet to reach the current ribbon style and
            // its colors.
            RibbonStyle ribbonStyle = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
            StyleColorSet xcs = ribbonStyle.ColorSet;

            // The dynamic style is chosen by name. Every name handled here returns true, and any
            // other name returns false with the style left as it was.
            switch (ds.Name)
            {
                case "TabBorder":
                    // The tab border changes only while hot; otherwise it keeps its static brush.
                    if (IsHot)
                    {
                        ds.BackBrushProvider = xcs.CreateProvider(StyleColor.TabCaptionHotBorder);
                    }
                    break;
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    // The image foreground follows the host: contextual group header first, then
                    // backstage view, then the normal text color.
                    if (IsContextualGroupHeaderMode)
                    {
                        ds.ForeColor = xcs[StyleColor.DropDownText];
                    }
                    else if (IsBackStageViewMode)
                    {
                        ds.ForeColor = xcs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = xcs[StyleColor.Text];
                    }
                    break;
                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    // Menu images use the application menu item color in application-menu mode and
                    // the drop-down text color elsewhere.
                    if (IsAppMenuMode)
                    {
                        ds.ForeColor = xcs[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        ds.ForeColor = xcs[StyleColor.DropDownText];
                    }
                    break;
                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    ds.ForeColor = xcs[StyleColor.MenuBoldText];
                    break;
                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    if (IsBackStageViewMode)
                    {
                        ds.ForeColor = xcs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = xcs[StyleColor.ToolBarText];
                    }
                    break;
                case "QatButtonImage":
                case "QatButtonImageFlip":
                    if (IsContextualGroupHeaderMode)
                    {
                        ds.ForeColor = xcs[StyleColor.DropDownText];
                    }
                    else if (IsBackStageViewMode)
                    {
                        ds.ForeColor = xcs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = xcs[StyleColor.FormItemText];
                    }
                    break;
                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = xcs[StyleColor.StatusBarText];
                    break;
                case "LargeButton":
                case "SmallButton":
                case "VerticalButton":
                case "MediumButton":
                    // Outside a contextual header, backstage buttons use the form brushes, pressed
                    // taking precedence over hot. A hot button in the menu button panel uses the
                    // ordinary hot brush instead of the form one. When neither pressed nor hot,
                    // the background is left as is.
                    if (IsBackStageViewMode && IsContextualGroupHeaderMode == false)
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider =
                                ribbonStyle.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(
                                (IsShowMenuButtonPanel ?
                                StyleBrush.Hot : StyleBrush.FormHotButton));
                        }
                    }
                    else
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
                        }
                    }
                    break;
                case "ToolBarButton":
                    if (IsPressed)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
                    }
                    break;
                case "BottomButton":
                    // The bottom button always has a one-unit border, converted to device units.
                    // Its brush goes from pressed to hot to normal, and a button that is neither
                    // pressed nor hot uses the disabled border color when it is disabled.
                    ds.Border = (global::C1.Framework.Thickness)this.RibbonItem.LogicalToDeviceUnits(1);
                    if (IsPressed)
                    {
                        ds.BorderBrush = xcs.GetBrush(StyleColor.ButtonBoxPressedBorder);
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
                    }
                    else if (IsHot)
                    {
                        ds.BorderBrush = xcs.GetBrush(StyleColor.ButtonBoxHotBorder);
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
                    }
                    else
                    {
                        ds.BorderBrush = xcs.GetBrush(IsEnabled ?
                            StyleColor.ButtonBoxBorder : StyleColor.DisabledButtonBoxesBorder);
                    }
                    break;
                case "ComboItem":
                    // When the combo box drop-down forces its scroll bars, the item keeps only a
                    // one-unit right border; the hot background is applied in either case.
                    if (((global::RibbonComboBoxElement)RibbonItem.Owner.ThisElement)
                        .DropDownPane.ScrollBarPanel.ForceScrollBars == true)
                    {
                        // Remove right border as we have to overwrite it while scrolling.
                        ds.Border = this.RibbonItem.LogicalToDeviceUnits(0, 0, 1, 0);
                    }
                    if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
                    }
                    break;
                case "ListItemButton":
                    // List item buttons get a pressed or hot background only while the
                    // ShowListItemMark flag is set on this element.
                    if (GetFlags(global::C1.Framework.Element.ElementFlags.ShowListItemMark))
                    {
                        if (IsPressed)
                        {
                            ds.BackBrushProvider =
                                ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
                        }
                    }
                    break;
                case "MenuItem":
                    // The hot background depends on application-menu mode. A button that is not
                    // hot but is selected through IItemSelector in application-menu mode keeps the
                    // pressed look, which is why the IsSelected setter invalidates.
                    if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(
                            this.IsAppMenuMode ? StyleBrush.AppMenuHotItem : StyleBrush.DropDownHotItem);
                    }
                    else if (_selected == true && IsAppMenuMode == true)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.AppMenuPressedItem);
                    }
                    break;
                case "StatusButton":
                    if (IsPressed)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
                    }
                    break;
                case "BoldText":
                    // Text styles all follow one pattern: the default color goes into the event
                    // arguments, UpdatingItemStyle is raised, and whatever color the handler
                    // leaves there is copied to the style. Bold menu text goes disabled, then hot,
                    // then normal.
                    if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.DropDownDisabledText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.MenuBoldText];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                case "LabelText":
                case "DescriptionElement":
                case "ComboItemText":
                case "MenuText":
                    // In application-menu mode only enabled and disabled matter and the hot state
                    // is ignored; elsewhere the order is disabled, hot, normal.
                    if (this.IsAppMenuMode)
                    {
                        if (!IsEnabled)
                        {
                            uis.ForeColor = xcs[StyleColor.AppMenuItemDisabledText];
                        }
                        else
                        {
                            uis.ForeColor = xcs[StyleColor.AppMenuItemText];
                        }
                    }
                    else if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.DropDownDisabledText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.DropDownText];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                case "CenteredText":
                case "NormalText":
                    // Order of precedence: disabled, pressed, hot, normal. A disabled button that
                    // is hot still shows the disabled color.
                    if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.DisabledText];
                    }
                    else if (IsPressed)
                    {
                        uis.ForeColor = xcs[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.HotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.Text];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                case "ConfigText":
                    // In the backstage view only enabled or disabled matters; elsewhere the
                    // toolbar colors go disabled, pressed, hot, normal.
                    if (IsBackStageViewMode)
                    {
                        uis.ForeColor = xcs[(IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormDisabledGlyph)];
                    }
                    else if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.ToolBarDisabledText];
                    }
                    else if (IsPressed)
                    {
                        uis.ForeColor = xcs[StyleColor.ToolBarPressedText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.ToolBarHotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.ToolBarText];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                case "QatText":
                    // Three sets of QAT text colors: contextual header uses drop-down colors,
                    // backstage uses form title colors by enabled state only, and the default uses
                    // form item colors with pressed and hot.
                    if (IsContextualGroupHeaderMode)
                    {
                        if (!IsEnabled)
                        {
                            uis.ForeColor = xcs[StyleColor.DropDownDisabledText];
                        }
                        else if (IsPressed)
                        {
                            uis.ForeColor = xcs[StyleColor.PressedText];
                        }
                        else if (IsHot)
                        {
                            uis.ForeColor = xcs[StyleColor.HotText];
                        }
                        else
                        {
                            uis.ForeColor = xcs[StyleColor.DropDownText];
                        }
                    }
                    else if (IsBackStageViewMode)
                    {
                        if (IsEnabled)
                        {
                            uis.ForeColor = xcs[StyleColor.FormActiveTitleText];
                        }
                        else
                        {
                            uis.ForeColor = xcs[StyleColor.FormDisabledGlyph];
                        }
                    }
                    else if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.FormItemDisabledText];
                    }
                    else if (IsPressed)
                    {
                        uis.ForeColor = xcs[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.HotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.FormItemText];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                case "OuterText":
                case "OuterTextWithHotKey":
                    // Status bar text, with or without hot-key marking, uses the status bar colors
                    // in the order disabled, pressed, hot, normal.
                    if (!IsEnabled)
                    {
                        uis.ForeColor = xcs[StyleColor.StatusBarDisabledText];
                    }
                    else if (IsPressed)
                    {
                        uis.ForeColor = xcs[StyleColor.StatusBarPressedText];
                    }
                    else if (IsHot)
                    {
                        uis.ForeColor = xcs[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        uis.ForeColor = xcs[StyleColor.StatusBarText];
                    }
                    // Note: Customization has higher priority.
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(uis);
                    ds.ForeColor = uis.ForeColor;
                    break;
                default:
                    return false;
            }
            // Every handled style name reaches this point, telling the caller a dynamic style was
            // applied.
            return true;
        }

        /// <summary>
        /// Update images for RibbonItem
        /// </summary>
        /// <param name="ribbonStyle">Style to get image</param >
        /// <param name="imgScheme">Image scheme</param >
        internal virtual void UpdateImages(
            RibbonStyle ribbonStyle,
            StyleImagePalette imgScheme = StyleImagePalette.RibbonItem)
        {
            // IconSet will scale to fit icon size
            if (this.IsHostedInQAT == true)
            {
                // QAT icons are shown fully monochrome. Other hosts start with a transparent
                // foreground, take the palette's image color only if its alpha is not zero, and
                // are shown partly monochrome.
                _iconElement.ShowAsMonochrome = global::C1.Framework.ShowAsMonochrome.True;
            }
            else
            {
                System.Drawing.Color imageShadowColor = System.Drawing.Color.Transparent;
                _iconElement.Style.ForeColor = imageShadowColor;
                if (ribbonStyle != null)
                {
                    imageShadowColor = ribbonStyle.GetImageColor(imgScheme);
                }
                if (imageShadowColor.A != 0)
                {
                    _iconElement.Style.ForeColor = imageShadowColor;
                }
                _iconElement.ShowAsMonochrome = global::C1.Framework.ShowAsMonochrome.Partial;
            }
            // Without an icon set the element keeps its previous icons and the visibility is not
            // refreshed.
            C1.Framework.IconSet iconSet = this.GetIconSet();
            if (iconSet != null)
            {
                _iconElement.SetIconSet(IconVisualState.Normal, iconSet);
                this.UpdateIconVisible();
            }
            // The scaling setting is copied every time images are updated, so a change shows on
            // the next style pass.
            _iconElement.AllowImageScaling = this.AllowImageScaling;
        }

        internal override void ApplyStyleSet(XStyleSet st)
        {
            RibbonStyle rs = st.CurrentRibbonStyle;

            // Every host starts from the spread-contents style and automatic width; the branches
            // below then override what they need.
            base.Style = st[XCommonStyles.SpreadContents];
            this.AutoWidth = true;

            // A medium button with no content is collapsed to zero width, after a menu layout, if
            // any, is turned back into the default one.
            if (this.IsMediumButton && !this.HasContent)
            {
                if (this.IsMenuItemLayout)
                {
                    this.SetupDefaultMode();
                }
                this.Width = 0;
            }
            else if (this.IsInMoreMenu)
            {
                // Branches are checked in order and the first match wins; if none match, only the
                // two lines above apply. Each branch switches layout through a Setup*Mode method
                // only when needed, so the tree is not rebuilt on every style pass.
                if (!this.IsMenuItemLayout)
                {
                    this.SetupMenuItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _button.Style = st[XMenuStyles.MenuItem];
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                _rightPanel.Style = st[XCommonStyles.SpreadContents];
                this.Height =
                    this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.MoreMenuItemHeight]);
                // The menu item height is the style constant plus this element's own padding and
                // margins; for example, 22 device units with 2 of padding and 2 of margins gives
                // 26.
                this.Height += base.Style.Padding.Height + base.Style.Margins.Height;
                _imageCell.Style = st[XMenuStyles.MenuImageCell];
                int contentSize =
                    this.RibbonItem.LogicalToDeviceUnits(16);
                // The image cell is a 16-unit content square inflated by the cell style's padding.
                _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);
                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip :
                    XMenuStyles.MenuButtonImage)];
                this.ApplySmallIconSize();
                _textCell.Style = st[XMenuStyles.MenuLabelCell];
                _textElement.Style = st[XMenuStyles.LabelText];
                // The font event is raised after the label style is set and before its height is
                // computed, so a changed font is included in the height.
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(
                    this.RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _shortcutCell.Style = st[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = st[XMenuStyles.MenuText];
                _shortcutElement.Height = _shortcutElement.Style.InflateHeight(st.TextRowHeight);
                _arrowCell.Style = st[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(
                    rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsTopLevelButton)
            {
                if (this.IsMenuItemLayout)
                {
                    SetupDefaultMode();
                }
                this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                _text2Element.Style = st[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(st.TextRowHeight);
                // Top-level group buttons get images and the centered second line here, then defer
                // everything else to ApplyGroupSizing with the sizing they already use.
                this.ApplyGroupSizing(this.UsedSizing, st);
            }
            else if (IsBackStageViewItem)
            {
                if (this.IsMenuItemLayout)
                {
                    SetupDefaultMode();
                }
                this.UpdateImages(rs, StyleImagePalette.FormItem);
                this.Height = this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
                // A backstage item with an image uses the toolbar button and config text styles;
                // without one it uses the QAT text and image styles.
                if (this.HasImage)
                {
                    _button.Style = st[XElementStyles.ToolBarButton];
                    _textElement.Style = st[XCommonStyles.ConfigText];
                    _iconElement.Style = st[
                        (IsImageFlipped ? XCommonStyles.ConfigButtonImageFlip : XCommonStyles.ConfigButtonImage)];
                }
                else
                {
                    _button.Style = st[XElementStyles.SmallButton];
                    _textElement.Style = st[XQatStyles.QatText];
                    _iconElement.Style = st[
                        (IsImageFlipped ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage)];
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                        new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem, _textElement)
                        { IsHostedInToolBar = true });
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                this.ApplySmallIconSize();
            }
            else if (this.IsToolBarMode && !this.IsInCaptionToolBar && this.IsMediumButton)
            {
                if (this.IsMenuItemLayout)
                {
                    this.SetupDefaultMode();
                }
                this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                _textElement.Style = st[XCommonStyles.NormalText];
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem, _textElement)
                    { IsHostedInToolBar = true });
                _button.Style = st[XElementStyles.MediumButton];
                // A medium toolbar button outside the caption toolbar is as tall as the style's
                // content area.
                this.Height = (this.IsMediumButton ?
                    st.ContentAreaHeight :
                    this.RibbonItem.LogicalToDeviceUnits(
                        rs.ConstSet[StyleConst.MediumItemHeight]));
                _iconElement.Style = st[
                    (IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage)];
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                this.ApplyMediumIconSize();
            }
            else if (this.IsToolBarMode)
            {
                if (this.IsMenuItemLayout)
                {
                    this.SetupDefaultMode();
                }
                // Buttons in the caption toolbar use the form image palette and config text; other
                // toolbars use the ribbon palette and normal text. Both then get the small item
                // height and a small icon.
                if (this.IsInCaptionToolBar)
                {
                    this.UpdateImages(rs, StyleImagePalette.FormItem);
                    _textElement.Style = st[XCommonStyles.ConfigText];
                    _button.Style = st[XElementStyles.ToolBarButton];
                }
                else
                {
                    this.UpdateImages(rs, StyleImagePalette.RibbonItem);
                    _textElement.Style = st[XCommonStyles.NormalText];
                    _button.Style = st[XElementStyles.SmallButton];
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                     new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem, _textElement)
                     { IsHostedInToolBar = true });
                this.Height = this.RibbonItem.LogicalToDeviceUnits(
                     rs.ConstSet[StyleConst.SmallItemHeight]);
                _iconElement.Style = st[
                    (IsImageFlipped ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage)];
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                this.ApplySmallIconSize();
            }
            else if (this.IsInAppMenu)
            {
                if (!this.IsAppMenuItemLayout)
                {
                    // The application menu item layout is built once, with a 32-unit image cell.
                    // Here the icon gets an explicit inflated size instead of ApplyLargeIconSize.
                    this.SetupAppMenuItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);

                // The icon is marked style-dirty and layout-dirty so it is styled and measured
                // again in its new cell.
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.StyleIsDirty, true, false);
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.LayoutIsDirty, true, false);
                _button.Style = st[XMenuStyles.MenuItem];
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                _imageCell.Style = st[XMenuStyles.MenuImageCell];
                int contentSize =
                    this.RibbonItem.LogicalToDeviceUnits(32);
                _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);

                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip :
                    XMenuStyles.MenuButtonImage)];
                _iconElement.Size = _iconElement.Style.Inflate(contentSize, contentSize);

                _textCell.Style = st[XMenuStyles.MenuLabelCell];
                _textElement.Style = st[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _arrowCell.Style = st[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(
                    rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                // The tab border shows only when the ribbon style asks for backstage element
                // borders; it is as wide as the tab line and as tall as the icon. Otherwise the
                // whole border panel is hidden.
                if (rs.FlagSet[StyleFlag.BackstageElementBorder])
                {
                    _borderPanel.Style = st[XBackStageViewStyles.TabBorderPanel];
                    _border.Style = st[XBackStageViewStyles.TabBorder];
                    _border.Width = rs.ConstSet[StyleConst.TabLineHeight];
                    _border.Height = _iconElement.Size.Height;
                }
                else
                {
                    _borderPanel.Visible = false;
                }
            }
            else if (this.IsAppMenuMode)
            {
                if (!this.IsAppMenuItemLayout)
                {
                    // Same as the branch above, but this one ends by applying the large icon size
                    // too.
                    this.SetupAppMenuItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.StyleIsDirty, true, false);
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.LayoutIsDirty, true, false);
                _button.Style = st[XMenuStyles.MenuItem];
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                _imageCell.Style = st[XMenuStyles.MenuImageCell];
                int contentSize =
                    this.RibbonItem.LogicalToDeviceUnits(32);
                _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);

                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip :
                    XMenuStyles.MenuButtonImage)];
                _iconElement.Size = _iconElement.Style.Inflate(contentSize, contentSize);

                _textCell.Style = st[XMenuStyles.MenuLabelCell];
                _textElement.Style = st[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _arrowCell.Style = st[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(
                    rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                if (rs.FlagSet[StyleFlag.BackstageElementBorder])
                {
                    _borderPanel.Style = st[XBackStageViewStyles.TabBorderPanel];
                    _border.Style = st[XBackStageViewStyles.TabBorder];
                    _border.Width = rs.ConstSet[StyleConst.TabLineHeight];
                    _border.Height = _iconElement.Size.Height;
                }
                else
                {
                    _borderPanel.Visible = false;
                }
                this.ApplyLargeIconSize();
            }
            else if (this.InApplicationMenuMoreSubItems)
            {
                if (!this.IsAppSubMenuItemLayout)
                {
                    this.SetupAppSubMenuItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.StyleIsDirty, true, false);
                _iconElement.SetFlags(global::C1.Framework.Element.ElementFlags.LayoutIsDirty, true, false);

                // The description paragraph is rebuilt only when its text differs from the cached
                // one, so unchanged text is not parsed again.
                if (this.DescriptionText != _lastDescription)
                {
                    _descriptionElement.Children.Clear();
                    _descriptionElement.AddText(this.DescriptionText);
                    _lastDescription = this.DescriptionText;
                }

                // Without a description the title fills the item; with one it docks on top and the
                // description fills the rest.
                _dockPanel.SetDock(_textCell, string.IsNullOrEmpty(this.DescriptionText) ?
                    System.Windows.Forms.DockStyle.Fill : System.Windows.Forms.DockStyle.Top);
                _button.Style = st[XMenuStyles.MenuItem];
                global::DropDownHostItem cp =
                    this.RibbonItem.Owner as global::DropDownHostItem;
                // One column means the owner's large-item drop-down width is under 100 logical
                // units; for example, 80 against a converted 100 gives one column. Only in the
                // multi-column case is the button widened to the parent ColumnPanel's width.
                bool oneColumn = cp != null && cp.LargeItemDropDownWidth < this.RibbonItem.LogicalToDeviceUnits(100);
                if ((this.Parent as C1.Framework.ColumnPanel) != null && !oneColumn)
                {
                    _button.Width = Parent.Width;
                }
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                _imagePanel.Style = st[XMenuStyles.LargeImagePanel];
                _imageCell.Style = st[XMenuStyles.MenuImageCell];
                int contentSize =
                    this.RibbonItem.LogicalToDeviceUnits(32);
                _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);

                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.AppSubButtonImageFlip :
                    XMenuStyles.AppSubButtonImage)];
                _iconElement.Size = _iconElement.Style.Inflate(contentSize, contentSize);

                _textCell.Style = st[XMenuStyles.LargeLabelCell];
                _textElement.Style = st[XMenuStyles.BoldText];
                // The bold title uses the menu bold row height, not the normal text row height.
                _textElement.Height = _textElement.Style.InflateHeight(st.MenuBoldRowHeight);
                _descriptionCell.Style = st[XMenuStyles.DescriptionCell];
                _descriptionElement.Style = st[XMenuStyles.DescriptionElement];
                _arrowCell.Style = st[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(
                    rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
                this.ApplyLargeIconSize();
            }
            else if (this.IsInRibbonMenu)
            {
                if (!this.IsMenuItemLayout)
                {
                    // Ribbon menu items use the menu item layout with a 16-unit image cell,
                    // shortcut text and submenu arrow; the font event marks them as hosted in a
                    // menu.
                    this.SetupMenuItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _button.Style = st[XMenuStyles.MenuItem];
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                _rightPanel.Style = st[XCommonStyles.SpreadContents];
                _imageCell.Style = st[XMenuStyles.MenuImageCell];
                int contentSize =
                    this.RibbonItem.LogicalToDeviceUnits(16);
                _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);

                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip :
                    XMenuStyles.MenuButtonImage)];
                this.ApplySmallIconSize();

                _textCell.Style = st[XMenuStyles.MenuLabelCell];
                _textElement.Style = st[XMenuStyles.LabelText];
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(
                    this.RibbonItem as RibbonItem, _textElement) { IsHostedInMenu = true });
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _shortcutCell.Style = st[XMenuStyles.MenuShortcutCell];
                _shortcutElement.Style = st[XMenuStyles.MenuText];
                _shortcutElement.Height = _shortcutElement.Style.InflateHeight(st.TextRowHeight);
                _arrowCell.Style = st[XMenuStyles.SubmenuArrowCell];
                _arrowCell.Size = _arrowCell.Style.Inflate(
                    rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow));
            }
            else if (this.IsHostedInQAT)
            {
                if (this.IsMenuItemLayout)
                {
                    SetupDefaultMode();
                }
                this.UpdateImages(rs, StyleImagePalette.FormItem);
                this.Height =
                    this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.QatItemHeight]);
                _button.Style = st[XElementStyles.SmallButton];
                this.ApplySmallIconSize();
                // A QAT button with a custom icon shows only the icon; without one it shows its
                // text in the QAT style.
                if (this.HasCustomIcon)
                {
                    _textElement.Visible = false;
                    _iconElement.Style = st[
                        (IsImageFlipped ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage)];
                }
                else
                {
                    _textElement.Style = st[XQatStyles.QatText];
                    _textElement.Height =
                        _textElement.Style.InflateHeight(st.TextRowHeight);
                    _textElement.Visible = true;
                }
                // The tooltip is refilled from the text whenever it is empty or was set by this
                // code before, so it follows later text changes but never replaces a tooltip set
                // by the user.
                if (this.IsTooltipByGroupSizing == true || this.ToolTip.Length == 0)
                {
                    this.ToolTip = UiHelper.RemoveMnemonics(this.Text);
                    this.IsTooltipByGroupSizing = true;
                }
            }
            else if (this.MouseActived)
            {
                if (!this.IsStatusBarItemLayout)
                {
                    // Status bar buttons get the status bar layout and height. The text style with
                    // hot-key marking is used only when the hosting C1StatusBar is in mnemonic
                    // mode.
                    SetupStatusBarItemMode();
                }
                this.UpdateImages(rs, StyleImagePalette.StatusBar);
                this.Height =
                    this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.StatusBarHeight]);
                _button.Style = st[XStatusBarStyles.StatusButton];
                _iconElement.Style = st[
                    (IsImageFlipped ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage)];
                _textCell.Style = st[XCommonStyles.SpreadContents];
                C1StatusBar bar = this.RibbonItem.RibbonControl as C1StatusBar;
                if (bar != null && bar.MnemonicMode)
                {
                    _textElement.Style = st[XCommonStyles.OuterTextWithHotKey];
                }
                else
                {
                    _textElement.Style = st[XCommonStyles.OuterText];
                }
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem, _textElement));
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                this.ApplySmallIconSize();
            }
            else if (this.ParentIsComboBox)
            {
                if (!_isComboOption)
                {
                    // The combo option layout is built once. When the owning combo box has no item
                    // icons, the image cell is hidden and the label takes the cell style meant for
                    // icon-less items.
                    SetupComboBoxOptionMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _textElement.Style = st[XDropDownStyles.ComboItemText];
                this.RibbonItem.RibbonControl.RaiseUpdatingItemFont(
                    new UpdatingItemFontEventArgs(this.RibbonItem as RibbonItem, _textElement)
                    { IsHostedInComboBox = true });
                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _button.Style = st[XDropDownStyles.ComboItem];
                _dockPanel.Style = st[XCommonStyles.SpreadContents];
                if (((global::RibbonComboBoxElement)this.RibbonItem.Owner.ThisElement).HasItemIcons == false)
                {
                    _textCell.Style = st[XDropDownStyles.ComboLabelCell];
                    _imageCell.Visible = false;
                }
                else
                {
                    _textCell.Style = st[XDropDownStyles.ComboLabel2Cell];
                    _imageCell.Style = st[XDropDownStyles.OptionalImageCell];
                    int contentSize =
                        this.RibbonItem.LogicalToDeviceUnits(16);
                    _imageCell.Size = _imageCell.Style.Inflate(contentSize, contentSize);

                    _iconElement.Style = st[
                        (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip :
                        XMenuStyles.MenuButtonImage)];
                    _imageCell.Visible = true;
                    this.ApplySmallIconSize();
                }
            }
            else if (this.MenuButtonMode)
            {
                if (this.IsMenuItemLayout)
                {
                    this.SetupDefaultMode();
                }
                // The menu button gets the bottom button style, whose border and background come
                // from the BottomButton case of UpdateStyle.
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                this.Height = this.RibbonItem.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SmallItemHeight]);
                _button.Style = st[XAppMenuStyles.BottomButton];
                _textElement.Style = st[XMenuStyles.LabelText];

                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage)];
                this.ApplySmallIconSize();
            }
            else if (this.IsListItemMode)
            {
                if (this.IsMenuItemLayout)
                {
                    // List item buttons go back to the default layout and use the ListItemButton
                    // style, whose hot and pressed backgrounds depend on the list item mark flag.
                    SetupDefaultMode();
                }
                this.UpdateImages(rs, StyleImagePalette.DropDown);
                _button.Style = st[XAppMenuStyles.ListItemButton];
                _iconElement.Style = st[
                    (IsImageFlipped ? XMenuStyles.MenuButtonImageFlip : XMenuStyles.MenuButtonImage)];
                this.ApplySmallIconSize();
                _textElement.Style = st[XMenuStyles.LabelText];

                _textElement.Height = _textElement.Style.InflateHeight(st.TextRowHeight);
            }
        }

        /// <summary>
        /// Determines the Layout of the element.
        /// </summary>
        public override void Layout()
        {
            // Renew the value of Height and Width for an owner-drawn item.
            if (this.IsOwnerDrawn)
            {
                // An owner-drawn button is not laid out by the base class. A Graphics is created
                // from the host control, the RibbonButton's MeasureItem handlers get the current
                // size, and only the dimensions they changed are assigned.
                using (System.Drawing.Graphics g = this.HostControl.CreateGraphics())
                {
                    System.Drawing.Size size = this.Size;
                    global::C1.Win.Ribbon.RibbonButton rb = this.RibbonItem as global::C1.Win.Ribbon.RibbonButton;
                    global::C1.Win.Ribbon.MeasureItemEventArgs dimensionItem =
                        new global::C1.Win.Ribbon.MeasureItemEventArgs(g, rb, size.Height, size.Width);
                    rb.OnMeasureItem(dimensionItem);
                    if (size.Height != dimensionItem.ItemHeight)
                    {
                        this.Height = dimensionItem.ItemHeight;
                    }
                    if (size.Width != dimensionItem.ItemWidth)
                    {
                        this.Width = dimensionItem.ItemWidth;
                    }
                }
            }
            else
            {
                base.Layout();
            }
        }

        /// <summary>
        /// Determines the Layout of the element using the given graphics.
        /// </summary>
        public override void Layout(global::System.Drawing.Graphics g)
        {
            // Split the text into two lines before measuring.
            if (this.IsTextPendingForWrapping == true)
            {
                // The flag is cleared before the text is split into the two lines, so measuring
                // below sees the wrapped text and the split is not repeated.
                this.IsTextPendingForWrapping = false;
                UiHelper.SplitTextIntoElements(g, this._text, _textElement, _text2Element);
            }

            // Here owner-drawn buttons are measured by the handlers and still go through the base
            // layout below, unlike the layout overload without a Graphics.
            if (this.IsOwnerDrawn)
            {
                // Renew the value of Height and Width for an owner-drawn item.
                System.Drawing.Size size = this.Size;
                global::C1.Win.Ribbon.RibbonButton rb = this.RibbonItem as global::C1.Win.Ribbon.RibbonButton;
                global::C1.Win.Ribbon.MeasureItemEventArgs dimensionItem =
                    new global::C1.Win.Ribbon.MeasureItemEventArgs(g, rb, size.Height, size.Width);
                rb.OnMeasureItem(dimensionItem);
                if (size.Height != dimensionItem.ItemHeight)
                {
                    this.Height = dimensionItem.ItemHeight;
                }
                if (size.Width != dimensionItem.ItemWidth)
                {
                    this.Width = dimensionItem.ItemWidth;
                }
            }
            // Only the application submenu layout has a description paragraph to watch.
            if (!this.IsAppSubMenuItemLayout)
            {
                base.Layout(g);
                return;
            }

            int oldWidth = _descriptionElement.Width;

            base.Layout(g);

            // If the description had a width before and the layout changed it, the paragraph is
            // marked dirty so it wraps again; for example 120 becoming 150 marks it, while 0
            // becoming 150 does not.
            if (oldWidth != 0 && oldWidth != _descriptionElement.Width)
            {
                _descriptionElement.SetDirty();
            }
        }

        /// <summary>
        /// Determines the rendering of the element.
        /// </summary>
        public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle r)
        {
            // An owner-drawn button is painted entirely by the DrawItem handlers and the base
            // rendering is skipped. Hot maps to HotLight and pressed to Selected, so a hot,
            // pressed button gets both flags. The font and color come from the first text line.
            if (this.IsOwnerDrawn)
            {
                global::C1.Win.Ribbon.RibbonButton rb = this.RibbonItem as global::C1.Win.Ribbon.RibbonButton;
                System.Windows.Forms.DrawItemState state = System.Windows.Forms.DrawItemState.None;
                if (IsHot)
                {
                    state |= System.Windows.Forms.DrawItemState.HotLight;
                }
                if (IsPressed)
                {
                    state |= System.Windows.Forms.DrawItemState.Selected;
                }
                System.Drawing.Font font = global::C1.Framework.Element.GetFont(_textElement);
                System.Drawing.Color foreColor = global::C1.Framework.Element.GetForeColor(_textElement, false);
                global::C1.Win.Ribbon.DrawItemEventArgs drawItem =
                    new global::C1.Win.Ribbon.DrawItemEventArgs(g, r, font, foreColor, rb, state);
                rb.OnDrawItem(drawItem);
                return;
            }

            // The wrap is also done here for the case where rendering comes before a measured
            // layout.
            if (this.IsTextPendingForWrapping == true)
            {
                this.IsTextPendingForWrapping = false;
                UiHelper.SplitTextIntoElements(g, this._text, _textElement, _text2Element);
            }

            base.Render(g, r);
        }

        /// <summary>
        /// Get the bounding rectangle for the specified XView
        /// </summary>
        /// <param name="xView">XView (such as the instance of XObjectViewBase) associated with the Element class.</param>
        /// <returns>The bounding rectangle.</returns>
        /// <remarks>
        /// This override is for reducing the hot tracking repaint area to only where the text is.
        /// </remarks>
        public override System.Drawing.Rectangle GetTextRect(C1.Framework.XView xView)
        {
            // Hot tracking repaints nothing when the text line is hidden, for example for an
            // icon-only QAT button.
            if (!_textElement.Visible)
            {
                return System.Drawing.Rectangle.Empty;
            }
            return xView.GetBounds(_textElement);
        }

        internal override void ExecuteDefaultAction()
        {
            // The action is prepared before the click so selection is in place when Click handlers
            // run.
            this.PrepareAction();
            this.ClickItem();
        }

        /// <summary>
        /// A read-only combo box doesn't select its options.
        /// </summary>
        internal override void PrepareAction()
        {
            // The base preparation is skipped only for an option of a read-only combo box; every
            // other button always runs it.
            if (!_isComboOption ||
                !((global::C1.Win.Ribbon.RibbonComboBox)(object)this.RibbonItem.Owner).ReadOnly)
            {
                base.PrepareAction();
            }
        }

        internal override void HandleActivation()
        {
            // After the base activation, the double click is routed the same way ClickItem routes
            // single clicks.
            base.HandleActivation();
            this.HandleDoubleClick();
        }

        /// <summary>
        /// Called when item gets focus.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public override void OnGotFocus(System.EventArgs e)
        {
            // In list item mode only the GotFocus event is raised and the base focus handling is
            // skipped.
            if (!this.IsListItemMode)
            {
                base.OnGotFocus(e);
                return;
            }
            base.RaiseGotFocus(e);
        }

        internal override void OnHotStateChanged()
        {
            // The element's own hot handling runs before the base class reacts.
            this.ProcessHotChanged();
            base.OnHotStateChanged();
        }

        /// <summary>
        /// Returns the image rendered by the icon element.
        /// </summary>
        /// <returns>The icon image.</returns>
        internal override global::System.Drawing.Image GetIconImage()
        {
            // The icon element draws itself into a new image.
            return _iconElement.RenderToImage();
        }
        #endregion

        #region Unmanaged UIAutomation Members

        /// <summary>
        /// Gets the UIAutomaion's name.
        /// </summary>
        [global::System.ComponentModel.Browsable(false)]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.ComponentModel.DesignerSerializationVisibility(
            global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override string UiaName
        {
            get
            {
                // Only leading ampersands are removed: "&Save" gives "Save", but "Sa&ve" stays as
                // it is, unlike AccName which removes mnemonics everywhere. Empty text falls back
                // to the base name.
                if (string.IsNullOrEmpty(this.Text))
                {
                    return base.UiaName;
                }
                return this.Text.TrimStart('&');
            }
        }

        #endregion

        #region Button Part
        #region Fields

        /// <summary>
        /// Layout cells are created by the Setup*Mode methods and stay null until a layout that
        /// uses them has been built; ClearChildrenButtonPart empties them but keeps the objects.
        /// </summary>
        private protected global::C1.Framework.RowPanel _imagePanel;
        private protected global::C1.Framework.RowPanel _imageCell;
        private protected global::C1.Framework.RowPanel _textCell;
        private protected global::C1.Framework.RowPanel _descriptionCell;
        private protected global::C1.Framework.ParagraphElement _descriptionElement;
        private protected global::C1.Framework.RowPanel _rightPanel;
        private protected global::C1.Framework.RowPanel _shortcutCell;
        private protected global::C1.Framework.TextElement _shortcutElement;
        private protected global::C1.Framework.RowPanel _arrowCell;

        //Button Part
        private protected global::C1.Framework.DockPanel _dockPanel;

        // Place ButtonElement here will be implemented by classes who derives from this class automatically
        private protected global::C1.Framework.ButtonElement _button;
        // Images
        private protected global::C1.Win.Ribbon.IconElementWithStates _iconElement;
        // Texts
        private protected AccessibleWrapperElement _textElement;
        /// <summary>
        /// The second text line is used only by vertical and large layouts and is filled when the
        /// text is split.
        /// </summary>
        private protected global::C1.Framework.TextElement _text2Element;
        /// <summary>
        /// Caches the last description put into the paragraph so the application submenu branch
        /// rebuilds it only on change.
        /// </summary>
        private protected string _lastDescription = string.Empty;

        /// <summary>
        /// The tab border and its panel exist only after the application menu item layout has been
        /// built.
        /// </summary>
        private global::C1.Framework.Element _border;
        private global::C1.Framework.RowPanel _borderPanel;
        /// <summary>
        /// The full, unsplit text; the two text elements may hold it split into two lines.
        /// </summary>
        private string _text = string.Empty;
        private TextImageRelation _textImageRelation;
        private bool _isVertical;
        private string _shortcutText = string.Empty;
        private System.Windows.Forms.Keys _shortcutKeys;
        private string _description = string.Empty;
        private bool _selected;
        private bool _isOwnerDrawn;
        private bool _isComboOption;
        #endregion

        #region Protected Members

        /// <summary>
        /// Provides a default display for ribbon button, which shows image and text side by side.
        /// </summary>
        protected void SetupDefaultMode()
        {
            // Puts back the tree built in Initialize, using the same icon and text elements, after
            // the previous layout's containers have been emptied.
            this.ClearChildrenButtonPart();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            _button.Children.Add(_text2Element);
        }


        protected void SetupStatusBarItemMode()
        {
            // The status bar layout wraps the text in its own cell next to the icon; a new cell is
            // created each time this layout is built.
            this.ClearChildrenButtonPart();
            _textCell = new global::C1.Framework.RowPanel();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textCell);
            _textCell.Children.Add(_textElement);
            this.IsStatusBarItemLayout = true;
        }

        /// <summary>
        /// Menu in AppMenu.
        /// </summary>
        protected void SetupAppMenuItemMode()
        {
            // The application menu item layout docks the border panel and the image cell on the
            // left and the arrow on the right, with the text filling the rest; the fill child is
            // added last.
            this.ClearChildrenButtonPart();
            _dockPanel = new global::C1.Framework.DockPanel();
            _imageCell = new global::C1.Framework.RowPanel();
            _textCell = new global::C1.Framework.RowPanel();

            _arrowCell = new global::C1.Framework.RowPanel();

            _border = new global::C1.Framework.Element();
            _borderPanel = new global::C1.Framework.RowPanel();
            _borderPanel.Children.Add(_border);

            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_borderPanel, System.Windows.Forms.DockStyle.Left);
            _dockPanel.AddChild(_imageCell, System.Windows.Forms.DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, System.Windows.Forms.DockStyle.Right);
            _dockPanel.AddChild(_textCell, System.Windows.Forms.DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            this.IsAppMenuItemLayout = true;
            // The image cell copies the current pressed state at once, because
            // ProcessPressedChanged only passes on later changes.
            _imageCell.IsPressed = IsPressed;
            _iconElement.Visible = true;
        }

        /// <summary>
        /// List item when Menu style in AppMenu.
        /// </summary>
        protected void SetupAppSubMenuItemMode()
        {
            // The application submenu layout puts the image on the left, the arrow on the right,
            // the bold title on top and the description paragraph below it.
            this.ClearChildrenButtonPart();
            _dockPanel = new global::C1.Framework.DockPanel();
            _imagePanel = new global::C1.Framework.RowPanel();
            _imageCell = new global::C1.Framework.RowPanel();
            _textCell = new global::C1.Framework.RowPanel();
            _descriptionCell = new global::C1.Framework.RowPanel();
            _descriptionElement = new global::C1.Framework.ParagraphElement();

            _arrowCell = new global::C1.Framework.RowPanel();

            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imagePanel, System.Windows.Forms.DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, System.Windows.Forms.DockStyle.Right);
            _dockPanel.AddChild(_textCell, System.Windows.Forms.DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, System.Windows.Forms.DockStyle.Fill);
            _imagePanel.Children.Add(_imageCell);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            this.IsAppSubMenuItemLayout = true;
            _imageCell.IsPressed = IsPressed;
            _iconElement.Visible = true;
        }

        protected void SetupComboBoxOptionMode()
        {
            // The combo option layout docks the image cell to the left of the text and marks the
            // element as a combo option, which ApplyStyleSet and PrepareAction check.
            this.ClearChildrenButtonPart();
            _dockPanel = new global::C1.Framework.DockPanel();
            _imageCell = new global::C1.Framework.RowPanel();
            _textCell = new global::C1.Framework.RowPanel();

            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imageCell, System.Windows.Forms.DockStyle.Left);
            _dockPanel.AddChild(_textCell, System.Windows.Forms.DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _iconElement.Visible = true;
            _isComboOption = true;
        }

        /// <summary>
        /// Menu item with image, text, shortcut and submenu arrow.
        /// </summary>
        protected void SetupMenuItemMode()
        {
            // The menu item layout adds a right panel holding the shortcut text and the submenu
            // arrow beside the image and text cells.
            this.ClearChildrenButtonPart();
            _dockPanel = new global::C1.Framework.DockPanel();
            _rightPanel = new global::C1.Framework.RowPanel();
            _imageCell = new global::C1.Framework.RowPanel();
            _textCell = new global::C1.Framework.RowPanel();
            _shortcutCell = new global::C1.Framework.RowPanel();
            _shortcutElement = new global::C1.Framework.TextElement();
            _arrowCell = new global::C1.Framework.RowPanel();

            _button.Children.Add(_dockPanel);
            _dockPanel.AddChild(_imageCell, System.Windows.Forms.DockStyle.Left);
            _dockPanel.AddChild(_rightPanel, System.Windows.Forms.DockStyle.Right);
            _dockPanel.AddChild(_textCell, System.Windows.Forms.DockStyle.Fill);
            _imageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);

            _rightPanel.Children.Add(_shortcutCell);
            _rightPanel.Children.Add(_arrowCell);
            _shortcutCell.Children.Add(_shortcutElement);
            this.IsMenuItemLayout = true;
            _imageCell.IsPressed = IsPressed;
            _iconElement.Visible = true;
            // The shortcut element did not exist when ShortcutText or ShortcutKeys were last set,
            // so it is filled from the stored values now.
            this.ProcessShortcutText();
        }
        #endregion

        #region Private Members
        internal virtual void ClickItem()
        {
            RibbonButton button = this.RibbonItem as RibbonButton;
            if (button != null)
            {
                // In list item mode with SelectableInListItem off, the click goes to the parent
                // list item instead of the button.
                if (this.IsListItemMode && !button.SelectableInListItem)
                {
                    // The list item itself handles clicks when its items are not selectable.
                    base.Parent.OnClick(System.EventArgs.Empty);
                }
                else
                {
                    // The host drop-down stays open while a selectable button performs its click;
                    // without a drop-down, or when the button is not selectable, the click is
                    // performed directly.
                    global::DropDownForm dropDown = this.HostChildPanel;
                    // Keep the drop down open while the click is performed.
                    if (!button.SelectableInListItem || dropDown == null)
                    {
                        button.PerformClick();
                    }
                    else
                    {
                        dropDown.IsPersistent = true;
                        button.PerformClick();
                        // IsPersistent is set back to false afterwards, not to any value it had
                        // before the click.
                        dropDown.IsPersistent = false;
                    }
                }
            }
        }

        internal virtual void HandleDoubleClick()
        {
            RibbonButton button = this.RibbonItem as RibbonButton;
            if (button != null)
            {
                // Double clicks follow the same rule as ClickItem, but without keeping a drop-down
                // open.
                if (this.IsListItemMode && !button.SelectableInListItem)
                {
                    // The list item itself handles clicks when its items are not selectable.
                    base.Parent.OnDoubleClick(System.EventArgs.Empty);
                }
                else
                {
                    button.PerformDoubleClick();
                }
            }
        }


        private void ClearChildrenButtonPart()
        {
            // Every container is emptied so its elements can be added again in a new arrangement,
            // and every layout flag is reset, so after a Setup*Mode call only the flag of that
            // layout is set. Containers that were never created are skipped.
            _button.Children.Clear();
            _borderPanel?.Children.Clear();
            _dockPanel?.Children.Clear();
            _descriptionCell?.Children.Clear();
            _imageCell?.Children.Clear();
            _textCell?.Children.Clear();
            _shortcutCell?.Children.Clear();
            _rightPanel?.Children.Clear();
            this.IsStatusBarItemLayout = false;
            this.IsAppMenuItemLayout = false;
            this.IsAppSubMenuItemLayout = false;
            _isComboOption = false;
            this.IsMenuItemLayout = false;
        }

        private void ProcessShortcutText()
        {
            // Nothing happens until a menu layout has created the shortcut element. Explicit text
            // comes first, then the keys as text; for example, empty ShortcutText with keys set
            // shows UiHelper.KeysToString of those keys, and with neither the element is emptied.
            if (_shortcutElement != null)
            {
                if (this._shortcutText.Length > 0)
                {
                    _shortcutElement.Text = this._shortcutText;
                }
                else if (_shortcutKeys != System.Windows.Forms.Keys.None)
                {
                    _shortcutElement.Text = UiHelper.KeysToString(_shortcutKeys);
                }
                else
                {
                    _shortcutElement.Text = string.Empty;
                }
            }
        }

        #endregion

        #endregion Button Part
    }
}
