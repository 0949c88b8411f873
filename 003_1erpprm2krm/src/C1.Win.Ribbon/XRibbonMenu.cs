/*
 * Lays out and styles one drop-down menu item of a ribbon. The item is a tree of child elements:
 * an image, a first text line, and a bottom row that holds a second text line and the arrow.
 * SetDefaultStyle picks a branch from where the item is hosted, such as a group, the QAT, a
 * toolbar, a status bar, a more pane, the main menu or a large menu item. When that branch's tree
 * is not built yet, it calls a Create*Style builder, then assigns styles, heights and glyph sizes.
 * Setting Text or WrapText only sets the _textWrapped flag; the next Layout or Render splits
 * _menuText across the two text elements. UpdateStyle supplies state-dependent colors, brushes and
 * glyphs for each named style.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using System.ComponentModel;
using System.Drawing.Design;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Drop-down menu element whose child tree is rebuilt by the Style Builder methods below. The
    /// _is*StyleCreated flags in the base type record which tree is current; ClearChild resets all
    /// of them, and each builder sets at most one.
    /// </summary>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class XRibbonMenu : XRibbonDropDownBase
    {
        #region Fields
        /// <summary>
        /// Created only by CreateMorePaneStyle, CreateMenuItemStyle and CreateSubMenuStyle, so it
        /// stays null while the item uses the text or app layout; ClearChild checks for null before
        /// clearing it.
        /// </summary>
        private protected DockPanel _dockPanel;
        /// <summary>
        /// Created by the same three dock-panel builders; ProcessHotChanged and
        /// ProcessPressedChanged push the item's hot and pressed state into it only when the
        /// more-pane layout is current.
        /// </summary>
        private protected RowPanel _imageCell;
        /// <summary>
        /// Created by the dock-panel builders and also by CreateAppStyle, which always allocates a
        /// fresh panel.
        /// </summary>
        private protected RowPanel _textCell;
        /// <summary>
        /// Only CreateMenuItemStyle creates this cell, so SetDefaultStyle touches it only in the
        /// large-menu-item branch, right after that builder has run.
        /// </summary>
        private protected RowPanel _descriptionCell;
        /// <summary>
        /// Holds the wrapped Description text of a large menu item. Layout reads its width only
        /// when _isMenuItemStyleCreated is set, which guarantees that it exists.
        /// </summary>
        private protected ParagraphElement _descriptionElement;
        private protected RowPanel _arrowCell;
        /// <summary>
        /// Created once in Initialize and re-parented by every builder, so the same icon state
        /// survives each layout change.
        /// </summary>
        IconElementWithStates _imageElement;
        /// <summary>
        /// First text line. When wrapping is on it holds the first part of _menuText; otherwise it
        /// holds the whole caption.
        /// </summary>
        private protected AccessibleWrapperElement _textElement;
        /// <summary>
        /// Second text line. The split places the rest of the caption here, and the
        /// image-beside-text group layout shows the whole caption here instead of in _textElement.
        /// </summary>
        private protected TextElement _text2Element;
        /// <summary>
        /// Drop-down arrow glyph, and also the element that GetDropDownSpot returns.
        /// </summary>
        private protected ImageElement _arrowElement;
        /// <summary>
        /// Row that keeps the second text line and the arrow together in the text and app layouts.
        /// </summary>
        private protected RowPanel _bottomCell;

        /// <summary>
        /// Backing field for TextImageRelation. A change re-runs the group sizing, but only while
        /// the item is hosted in a group.
        /// </summary>
        TextImageRelation _TextImageRelation;
        bool _wrapText;
        ItemSize _ItemSize;
        int _nWidth;
        int _nHeight;

        /// <summary>
        /// Set by CreateDropDownPane and read by ConfigureChildCaptions.
        /// </summary>
        private protected ComboDropDownPane _pane;

        /// <summary>
        /// Last Description string copied into _descriptionElement, so the paragraph is rebuilt
        /// only when the description actually changes.
        /// </summary>
        string _descriptionCache = string.Empty;
        /// <summary>
        /// The full caption, kept apart from the two text elements because they may each hold only
        /// part of it after a split.
        /// </summary>
        string _menuText = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// The base constructor runs first; this constructor then enables auto-hiding of the image
        /// and resets the image cell.
        /// </summary>
        internal XRibbonMenu(IRibbonItem ribbonItem) : base(ribbonItem)
        {
            _autoHideImage = true;
            ResetImageCell(true, false);
        }
        #endregion //Constructor

        #region Override

        /// <summary>Initializes the child elements of the menu.</summary>
        protected override void Initialize()
        {
            // Base initialization runs first. The tree built below hangs off _RibbonContainer and
            // must therefore come after it.
            base.Initialize();

            // The image starts hidden; RefreshIconVisibility shows it later, from HasImage or the
            // menu kind, when a glyph style is bound.
            _imageElement = new IconElementWithStates(this.RibbonItem);
            _imageElement.Visible = false;
            _textElement = new AccessibleWrapperElement(null);
            _arrowElement = new ImageElement();
            _text2Element = new TextElement();
            _bottomCell = new RowPanel();
            // This initial tree is the same one that CreateTextStyle rebuilds: image, first text,
            // then a bottom row of second text plus arrow. No style flag is set, so the group and
            // QAT branches can use it without calling a builder first.
            _RibbonContainer.Children.Add(_imageElement);
            _RibbonContainer.Children.Add(_textElement);
            _RibbonContainer.Children.Add(_bottomCell);
            Children.Add(_RibbonContainer);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
        }

        internal override void Dispose()
        {
            base.Dispose();
        }

        public override bool CanBeAddedToQat
        {
            get { return true; }
        }

        internal override bool SupportsDropDown
        {
            get { return true; }
        }

        /// <summary>
        /// True once any of the more-pane, submenu or menu-item dock layouts has been built. The
        /// app layout and the plain text layout leave it false.
        /// </summary>
        internal override bool ESSModeReady
        {
            get
            {
                return _isMorePaneStyleCreated || _isTextStyleCreated || _isMenuItemStyleCreated;
            }
        }

        public override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool IsQatEligible()
        {
            return true;
        }

        internal override bool IsMinimizable()
        {
            return true;
        }

        internal override void ConfigureChildCaptions(List<IPopupLocator> captions)
        {
            // Reads from the pane that CreateDropDownPane stored, so the drop-down pane must have
            // been created before captions are collected.
            RibbonUtil.CollectVisibleItems(captions, _pane.GetItemList(ItemListType.Items));
        }

        protected override string AccName
        {
            get
            {
                // Uses the caption with its mnemonic markers removed. An empty caption falls back
                // to the base accessible name.
                string name = this.Text;

                name = (name.Length > 0) ? UiHelper.RemoveMnemonics(name) : base.AccName;

                return name;
            }
        }
      
        internal string Text
        {
            get { return _menuText; }
            set
            {
                // Acts only on a real change, so assigning the current caption does not reset the
                // split or the layout.
                if (_menuText != value)
                {
                    _menuText = value;
                    // The whole caption goes into the first line and the second line is cleared.
                    // RewrapText then schedules a new split for the next Layout or Render, but
                    // only if wrapping is active.
                    _textElement.Text = value;
                    _text2Element.Text = string.Empty;
                    RewrapText();
                    IgnoreResize();
                }
            }
        }

        internal bool HasImage
        {
            // True when the icon element shows something other than its default image.
            get { return !_imageElement.IsDefaultImage; }
        }

        private void RefreshIconVisibility()
        {
            // The icon also stays visible without a real image for inner application submenus and
            // for the main menu, so those items always keep their image slot.
            _imageElement.Visible = HasImage || IsApplicationSubmenuInner || _isMainMenu;
        }

        internal RowPanel ImageCell
        {
            get { return _imageCell; }
        }

        internal override TextImageRelation TextImageRelation
        {
            get
            {
                return _TextImageRelation;
            }
            set
            {
                if (_TextImageRelation != value)
                {
                    _TextImageRelation = value;
                    // Only group-hosted items size themselves from TextImageRelation, so the
                    // layout is recomputed for the current group size only in that case.
                    if (IsHostedInGroup)
                    {
                        SetDefaultStyleSize(_GroupSize);
                        IgnoreResize();
                    }
                }
            }
        }

        internal override bool WrapText
        {
            get { return _wrapText; }
            set
            {
                // Assigning the current value does nothing. This matters because turning wrapping
                // off runs UnwrapText, which must not run twice.
                if (this.WrapText != value)
                {
                    if (!value)
                    {
                        // UnwrapText runs while _wrapText is still true, which it needs in order
                        // to restore the full caption into the first line. _wrapText is cleared
                        // only afterwards.
                        UnwrapText();
                        _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                        _wrapText = false;
                        return;
                    }
                    //RibbonElement.Initializing is true when Ribbon.UI.xml is loading,
                    //wrapping a large button item is disallowed at this moment,
                    //otherwise, item missing at first group position problem will appear.
                    if (!RibbonItem.Initializing && IsHostedInGroup)
                    {
                        // Turning wrapping on does not split at once; it sets _textWrapped so the
                        // next Layout or Render splits the caption with a Graphics for measuring.
                        // The vertical orientation stacks the two lines.
                        _textWrapped = true;
                        _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
                        // If the item is still initializing or is not in a group, _wrapText stays
                        // false, so the getter keeps reporting false and a later request can try
                        // again.
                        _wrapText = true;
                    }
                }
            }
        }

        internal bool ShowArrow
        {
            get
            {
                // Shows or hides the arrow element directly; no layout pass is scheduled here.
                return _arrowElement.Visible;
            }
            set
            {
                _arrowElement.Visible = value;
            }
        }

        public void RewrapText()
        {
            // Schedules a split only while wrapping is enabled. With wrapping off, the caption
            // stays whole in the first line.
            if (_wrapText)
            {
                _textWrapped = true;
            }
        }

        public void UnwrapText()
        {
            // A split that was scheduled but not yet performed is simply cancelled; the text
            // elements still hold what the Text setter or an earlier split left in them.
            if (_textWrapped)
            {
                _textWrapped = false;
                return;
            }
            // A split has already happened, so the whole caption is put back into the first line
            // and the second line is emptied.
            if (_wrapText)
            {
                _textElement.Text = _menuText;
                _text2Element.Text = string.Empty;
            }
        }

        internal ItemSize ItemSize
        {
            get { return _ItemSize; }
            set { _ItemSize = value; }
        }

        internal int ItemWidth
        {
            get { return _nWidth; }
            set { _nWidth = value; }
        }

        internal int ItemHeight
        {
            get { return _nHeight; }
            set { _nHeight = value; }
        }

        internal override Image GetOriginalImage()
        {
            // Produces a bitmap from the icon element's current rendering rather than from a
            // stored source image.
            return _imageElement.RenderToImage();
        }

        internal override string GetOriginalText()
        {
            // Returns the whole caption, not the possibly split text of the first line.
            return Text;
        }

        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            // Kept in _pane so that ConfigureChildCaptions can reach the pane's item list later.
            _pane = new ComboDropDownPane(this);
            return _pane;
        }


        internal override DropDownForm CreatePopupState()
        {
            DropDownForm popup;
            // The main menu gets the application-menu popup; every other menu uses the standard
            // ribbon drop-down popup.
            if (_isMainMenu)
            {
                popup = new ApplicationMenuPopup(this);
            }
            else
            {
                popup = new RibbonDropDownPopup(this);
            }
            return popup;
        }

        internal override void BindGlyphStyle()
        {
            // A 16-unit square icon, converted to device units at the item's DPI; at a 150% scale
            // this gives 24 by 24 pixels. Visibility is refreshed afterwards because binding a
            // style is where the icon is shown or hidden.
            int gl = RibbonItem.LogicalToDeviceUnits(16);
            _imageElement.UpdateSize(new Size(gl, gl));
            this.RefreshIconVisibility();
        }

        internal void BindLargeGlyphStyle()
        {
            // Same as BindGlyphStyle but with 20 logical units, used by the simplified-mode group
            // layout.
            int gl = RibbonItem.LogicalToDeviceUnits(20);
            _imageElement.UpdateSize(new Size(gl, gl));
            this.RefreshIconVisibility();
        }

        internal void BindClippingGlyphStyle()
        {
            // A 32-unit square icon, so 32 by 32 pixels at 100% and 64 by 64 at 200%. The large
            // layout, the image-beside-text group layout and large menu items use it.
            int gl = RibbonItem.LogicalToDeviceUnits(32);
            _imageElement.UpdateSize(new Size(gl, gl));
            this.RefreshIconVisibility();
        }

        /// <summary>
        /// Picks one of four group layouts: simplified mode, image beside or above text, large with
        /// wrapped text, or small. The branches are tested in that order and the first match wins.
        /// Each branch sets the container style and orientation, which text elements are visible,
        /// the glyph style and the icon size. Apart from the second branch, each also sets the item
        /// height.
        /// </summary>
        internal override bool SetDefaultStyleSize(GroupSizing allowedSizing, XStyleSet styleSet)
        {
            // The mask result is compared with Full. allowLarge stays true unless that comparison
            // matches, and the LargeImageOnly case below forces it to false.
            bool allowLarge = (allowedSizing & GroupSizing.MediumToCG) != GroupSizing.Full;
            bool hasLargeImage = false;

            // For LargeImageOnly, a large image counts only when the biggest normal-state image
            // meets the large image size in both width and height, converted to device units.
            if (ForceImageSizeType == SupportedGroupSizing.LargeImageOnly)
            {
                allowLarge = false;
                Size maxImgSize = _imageElement.GetMaxSize(IconVisualState.Normal);
                Size cropSizeReq = RibbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
                hasLargeImage = maxImgSize.Width >= cropSizeReq.Width && !(maxImgSize.Height < cropSizeReq.Height);
            }
            // A tooltip that an earlier pass made from the caption is removed here. Only the
            // icon-only small layout below puts it back, so a tooltip the user set is never
            // cleared.
            if (_hasToolTip)
            {
                this.ToolTip = string.Empty;
                _hasToolTip = false;
            }
            RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
            if (!hasLargeImage)
            {
                // Falls back to asking the icon element for a large image when the LargeImageOnly
                // check did not already find one.
                hasLargeImage = _imageElement.HasLargeImage(IconVisualState.Normal);
            }

            bool hasSmallImage = _imageElement.HasSmallImage(IconVisualState.Normal);

            // Simplified mode overrides all other choices: a single horizontal row with centered
            // text, a 20-unit icon, and the content-area height.
            if (IsSimplifiedMode)
            {
                WrapText = false;
                this.Height = styleSet.ContentAreaHeight;
                _RibbonContainer.Style = styleSet[XElementStyles.MediumButton];
                _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;

                _textElement.Style = styleSet[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                _text2Element.Style = styleSet[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.TextRowHeight);
                _textElement.Visible = true;
                _text2Element.Visible = false;
                _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.RibbonDefaultGlyph : XCommonStyles.RibbonSmallGlyph];
                BindLargeGlyphStyle();
            }
            else if (TextImageRelation != TextImageRelation.Overlay && HasImage
                && (!hasSmallImage || ((allowedSizing & GroupSizing.SmallToCG) == 0) || (ForceImageSizeType != SupportedGroupSizing.Any)))
            {
                WrapText = false;
                // This layout marks the element splittable and dirty. The item height is left
                // unchanged here.
                SetFlags(ElementFlags.Splittable, true, false);
                SetDirty(true, true);

                // ImageBeforeText lays the image and text side by side; any other non-overlay
                // relation stacks them vertically.
                if (TextImageRelation == TextImageRelation.ImageBeforeText)
                {
                    _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                    _RibbonContainer.Style = styleSet[XElementStyles.SmallButton];
                }
                else
                {
                    _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Vertical;
                    _RibbonContainer.Style = styleSet[XElementStyles.VerticalButton];
                }

                // In this layout the caption is shown only in the second line, and the first line
                // is hidden.
                _text2Element.Text = _menuText;
                _text2Element.Style = styleSet[XCommonStyles.NormalText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.TextRowHeight);
                _text2Element.Visible = true;
                _textElement.Visible = false;
                _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.TLLargeDefaultGlyph : XCommonStyles.TLMediumGlyph];

                if (HasImage || !allowLarge)
                {
                    BindClippingGlyphStyle();
                }
                else
                {
                    BindGlyphStyle();
                }
            }
            else if (hasLargeImage && (!hasSmallImage || !allowLarge))
            {
                // The WrapText setter applies this only outside initialization and only inside a
                // group; otherwise the two lines keep their earlier contents.
                WrapText = true;
                this.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.LargeItemHeight]);
                _RibbonContainer.Style = styleSet[XElementStyles.LargeButton];

                _textElement.Style = styleSet[XCommonStyles.CenteredText];
                _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                _text2Element.Style = styleSet[XCommonStyles.CenteredText];
                _text2Element.Height = _text2Element.Style.InflateHeight(styleSet.TextRowHeight);
                _textElement.Visible = true;
                _text2Element.Visible = true;
                _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.RibbonDefaultGlyph : XCommonStyles.RibbonSmallGlyph];
                BindClippingGlyphStyle();
            }
            else
            {
                WrapText = false;

                this.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
                _RibbonContainer.Style = styleSet[XElementStyles.SmallButton];
                _RibbonContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
                // Small layout. The caption is hidden, leaving the icon alone, only when all three
                // hold: small-to-CG sizing is allowed, a real image exists, and the image size
                // type is Any. Otherwise the caption shows on one line.
                if (!((allowedSizing & GroupSizing.SmallToCG) != 0 && HasImage && (ForceImageSizeType == SupportedGroupSizing.Any)))
                {
                    _textElement.Style = styleSet[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _textElement.Visible = true;
                }
                else
                {
                    _textElement.Visible = false;
                    // The hidden caption becomes the tooltip only if no tooltip is set.
                    // _hasToolTip marks it as generated, so the next call to this method removes
                    // it again.
                    if(ToolTip.Length == 0)
                    {
                        ToolTip = UiHelper.RemoveMnemonics(Text);
                        _hasToolTip = true;
                    }
                }
                _text2Element.Visible = false;
                _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.RibbonDefaultGlyph : XCommonStyles.RibbonSmallGlyph];
                BindGlyphStyle();

            }
            // Raises the font event once for each visible, styled text line, so handlers can
            // change that line's font after its style is set.
            if (_textElement.Visible && _textElement.Style != null)
            {
                RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true });
            }
            if (_text2Element.Visible && _text2Element.Style != null)
            {
                RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _text2Element) { IsHostedInGroup = true });
            }

            // The method always reports success.
            return true;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // The event arguments are prepared once with the current enabled, hot and dropped-down
            // state. Only the text cases pass them to RaiseUpdatingItemStyle, which lets a handler
            // replace ForeColor before it is copied into the style.
            UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem) {
                IsEnabled = IsEnabled,
                IsHot = IsHot,
                IsDroppedDown = IsDroppedDown
            };

            RibbonStyle ribbonStyle = (ds.Owner as XStyleSet).CurrentRibbonStyle;
            StyleColorSet colorSet = ribbonStyle.ColorSet;

            // Dispatches on the style name. Each handled case fills the dynamic style and returns
            // true; unknown names return false and are left unchanged.
            switch (ds.Name)
            {
                #region Image
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    // Image glyph colors follow the host: the app menu first, then the splittable
                    // QAT control, then the ordinary ribbon text color. No style event is raised
                    // for them.
                    if(IsHostedInAppMenu)
                    {
                        ds.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    else if (IsMenuSplittableQATControl)
                    {
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = colorSet[StyleColor.Text];
                    }
                    return true;

                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    if (IsMenuInRibbonLauncher)
                    {
                        ds.ForeColor = colorSet[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        ds.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    return true;

                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    ds.ForeColor = colorSet[StyleColor.MenuBoldText];
                    return true;

                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    if (IsMenuSplittableQATControl)
                    {
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = colorSet[StyleColor.ToolBarText];
                    }
                    return true;

                case "QatButtonImage":
                case "QatButtonImageFlip":
                    if (IsHostedInAppMenu)
                    {
                        ds.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    else if (IsMenuSplittableQATControl)
                    {
                        ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = colorSet[StyleColor.FormItemText];
                    }
                    return true;

                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = colorSet[StyleColor.StatusBarText];
                    return true;

                case "LargeButton":
                case "SmallButton":
                case "VerticalButton":
                case "MediumButton":
                    // Button backgrounds change only while the item is dropped down or hot; in the
                    // normal state the style keeps its own background. Dropped-down takes
                    // precedence over hot.
                    if(IsHostedInAppMenu)
                    {
                        if(IsDroppedDown)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
                        }
                        else if(IsHot)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
                        }
                    }
                    else if (IsMenuSplittableQATControl)
                    {
                        if (IsDroppedDown)
                        {
                            // While dropped down, a QAT splittable control also gets a DPI-scaled
                            // border in the toolbar toggled color along with the pressed brush.
                            ds.Border = this.ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
                            ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarToggledBorder);
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
                        }
                        else if (IsHot)
                        {
                            // The hot brush depends on whether the item currently sits in a
                            // toolbar or on the ribbon.
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(IsInToolBar ? StyleBrush.FormHotButton : StyleBrush.FormHotButtonOnRibbon);
                        }
                    }
                    else
                    {
                        if (IsDroppedDown)
                        {
                            ds.Border = this.ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
                            ds.BorderBrush = colorSet.GetBrush(StyleColor.ToggledBorder);
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
                        }
                        else if (IsHot)
                        {
                            ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
                        }
                    }
                    return true;

                case "ToolBarButton":
                    if (IsDroppedDown)
                    {
                        ds.Border = this.ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
                        ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarToggledBorder);
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
                    }
                    return true;

                case "ConfigToolBarButton":
                    // The config toolbar button always gets a border and a tab background. Pressed
                    // or hot state then replaces them, so the base values remain only in the
                    // normal state.
                    ds.Border = this.ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
                    ds.BorderBrush = colorSet.GetBrush(StyleColor.ConfigToolBarElementBorder);
                    ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.TabBackground2);
                    if (IsDroppedDown)
                    {
                        ds.Border = this.ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
                        ds.BorderBrush = colorSet.GetBrush(StyleColor.ToolBarToggledBorder);
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
                    }
                    return true;

                case "MenuItem":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
                    }
                    //Use drop down hot brush for drop down.
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
                    }
                    return true;

                case "SubmenuArrowElement":
                    StyleColor imageColor;
                    // Arrow color precedence: disabled, then dropped down, then hot, then normal.
                    // The glyph is mirrored when the style is right-to-left.
                    if (!IsEnabled)
                    {
                        imageColor = StyleColor.DisabledSubmenuArrow;
                    }
                    else if (IsDroppedDown)
                    {
                        imageColor = StyleColor.PressedSubmenuArrow;
                    }
                    else if (IsHot)
                    {
                        imageColor = StyleColor.HotSubmenuArrow;
                    }
                    else
                    {
                        imageColor = StyleColor.SubmenuArrow;
                    }
                    ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, colorSet[imageColor], ds.RightToLeft);
                    return true;

                case "StatusButton":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
                    }
                    return true;
                #endregion
                #region Text
                case "BoldText":
                    // Bold menu text uses the same precedence, disabled before dropped down before
                    // hot before normal, with the bold menu color as the normal color.
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.MenuBoldText];
                    }
                    
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "DescriptionElement":
                case "LabelText":
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.DropDownText];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "CenteredText":
                case "NormalText":
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.DisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.HotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.Text];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "ConfigText":
                    // For the splittable QAT control, only enabled and disabled matter; hot and
                    // pressed colors are not used.
                    if (IsMenuSplittableQATControl)
                    {
                        e.ForeColor = colorSet[IsEnabled ? StyleColor.Text : StyleColor.ToolBarDisabledText];
                    }
                    else if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.ToolBarText];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "QatText":
                    // QAT text inside the application menu uses drop-down colors. Elsewhere it
                    // uses QAT form-item colors, with the splittable control handled first.
                    if (IsHostedInAppMenu)
                    {
                        if (!IsEnabled)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownDisabledText];
                        }
                        else if (IsDroppedDown)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownPressedText];
                        }
                        else if (IsHot)
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownHotText];
                        }
                        else
                        {
                            e.ForeColor = colorSet[StyleColor.DropDownText];
                        }
                    }
                    else if (IsMenuSplittableQATControl)
                    {
                        e.ForeColor = colorSet[IsEnabled ? StyleColor.Text : StyleColor.ToolBarDisabledText];
                    }
                    else if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.FormItemDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.PressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.HotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.FormItemText];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "OuterTextWithHotKey":
                case "OuterText":
                    if (!IsEnabled)
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarDisabledText];
                    }
                    else if (IsDroppedDown)
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarPressedText];
                    }
                    else if (IsHot)
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarHotText];
                    }
                    else
                    {
                        e.ForeColor = colorSet[StyleColor.StatusBarText];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;
                #endregion
                #region Arrow
                case "DropDownArrow":
                    StyleColor arrowColor;
                    // The splittable QAT control outside the app menu ignores hot and pressed
                    // state. In the app menu, hot and pressed are checked before the enabled
                    // color.
                    if (IsMenuSplittableQATControl && !IsHostedInAppMenu)
                    {
                        arrowColor = IsEnabled ? StyleColor.DropDownArrowQAT : StyleColor.FormItemDisabledText;
                    }
                    else if (IsDroppedDown)
                    {
                        arrowColor = StyleColor.DropDownArrowPressed;
                    }
                    else if (IsHot)
                    {
                        arrowColor = StyleColor.DropDownArrowHot;
                    }
                    else if (IsHostedInAppMenu)
                    {
                        arrowColor = IsEnabled ? StyleColor.DropDownTextAppMenu : StyleColor.DropDownArrowAppMenuDisabled;
                    }
                    else
                    {
                        arrowColor = IsEnabled ? StyleColor.DropDownArrowEnabled : StyleColor.DropDownArrowDisabled;
                    }
                    ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colorSet[arrowColor]);
                    return true;

                case "ToolBarArrow":
                    if (IsMenuSplittableQATControl)
                    {
                        // The splittable QAT control always uses toolbar text colors, so toolbar
                        // hot and pressed arrow colors apply only to other items.
                        ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colorSet[IsEnabled ? StyleColor.ToolBarText : StyleColor.ToolBarDisabledText]);
                    }
                    else
                    {
                        StyleColor toolbarArrowColor;
                        if (IsDroppedDown)
                        {
                            toolbarArrowColor = StyleColor.ToolBarArrowPressed;
                        }
                        else if (IsHot)
                        {
                            toolbarArrowColor = StyleColor.ToolBarArrowHot;
                        }
                        else
                        {
                            toolbarArrowColor = IsEnabled ? StyleColor.ToolBarArrowEnabled : StyleColor.ToolBarArrowDisabled;
                        }
                        ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colorSet[toolbarArrowColor]);
                    }
                    return true;

                case "OuterDropDownArrow":
                    StyleColor outerDropDownArrowColor;
                    if (!IsEnabled)
                    {
                        outerDropDownArrowColor = StyleColor.StatusDropDownArrowDisabled;
                    }
                    else if (IsDroppedDown)
                    {
                        outerDropDownArrowColor = StyleColor.StatusDropDownArrowPressed;
                    }
                    else if (IsHot)
                    {
                        outerDropDownArrowColor = StyleColor.StatusDropDownArrowHot;
                    }
                    else
                    {
                        outerDropDownArrowColor = StyleColor.StatusDropDownArrow;
                    }
                    ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, colorSet[outerDropDownArrowColor]);
                    return true;
                #endregion
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sets the icon coloring for the hosting palette and loads the icon set for the normal
        /// state. QAT items are rendered fully monochrome; all other items get partial monochrome
        /// tinted with the palette color.
        /// </summary>
        private void SetDefaultImageSizeAndStyle(RibbonStyle ribbonStyle, StyleImagePalette stylePalette = StyleImagePalette.RibbonItem)
        {
            if (IsHostedInQAT)
            {
                _imageElement.ShowAsMonochrome = ShowAsMonochrome.True;
            }
            else
            {
                // The foreground is reset to transparent first. A palette color with zero alpha,
                // or a missing ribbon style, therefore leaves the icon untinted instead of keeping
                // a tint from an earlier call.
                Color clr = Color.Transparent;
                _imageElement.Style.ForeColor = clr;
                if (ribbonStyle != null)
                {
                    clr = ribbonStyle.GetImageColor(stylePalette);
                }
                if (clr.A != 0)
                {
                    _imageElement.Style.ForeColor = clr;
                }
                _imageElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
            }
            IconSet glyph = GetIconSet();
            // Only a non-null icon set is assigned and followed by a visibility refresh; otherwise
            // the current icon stays.
            if (glyph != null)
            {
                _imageElement.SetIconSet(IconVisualState.Normal,  glyph);
                RefreshIconVisibility();
            }
            _imageElement.AllowImageScaling = AllowImageScaling;
        }

        internal override void SetDefaultStyle(XStyleSet styleSet)
        {
            // Chooses the child layout and styles from the hosting context. The more menu is
            // tested first, then group hosting, then a chain of other host kinds, and the first
            // match wins. Branches that need a dock layout build it when its flag is unset, while
            // branches that need the plain text layout revert from the more-pane layout.
            RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;

            //Make sure not display top-level image for all menu.
            _arrowElement.Image = null;
            base.Style = styleSet[XCommonStyles.SpreadContents];
            AutoWidth = true;
            // An item hidden in simplified mode gets zero width and returns early. It is first
            // returned to the text layout if it was using the more-pane layout.
            if (IsSimplifiedMode && !IsVisibleInSimplifiedMode)
            {
                if (_isMorePaneStyleCreated)
                {
                    CreateTextStyle();
                }
                Width = 0;
                return;
            }
            // The more menu uses the dock layout with a 16-unit image cell, menu-item styles and a
            // submenu arrow.
            if (_isMoreMenu)
            {
                if(!_isMorePaneStyleCreated)
                {
                    CreateMorePaneStyle();
                }
                SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.DropDown);
                BindGlyphStyle();
                _RibbonContainer.Style = styleSet[XMenuStyles.MenuItem];
                _dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
                Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.MoreMenuItemHeight]);
                // Height is the more-menu item height plus the vertical padding and margins of the
                // base style. For example, a 22-pixel constant with 2 pixels of padding and 2 of
                // margins gives 26.
                Height = Height + (base.Style.Padding.Height + base.Style.Margins.Height);

                _imageCell.Style = styleSet[XMenuStyles.MenuImageCell];
                int ds = RibbonItem.LogicalToDeviceUnits(16);
                // The image cell and the icon are both inflated from the same 16-unit square by
                // their own styles, so the cell encloses the icon together with its padding.
                _imageCell.Size = _imageCell.Style.Inflate(ds, ds);
                _imageElement.Style = styleSet[IsDefaultImageEnabled ? XMenuStyles.MoreMenuDefaultGlyph : XMenuStyles.MoreMenuGlyph];
                _imageElement.Size = _imageElement.Style.Inflate(ds, ds);

                _textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
                _textElement.Style = styleSet[XMenuStyles.LabelText];
                RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInGroup = true});
                _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                _text2Element.Visible = false;
                _arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
                _arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
                _arrowElement.Size = ribbonStyle.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
            }
            else if (IsHostedInGroup)
            {
                // Group items use the text layout, so only a more-pane tree is torn down here;
                // SetDefaultStyleSize then chooses among the four group layouts.
                if (_isMorePaneStyleCreated)
                {
                    CreateTextStyle();
                }
                SetDefaultImageSizeAndStyle(ribbonStyle);
                _bottomCell.Style = styleSet[XElementStyles.Text2ArrowCell];
                _arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
                _arrowElement.Width = _arrowElement.Style.InflateWidth(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                SetDefaultStyleSize(_GroupSize, styleSet);
                // The arrow takes the height of whichever text line shares its row: the second
                // line when it is visible, otherwise the first.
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
                // Outside groups the second line is never shown; these items keep their text on
                // one line.
                _text2Element.Visible = false;
                if (_isMoreMenuItem)
                {
                    if (_isMorePaneStyleCreated)
                    {
                        CreateTextStyle();
                    }
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.FormItem);
                    Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
                    // The QAT more-menu item uses toolbar styles when hosted in the config toolbar
                    // and QAT styles otherwise. Either way, the font event is raised as a toolbar
                    // item.
                    if (IsHostedInConfigToolBar)
                    {
                        _RibbonContainer.Style = styleSet[XElementStyles.ToolBarButton];
                        _textElement.Style = styleSet[XCommonStyles.ConfigText];
                        _arrowElement.Style = styleSet[XCommonStyles.ToolBarArrow];
                        _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.QATConfigureDefaultGlyph : XCommonStyles.QATConfigureGlyph];
                    }
                    else
                    {
                        _RibbonContainer.Style = styleSet[XElementStyles.SmallButton];
                        _textElement.Style = styleSet[XQatStyles.QatText];
                        _arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
                        _imageElement.Style = styleSet[IsDefaultImageEnabled ? XQatStyles.QatDefaultGlyph : XQatStyles.QatGlyph];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true});
                    _bottomCell.Style = styleSet[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    BindGlyphStyle();
                }
                else if (IsMenuSplittableGroupControlInGroup)
                {
                    if (_isMorePaneStyleCreated)
                    {
                        CreateTextStyle();
                    }
                    // A splittable group control in a toolbar takes the toolbar palette, text and
                    // arrow styles; on the ribbon it takes small-button styles.
                    if (IsHostedInToolBar)
                    {
                        SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.FormItem);
                        _textElement.Style = styleSet[XCommonStyles.ConfigText];
                        _RibbonContainer.Style = styleSet[XElementStyles.ConfigToolBarButton];
                        _arrowElement.Style = styleSet[XCommonStyles.ToolBarArrow];
                    }
                    else
                    {
                        SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.RibbonItem);
                        _textElement.Style = styleSet[XCommonStyles.NormalText];
                        _RibbonContainer.Style = styleSet[XElementStyles.SmallButton];
                        _arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInToolBar = true});
                    Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.RibbonDefaultGlyph : XCommonStyles.RibbonSmallGlyph];
                    _bottomCell.Style = styleSet[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    BindGlyphStyle();
                }
                else if (_isMainMenu)
                {
                    // The main menu builds its dock layout through CreateSubMenuStyle. That
                    // builder sets _isTextStyleCreated, which is the flag tested here.
                    if (!_isTextStyleCreated)
                    {
                        CreateSubMenuStyle();
                    }
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.DropDown);
                    // Stretch and splittable flags on the icon let the 32-unit image fill its cell
                    // in the main menu.
                    _imageElement.SetFlags(ElementFlags.Stretch, true, false);
                    _imageElement.SetFlags(ElementFlags.Splittable, true, false);

                    _RibbonContainer.Style = styleSet[XMenuStyles.MenuItem];
                    _dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
                    _imageCell.Style = styleSet[XMenuStyles.MenuImageCell];
                    int ds = RibbonItem.LogicalToDeviceUnits(32);
                    _imageCell.Size = _imageCell.Style.Inflate(ds, ds);
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XMenuStyles.MoreMenuDefaultGlyph : XMenuStyles.MoreMenuGlyph];
                    _imageElement.Size = _imageElement.Style.Inflate(ds, ds);
                    _textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
                    _textElement.Style = styleSet[XMenuStyles.LabelText];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = ribbonStyle.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (_isLargeMenuItem)
                {
                    if (!_isMenuItemStyleCreated)
                    {
                        CreateMenuItemStyle();
                    }
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.DropDown);
                    _imageElement.SetFlags(ElementFlags.Stretch, true, false);
                    _imageElement.SetFlags(ElementFlags.Splittable, true, false);
                    // The description paragraph is rebuilt only when Description differs from the
                    // cached string, so unchanged text keeps its current children.
                    if (Description != _descriptionCache)
                    {
                        _descriptionElement.Children.Clear();
                        _descriptionElement.AddText(Description);
                        _descriptionCache = Description;
                    }
                    // Without a description the caption cell fills the whole middle of the dock
                    // panel; with one, it docks to the top and the description cell fills the
                    // rest.
                    _dockPanel.SetDock(_textCell, string.IsNullOrEmpty(Description) ? DockStyle.Fill : DockStyle.Top);
                    _RibbonContainer.Style = styleSet[XMenuStyles.MenuItem];
                    DropDownHostItem hostItem = RibbonItem.Owner as DropDownHostItem;
                    // A drop-down counts as narrow when its large-item width is under 100 logical
                    // units, for example 80 at 100% scale. Narrow drop-downs do not stretch the
                    // container to the parent column's width.
                    bool narrowDropDown = hostItem != null && hostItem.LargeItemDropDownWidth < RibbonItem.LogicalToDeviceUnits(100);
                    if (Parent is ColumnPanel && !narrowDropDown)
                    {
                        _RibbonContainer.Width = Parent.Width;
                    }
                    _dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
                    _imageCell.Style = styleSet[XMenuStyles.MenuImageCell];
                    int ds = RibbonItem.LogicalToDeviceUnits(32);
                    _imageCell.Size = _imageCell.Style.Inflate(ds, ds);
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XMenuStyles.LargeMenuDefaultGlyph : XMenuStyles.LargeMenuGlyph];
                    _imageElement.Size = _imageElement.Style.Inflate(ds, ds);
                    _textCell.Style = styleSet[XMenuStyles.LargeLabelCell];
                    _textElement.Style = styleSet[XMenuStyles.BoldText];
                    // The bold caption row height comes from MenuBoldRowHeight, converted to
                    // device units before the style inflates it.
                    _textElement.Height = _textElement.Style.InflateHeight(RibbonItem.LogicalToDeviceUnits(styleSet.MenuBoldRowHeight));
                    _descriptionCell.Style = styleSet[XMenuStyles.DescriptionCell];
                    _descriptionElement.Style = styleSet[XMenuStyles.DescriptionElement];
                    _arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = ribbonStyle.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                    BindClippingGlyphStyle();
                }
                else if (IsApplicationSubmenuInner)
                {
                    // Inner application submenus reuse the more-pane dock layout with a 16-unit
                    // icon and raise the font event as a menu item.
                    if (!_isMorePaneStyleCreated)
                    {
                        CreateMorePaneStyle();
                    }
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.DropDown);
                    BindGlyphStyle();
                    _RibbonContainer.Style = styleSet[XMenuStyles.MenuItem];
                    _dockPanel.Style = styleSet[XCommonStyles.SpreadContents];
                    _imageCell.Style = styleSet[XMenuStyles.MenuImageCell];
                    int ds = RibbonItem.LogicalToDeviceUnits(16);
                    _imageCell.Size = _imageCell.Style.Inflate(ds, ds);
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XMenuStyles.MoreMenuDefaultGlyph : XMenuStyles.MoreMenuGlyph];
                    _imageElement.Size = _imageElement.Style.Inflate(ds, ds);
                    _textCell.Style = styleSet[XMenuStyles.MenuLabelCell];
                    _textElement.Style = styleSet[XMenuStyles.LabelText];
                    RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement) { IsHostedInMenu = true});
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _arrowCell.Style = styleSet[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = styleSet[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = ribbonStyle.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (IsHostedInQAT)
                {
                    if (_isMorePaneStyleCreated)
                    {
                        CreateTextStyle();
                    }
                    // QAT items show the caption only when there is no real image, and use the
                    // caption as the tooltip in that case.
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.FormItem);
                    Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
                    _RibbonContainer.Style = styleSet[XElementStyles.SmallButton];
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XQatStyles.QatDefaultGlyph : XQatStyles.QatGlyph];
                    _bottomCell.Style = styleSet[XElementStyles.Text2ArrowCell];
                    BindGlyphStyle();
                    _textElement.Style = styleSet[XQatStyles.QatText];
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _textElement.Visible = !HasImage;
                    _arrowElement.Style = styleSet[XCommonStyles.DropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;

                    // The tooltip is regenerated when it was generated earlier or when none is
                    // set, so a caption change also updates a generated tooltip.
                    if (_hasToolTip || ToolTip.Length == 0)
                    {
                        ToolTip = UiHelper.RemoveMnemonics(Text);
                        _hasToolTip = true;
                    }
                }
                else if (IsHostedInApp)
                {
                    // Status bar items use the app layout, the status bar height and status bar
                    // palette colors.
                    if (!_isAppStyleCreated)
                    {
                        CreateAppStyle();
                    }
                    SetDefaultImageSizeAndStyle(ribbonStyle, StyleImagePalette.StatusBar);
                    Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
                    _RibbonContainer.Style = styleSet[XStatusBarStyles.StatusButton];
                    _imageElement.Style = styleSet[IsDefaultImageEnabled ? XCommonStyles.QATDefaultGlyph : XCommonStyles.QATMediumGlyph];
                    _textCell.Style = styleSet[XCommonStyles.SpreadContents];
                    _bottomCell.Style = styleSet[XCommonStyles.SpreadContents];
                    C1StatusBar statusBar = RibbonItem.RibbonControl as C1StatusBar;
                    // When the status bar is in mnemonic mode, the caption style shows the hot
                    // key.
                    if (statusBar != null && statusBar.MnemonicMode)
                    {
                        _textElement.Style = styleSet[XCommonStyles.OuterTextWithHotKey];
                    }
                    else
                    {
                        _textElement.Style = styleSet[XCommonStyles.OuterText];
                    }
                    RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement));
                    _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
                    _arrowElement.Style = styleSet[XCommonStyles.OuterDropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(ribbonStyle.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    BindGlyphStyle();
                }
            }
        }

        public override void Layout(Graphics g)
        {
            // A scheduled split is performed here, because splitting needs a Graphics to measure
            // the caption. Clearing the flag first ensures each request splits only once.
            if (_textWrapped)
            {
                _textWrapped = false;
                UiHelper.SplitTextIntoElements(g, _menuText, _textElement, _text2Element);
            }
            // Only the large-menu-item layout has a description paragraph, so the width check
            // below runs only for it.
            if (!_isMenuItemStyleCreated)
            {
                base.Layout(g);
                return;
            }
            int nPrvSize = _descriptionElement.Width;
            base.Layout(g);
            // If the description's width changed during layout, the paragraph is marked dirty so
            // it wraps again. The very first layout (previous width 0) is skipped; a change from
            // 200 to 160 marks it, while 0 to 200 does not.
            if (nPrvSize != 0 && nPrvSize != _descriptionElement.Width)
            {
                _descriptionElement.SetDirty();
            }
        }

        public override void Render(Graphics g, Rectangle r)
        {
            // Splits here too, in case rendering happens before any layout has consumed the
            // scheduled split.
            if (_textWrapped)
            {
                _textWrapped = false;
                UiHelper.SplitTextIntoElements(g, _menuText, _textElement, _text2Element);
            }
            base.Render(g, r);

        }

        public override Rectangle GetTextRect(XView xView)
        {
            Rectangle rect = Rectangle.Empty;
            // A hidden first line gives an empty rectangle. This happens, for example, with
            // icon-only small group items and QAT items that have an image. When the text is
            // wrapped, only the first line's bounds are returned.
            if (_textElement.Visible)
            {
                rect = xView.GetBounds(_textElement);
            }
            return rect;
        }

        public override Element GetDropDownSpot()
        {
            // The arrow is the part of the item that acts as the drop-down spot in every layout.
            return _arrowElement;
        }

        protected override void ProcessHotChanged()
        {
            // Hot state is copied to the image cell only in the more-pane layout; the other dock
            // layouts leave the cell's state alone.
            if(_isMorePaneStyleCreated)
            {
                _imageCell.IsHot = IsHot;
            }
        }

        protected override void ProcessPressedChanged()
        {
            if (_isMorePaneStyleCreated)
            {
                _imageCell.IsPressed = IsPressed;
            }
        }
        #endregion

        #region Override Event
        internal override void OnClosed()
        {
            // After the popup closes, the arrow's right-to-left state is refreshed.
            base.OnClosed();
            this.ProcessArrowRightToLeftChanged();
        }
        #endregion

        #region Style Builder
        /// <summary>
        /// Detaches every child from every container so the builders can re-parent the same
        /// elements. Cells that no builder has created yet are skipped. All four style flags are
        /// reset, so after the next builder at most one flag describes the current tree.
        /// </summary>
        private void ClearChild()
        {
            _RibbonContainer.Children.Clear();
            _bottomCell.Children.Clear();
            if (_textCell != null)
            {
                _textCell.Children.Clear();
            }
            if (_dockPanel != null)
            {
                _dockPanel.Children.Clear();
            }
            if (_imageCell != null)
            {
                _imageCell.Children.Clear();
            }
            if (_textCell != null)
            {
                _textCell.Children.Clear();
            }
            if (_descriptionCell != null)
            {
                _descriptionCell.Children.Clear();
            }
            if (_arrowCell != null)
            {
                _arrowCell.Children.Clear();
            }
            // This chained assignment sets all four flags to false.
            _isAppStyleCreated =
                _isMorePaneStyleCreated =
                _isMenuItemStyleCreated =
                _isTextStyleCreated = false;
        }

        /// <summary>
        /// Restores the tree that Initialize built. Because ClearChild has just reset every flag,
        /// the item is left with no style flag set.
        /// </summary>
        private void CreateTextStyle()
        {
            ClearChild();
            _RibbonContainer.Children.Add(_imageElement);
            _RibbonContainer.Children.Add(_textElement);
            _RibbonContainer.Children.Add(_bottomCell);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
        }

        /// <summary>
        /// A new text cell is allocated on each call. The icon is hidden here until a later glyph
        /// binding calls RefreshIconVisibility.
        /// </summary>
        private void CreateAppStyle()
        {
            ClearChild();
            _textCell = new RowPanel();
            _RibbonContainer.Children.Add(_imageElement);
            _RibbonContainer.Children.Add(_textCell);
            _RibbonContainer.Children.Add(_bottomCell);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
            _textCell.Children.Add(_textElement);
            _imageElement.Visible = false;
            _isAppStyleCreated = true;
        }

        /// <summary>
        /// Dock layout with the image cell on the left, the arrow cell on the right, and the
        /// caption cell added last with Fill.
        /// </summary>
        private void CreateMorePaneStyle()
        {
            ClearChild();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _RibbonContainer.Children.Add(_dockPanel);
            _imageCell.Children.Add(_imageElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _imageElement.Visible = true;
            _isMorePaneStyleCreated = true;
        }

        /// <summary>
        /// Like the more-pane layout, but the caption cell docks to the top and a new description
        /// paragraph fills the remainder. SetDefaultStyle later re-docks the caption to Fill when
        /// there is no description.
        /// </summary>
        private void CreateMenuItemStyle()
        {
            ClearChild();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _descriptionCell = new RowPanel();
            _descriptionElement = new ParagraphElement();
            _RibbonContainer.Children.Add(_dockPanel);
            _imageCell.Children.Add(_imageElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, DockStyle.Fill);
            _imageElement.Visible = true;
            _isMenuItemStyleCreated = true;
        }

        /// <summary>
        /// The same tree shape as CreateMorePaneStyle, but it sets _isTextStyleCreated instead. As
        /// a result, the hot and pressed mirroring to the image cell does not apply to this layout.
        /// </summary>
        private void CreateSubMenuStyle()
        {
            ClearChild();
            _dockPanel = new DockPanel();
            _imageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _RibbonContainer.Children.Add(_dockPanel);
            _imageCell.Children.Add(_imageElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(_imageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);
            _imageElement.Visible = true;
            _isTextStyleCreated = true;
        }
        #endregion
    }
}
