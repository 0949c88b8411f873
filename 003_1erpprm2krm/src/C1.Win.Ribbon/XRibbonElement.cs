using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The visual element of a ribbon item: the base of the buttons, toggles, check boxes, tool bars, the QAT
    /// and the other item elements. It knows its <see cref="RibbonItem"/> (the public model that created it),
    /// where it is hosted (group, tool bar, QAT, menu, application menu, status bar), its tooltip and its
    /// accessibility, and applies the ribbon's style set (<see cref="XStyleSet"/>) to itself.
    /// </summary>
    /// <remarks>
    /// The element lays out its children in a row, like a <see cref="RowPanel"/>. The names ending with '_'
    /// and the one- and two-letter names are the names the callers use for the same members.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XRibbonElement : RowPanel, IRibbonElement, IAccessibleElement, IToolTipElement
    {
        private readonly IRibbonItem _ribbonItem;
        private string _toolTip = string.Empty;
        private string _label = string.Empty;
        private TextImageRelation _textImageRelation = TextImageRelation.Automatic;
        private SupportedGroupSizing _supportedSizing;
        /// <summary>
        /// A new element counts as laid out for the full sizing, so applying Full first changes
        /// nothing.
        /// </summary>
        private GroupSizing _usedSizing = GroupSizing.Full;
        private bool _isVertical;
        /// <summary>
        /// Elements are active until their group says otherwise.
        /// </summary>
        private bool _active = true;
        private bool _imageFlipped;
        private bool _resizable;
        private bool _collapsible;
        private bool _valueTipSupported;
        private AccessibleObject _accObject;
        /// <summary>
        /// Announced as a push button until AccessibleRoleChanged sets another role.
        /// </summary>
        private AccessibleRole _accRole = AccessibleRole.PushButton;
        private readonly LayoutStateInfo _layoutState = new LayoutStateInfo();
        internal bool _isLayoutPanel;
        internal bool _hidedInFull;
        internal bool updateText;

        /// <summary>
        /// Creates the element of a ribbon item and calls <see cref="Initialize"/>, where the subclasses build
        /// their children.
        /// </summary>
        internal XRibbonElement(IRibbonItem ribbonItem)
        {
            // Assigned before Initialize so that overrides can already read RibbonItem and the
            // host checks built on it.
            _ribbonItem = ribbonItem;
            // Runs inside the base constructor. An override therefore runs before the body of the
            // subclass constructor, so anything that body assigns is not set yet when Initialize
            // reads it.
            Initialize();
        }

        /// <summary>
        /// Called from the constructor: builds the child elements.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Releases the element: takes it out of the element tree and drops its accessibility object.
        /// </summary>
        internal virtual void Dispose()
        {
            // The element may not be in a tree. The accessibility object is dropped, so later
            // accessibility reads create a new one.
            Parent?.Children.Remove(this);
            _accObject = null;
        }

        #region model

        /// <summary>Gets the public item this element shows.</summary>
        public IRibbonItem RibbonItem => _ribbonItem;

        /// <summary>Gets the element of the item that owns this element's item.</summary>
        internal XRibbonElement Owner => _ribbonItem?.Owner?.ThisElement as XRibbonElement;

        internal RibbonButton RibbonButton => _ribbonItem as RibbonButton;
        internal RibbonCheckBox RibbonCheckBox => _ribbonItem as RibbonCheckBox;
        internal RibbonGallery RibbonGallery => _ribbonItem as RibbonGallery;
        internal RibbonGalleryItem RibbonGalleryItem => _ribbonItem as RibbonGalleryItem;
        internal RibbonQat RibbonQat => _ribbonItem as RibbonQat;
        internal RibbonControlHost RibbonControlHost => _ribbonItem as RibbonControlHost;
        internal RibbonContextualTabGroup RibbonContextualTabGroup => _ribbonItem as RibbonContextualTabGroup;

        /// <summary>Gets the settings object of a radio-button item (shared item settings).</summary>
        internal RibbonRadioButtonItem RibbonRadioButtonItem => (_ribbonItem as RibbonItem)?.SharedItem as RibbonRadioButtonItem;

        /// <summary>Gets or sets the item that this element stands for in the QAT (the original of a QAT copy).</summary>
        internal RibbonItem QATItem { get; set; }

        private object _tag;

        /// <summary>Gets or sets the user data of the element (by default the item's).</summary>
        internal object Tag { get => _tag ?? (_ribbonItem as RibbonItem)?.Tag; set => _tag = value; }

        /// <summary>Gets the icons of the item.</summary>
        internal IconSet IconSet => (_ribbonItem as RibbonIconItem)?.IconSet;

        internal IconSet GetIconSet() => IconSet;
        internal IconSet GetNormalIconSet() => IconSet;
        internal IconSet GetIcons() => IconSet;

        /// <summary>Gets whether the item lets its images scale with the DPI.</summary>
        internal bool AllowImageScaling => (_ribbonItem as RibbonIconItem)?.AllowImageScaling ?? true;

        /// <summary>Gets whether the item has an image of its own.</summary>
        internal bool HasImage => IconSet != null && IconSet.Count > 0;
        internal bool HasImageIndex
        {
            get
            {
                if (IconSet != null)
                    foreach (C1Icon icon in IconSet)
                        if (icon is C1BitmapIcon b && (b.ImageIndex >= 0 || !string.IsNullOrEmpty(b.ImageKey)))
                            return true;
                return false;
            }
        }

        /// <summary>Gets whether the item shows something: a text or an image.</summary>
        internal bool HasContent => HasImage || HasImageIndex || GetPlainText().Length > 0;

        /// <summary>Gets the ribbon (or status bar) the item belongs to.</summary>
        internal IRibbonControl RibbonControl => _ribbonItem?.RibbonControl;

        internal RibbonStyle CurrentRibbonStyle => RibbonControl?.RibbonStyle;

        /// <summary>Gets the layout panel of the ribbon (its root element).</summary>
        internal RibbonLayoutPanel RibbonRootPanel => (RibbonControl as C1Ribbon)?.Root;

        internal C1RibbonForm C1RibbonForm => (RibbonControl as Control)?.FindForm() as C1RibbonForm;

        /// <summary>Gets the control that shows the element.</summary>
        internal XView XView => HostControl as XView;

        /// <summary>Gets the drop-down form that hosts the element, if any.</summary>
        internal DropDownForm HostChildPanel => (HostControl as DropDownForm.PopupView)?.HostDropDown;

        /// <summary>Gets whether the ribbon is being designed.</summary>
        internal bool DesignMode => RibbonControl != null && RibbonControl.DesignMode;
        internal bool DoesDrawChildren() => DesignMode;
        internal bool IsInstallingControl() => DesignMode;
        internal bool IsDesignMode() => DesignMode;

        /// <summary>Gets the state of a gallery's temporary resize.</summary>
        internal LayoutStateInfo LayoutState => _layoutState;

        /// <summary>
        /// Kept in one object per element, which LayoutState returns.
        /// </summary>
        internal class LayoutStateInfo
        {
            /// <summary>Set while the ribbon lays a gallery out at a trial size.</summary>
            internal bool DoTemporalResizing;
        }

        #endregion

        #region where the element is hosted

        private IRibbonItem OwnerItem => _ribbonItem?.Owner;

        /// <summary>
        /// Starts at the owner of the item, not at the item itself. It climbs until an owner of
        /// type T is found or the chain ends.
        /// </summary>
        private bool OwnerChainHas<T>() where T : class
        {
            for (IRibbonItem o = OwnerItem; o != null; o = o.Owner)
                if (o is T)
                    return true;
            return false;
        }

        /// <summary>Gets whether the element stands in the Quick Access Toolbar (or in one of its drop-downs).</summary>
        internal bool IsHostedInQAT => OwnerChainHas<RibbonQat>() || GetParent<XRibbonQat>() != null;

        /// <summary>Gets whether the element is an item of the QAT itself.</summary>
        internal bool IsInQuickAccessToolBar => OwnerItem is RibbonQat;
        internal bool IsQat => IsInQuickAccessToolBar;

        /// <summary>Gets whether the element is an item of a ribbon group.</summary>
        internal bool IsInGroup => OwnerItem is RibbonGroup;

        /// <summary>Gets whether the element is in a tool bar of a group.</summary>
        internal bool IsInToolBar => OwnerItem is RibbonToolBar;
        internal bool IsToolBarMode => IsInToolBar;
        internal bool IsToolBarSubitem => IsInToolBar;

        /// <summary>Gets whether the element is in the configuration tool bar at the right of the tabs.</summary>
        internal bool IsInConfigToolBar => Parent is RibbonToolBarElement;
        internal bool IsInHeaderToolBar => IsInConfigToolBar;

        /// <summary>Gets whether the element is in the top tool bar of the caption.</summary>
        internal bool IsInCaptionToolBar => OwnerItem is RibbonTopToolBar;

        /// <summary>Gets whether the element is an item of the status bar.</summary>
        internal bool IsInStatusBar => RibbonControl is C1StatusBar;

        /// <summary>Gets whether the element stands directly in a pane of the status bar.</summary>
        internal bool IsStatusBarItem => IsInStatusBar && (OwnerItem == null || OwnerItem is C1StatusBar);
        internal bool MouseActived => IsStatusBarItem;

        /// <summary>Gets whether the element is an item of a drop-down menu (not the application menu).</summary>
        internal bool IsInRibbonMenu => OwnerItem is RibbonDropDownBase && !IsInAppMenu;
        internal bool @as => IsInRibbonMenu;

        /// <summary>Gets whether the element is in the application menu.</summary>
        internal bool IsInAppMenu => OwnerChainHas<RibbonApplicationMenu>();
        internal bool IsAppMenuMode => IsInAppMenu || IsInBackstageView; // and the backstage's rows (XRibbonButton's second app menu branch)
        internal bool UseAppMenuColors => IsInAppMenu;

        /// <summary>Gets whether the element is in a sub-menu of the application menu (the right pane).</summary>
        internal bool InApplicationMenuMoreSubItems => IsInAppMenu && !(OwnerItem is RibbonApplicationMenu);

        /// <summary>Gets whether the element is a button at the bottom of the application menu.</summary>
        internal bool MenuButtonMode => OwnerItem is RibbonApplicationMenu && GetParent<ColumnPanel>() == null;

        /// <summary>Gets whether the element is an item of the list in the application menu's right pane.</summary>
        internal bool IsListItemMode => OwnerItem is RibbonApplicationMenu && GetParent<ColumnPanel>() != null;
        internal bool IsInListItem => IsListItemMode;

        /// <summary>Gets whether the element is in the backstage view, not as a row of its left pane (styled as the app menu's rows).</summary>
        internal bool IsBackStageViewItem => IsInBackstageView && GetParent<ColumnPanel>() == null;
        internal bool IsBackStageViewMode => IsBackStageViewItem;

        /// <summary>Gets whether the element is an option of a combo box.</summary>
        internal bool ParentIsComboBox => OwnerItem is RibbonComboBox;
        internal bool ComboItem => ParentIsComboBox;

        /// <summary>Gets whether the element is in the overflow ("more") menu of a collapsed tool bar.</summary>
        internal bool IsInMoreMenu => GetParent<CollapsibleGroupElement>() != null && HostChildPanel != null;

        /// <summary>Gets whether the element is in the popup of a collapsed group.</summary>
        internal bool IsInGroupPopup => IsInGroup && HostChildPanel != null;
        /// <summary>
        /// A popup whose element is not a group item, for example a menu or a gallery drop-down.
        /// </summary>
        internal bool IsContentSupplyPane => HostChildPanel != null && !IsInGroup;
        internal bool IsInToolValueItem => OwnerItem is RibbonToggleGroup;

        /// <summary>Gets whether the element is in a contextual tab group's header.</summary>
        internal bool IsContextualGroupHeaderMode => GetParent<XRibbonContextualTabGroup>() != null;

        /// <summary>Gets whether the element stands in a group, a tool bar, the QAT or the status bar.</summary>
        internal bool IsTopLevelButton => IsInGroup || IsInToolBar || IsInQuickAccessToolBar || IsStatusBarItem || IsInConfigToolBar;
        internal bool TopLevel => IsTopLevelButton;

        /// <summary>Gets whether the element is laid out as a medium button (simplified view of the ribbon).</summary>
        internal bool IsMediumButton => (IsInGroup || IsInToolBar) && IsSimplifiedMode;

        /// <summary>Gets whether the element uses the height of a large button.</summary>
        internal bool UsesLargeButtonHeight => IsInGroup && !IsMediumButton;

        /// <summary>Gets whether the element spreads its contents in a tool bar or status bar row.</summary>
        internal bool SpreadsContents => IsInToolBar || IsInConfigToolBar;

        /// <summary>Gets whether the element is hidden (its item is not visible).</summary>
        internal bool IsHidden => _ribbonItem != null && !_ribbonItem.Visible;
        /// <summary>
        /// Hidden items stay in the layout in design mode, so they can still be picked and dragged.
        /// </summary>
        internal bool KeepInLayout => !IsHidden || DesignMode;
        internal bool IsVisibleElement => Visible && !IsHidden;

        /// <summary>Gets whether the image is drawn mirrored (right-to-left layout).</summary>
        internal bool IsImageFlipped => _imageFlipped || ActualRightToLeft && !IsHostedInQAT;

        /// <summary>Gets or sets the item's image flag set by its settings.</summary>
        internal bool FlipImageSetting { get => _imageFlipped; set { _imageFlipped = value; SetDirty(true, true); } }

        /// <summary>Gets whether the ribbon is laid out right to left.</summary>
        internal bool ActualRightToLeft => RibbonControl != null && RibbonControl.Rtl;

        /// <summary>Gets whether the element uses the small image.</summary>
        internal bool UseSmallImage => !UsesLargeButtonHeight || (_usedSizing & GroupSizing.SmallToCG) != 0;
        internal bool HideDefaultImage => IsInRibbonMenu || IsInAppMenu;
        internal bool ForceImage => IsHostedInQAT;

        /// <summary>Gets whether the title bar of the ribbon form shows the element (QAT in the caption).</summary>
        internal bool IsShownInFormCaption => GetParent<XRibbonQat>() is XRibbonQat q && !q.IsQatShown && C1RibbonForm != null;

        /// <summary>Gets whether the element is hot with the mouse over a child form (MDI child buttons).</summary>
        internal bool IsInMdiChildForm => HostControl != null && HostControl.FindForm() is Form f && f.IsMdiChild;

        /// <summary>Gets whether the element is an item of a drop-down menu (its own drop-down opens beside it, as a sub-menu).</summary>
        internal bool IsDropDown => IsInMenu;

        /// <summary>Gets whether a control host element can show its control in place.</summary>
        internal bool CanShowOnPanel => !IsHostedInQAT && (HostChildPanel == null || IsInRibbonMenu);

        /// <summary>Gets whether the element is shown in the compact (image only) layout of a tool bar.</summary>
        internal bool CompactMode => IsInCaptionToolBar;

        /// <summary>Gets whether the menu shows the panel of the menu buttons (the application menu's bottom row).</summary>
        internal bool IsShowMenuButtonPanel => IsInAppMenu && MenuButtonMode;

        /// <summary>Gets whether the image follows the hot state of the element (menu items).</summary>
        internal bool TracksImageHot => IsMenuItemLayout || IsAppMenuItemLayout || IsAppSubMenuItemLayout;

        /// <summary>Gets whether the element keeps the keyboard focus when Escape closes its popup.</summary>
        internal bool KeepsFocusOnEscape => ParentIsComboBox;

        /// <summary>Gets whether the element or the item is activated (visible and enabled in its group).</summary>
        internal bool IsItemActivated => Visible && IsEnabled && _active;

        // Other names the element classes use for the places above.
        internal bool IsHostedInAppMenu => IsInAppMenu;
        internal bool IsHostedInApp => IsInAppMenu;
        internal bool IsAppMenu => IsInAppMenu;
        internal bool IsApplicationSubmenuInner => InApplicationMenuMoreSubItems;
        internal bool IsHostedInGroup => IsInGroup;
        internal bool IsInRibbonGroup => IsInGroup;
        internal bool IsContainedInGroup => IsInGroup;
        internal bool IsHostedInToolBar => IsInToolBar;
        internal bool IsHostedInConfigToolBar => IsInConfigToolBar;
        internal bool IsConfigToolBarItem => IsInConfigToolBar;
        internal bool IsInFormToolBar => IsInCaptionToolBar;
        internal bool IsInQuickAccess => IsInQuickAccessToolBar;
        internal bool IsInQat => IsInQuickAccessToolBar;
        internal bool IsInMenu => IsInRibbonMenu || IsInAppMenu;
        internal bool IsInDropDownMenu => IsInRibbonMenu;
        internal bool IsInQuickAccessOrMenu => IsHostedInQAT || IsInMenu;
        internal bool IsInDropDownGallery => OwnerItem is RibbonGallery;
        internal bool IsInDropDownGroup => IsInGroupPopup;
        internal bool IsInMorePane => IsInMoreMenu;
        internal bool IsInItemContainer => OwnerItem is RibbonItemContainer;
        internal bool IsHostedInFloatingForm => HostChildPanel != null;
        internal bool IsInPopupForm => HostChildPanel != null;
        internal bool IsInBackstageView => OwnerChainHas<C1BackstageView>();
        internal bool IsInPopupOutsideMenu => HostChildPanel != null && !IsInMenu;

        internal RibbonLayoutPanel RootElement => RibbonRootPanel;
        internal int Top => Bounds.Top;
        internal int Left => Bounds.Left;

        /// <summary>Gets or sets whether the element uses the styles of the status bar.</summary>
        internal bool UseStatusBarElementStyles { get; set; }

        // The names RibbonIconItem uses for the places, to pick the background its monochrome icons stand on.
        internal bool Ribbon_IsHostedInGroupPopup => IsInGroupPopup;
        internal bool Ribbon_IsHostedInGroup => IsInGroup && !IsInGroupPopup;
        internal bool Ribbon_IsHostedInQuickAccessToolBar => IsInQuickAccessToolBar;
        internal bool Ribbon_IsHostedInTitleBar => IsShownInFormCaption || IsInCaptionToolBar;
        internal bool Ribbon_IsHostedInContextHeader => IsContextualGroupHeaderMode;
        internal bool Ribbon_IsHostedInStatusBar => IsInStatusBar;
        internal bool Ribbon_IsHostedInConfigToolBar => IsInConfigToolBar;
        internal bool Ribbon_IsHostedInDropDown => IsInMenu;
        internal bool Ribbon_IsHostedInSplitButtonDropDown => OwnerItem is RibbonSplitButton;
        internal bool Ribbon_IsHostedInButtonGroupDropDown => IsInMoreMenu;
        internal bool Ribbon_IsHostedInGallery => IsInDropDownGallery;
        internal bool Ribbon_IsHostedInLabel => Parent is RibbonItemElement;

        /// <summary>Gets whether the item's properties may be changed now (not while it is shown as a QAT copy).</summary>
        internal bool CanChangeProperties() => QATItem == null;

        /// <summary>The item's collection changed: the element lays itself out again.</summary>

        /// <summary>Gets whether the QAT holding the element is in a drop-down (its overflow pane).</summary>
        internal bool IsInQatDropDown => IsHostedInQAT && HostChildPanel != null;

        /// <summary>Gets whether the QAT window holding the element is not the active window.</summary>
        internal bool IsInactiveQatWindow => IsHostedInQAT && HostControl != null && Form.ActiveForm != HostControl.FindForm();

        /// <summary>Gets whether the ribbon shows its simplified (one row) view.</summary>
        internal bool IsSimplifiedMode => RibbonRootPanel != null && RibbonRootPanel.IsSimplifiedView;
        internal bool IsMediumSize => IsMediumButton;

        /// <summary>Gets or sets whether the item stays visible in the simplified view.</summary>
        internal bool IsVisibleInSimplifiedMode { get; set; } = true;
        internal bool IsVisibleInSimplified => IsVisibleInSimplifiedMode;

        /// <summary>Gets whether the form of the ribbon is inactive (its caption items use the inactive hot colours).</summary>
        internal bool IsFormColorStrong => HostControl?.FindForm() is Form f && Form.ActiveForm != f;

        /// <summary>Gets whether a change of the item needs a new layout of the ribbon (not only a repaint).</summary>
        internal bool ChangeNeedsRibbonLayout => IsInGroup || IsInToolBar || IsInQuickAccessToolBar;

        /// <summary>Gets whether the element shows a selected item (combo boxes).</summary>
        internal virtual bool HasSelectedItem => false;

        /// <summary>Gets the style set of the ribbon.</summary>
        internal XStyleSet StyleSet => RibbonControl?.XStyleSet;

        #endregion

        #region settings kept by the shared item

        /// <summary>Gets or sets the group sizings the item supports.</summary>
        internal SupportedGroupSizing SupportedGroupSizings
        {
            get => _supportedSizing;
            set
            {
                if (_supportedSizing != value)
                {
                    _supportedSizing = value;
                    // A new layout is requested only on a real change. Setting the same value
                    // again costs nothing.
                    SetDirty(true, true);
                }
            }
        }


        /// <summary>Gets or sets the description text (under the label of application menu items).</summary>
        internal string DescriptionText
        {
            get => _label;
            set
            {
                // Null is stored as an empty string. The getters then never return null, and the
                // change check compares like with like.
                value = value ?? string.Empty;
                if (_label != value)
                {
                    _label = value;
                    WidthLayoutIsDirty();
                }
            }
        }
        internal string Description => _label;
        internal string _description => _label;

        /// <summary>Gets or sets whether the item is active (its group shows it).</summary>
        internal bool IsItemActive { get => _active; set { _active = value; Invalidate(); } }

        /// <summary>Gets or sets whether the item can be resized by its user.</summary>
        internal bool IsUserResizable { get => _resizable; set => _resizable = value; }

        /// <summary>Gets or sets whether the item collapses in a narrow group.</summary>
        internal bool IsCollapsible { get => _collapsible; set { _collapsible = value; SetDirty(true, true); } }

        /// <summary>Gets or sets the key tip of the item (the keys that activate it when the key tips show).</summary>
        internal string KeyTipText { get; set; } = string.Empty;
        /// <summary>
        /// Null is stored as an empty string, so TextOfQATButton can read the Length without a null
        /// check.
        /// </summary>
        internal string XKeyTip { get => KeyTipText; set => KeyTipText = value ?? string.Empty; }

        /// <summary>Gets or sets whether the element's tooltip shows its value.</summary>
        internal bool SetValueTipSupported { get => _valueTipSupported; set => _valueTipSupported = value; }

        /// <summary>Gets or sets whether the tooltip was set by the group sizing (text hidden).</summary>
        internal bool IsTooltipByGroupSizing { get; set; }

        /// <summary>Gets or sets the tooltip text.</summary>
        internal virtual string ToolTip
        {
            get => _toolTip;
            // Null becomes an empty string, as for the description.
            set => _toolTip = value ?? string.Empty;
        }

        string IToolTipElement.ToolTipText => GetToolTip();

        /// <summary>Gets or sets how image and text are placed.</summary>
        internal virtual TextImageRelation TextImageRelation
        {
            get => _textImageRelation;
            set
            {
                if (_textImageRelation != value)
                {
                    _textImageRelation = value;
                    WidthLayoutIsDirty();
                }
            }
        }

        /// <summary>Gets or sets whether the element is laid out vertically (large button).</summary>
        internal virtual bool IsVertical
        {
            get => _isVertical;
            set => _isVertical = value;
        }

        /// <summary>Gets or sets whether the element is collapsed (its contents hidden).</summary>
        internal virtual bool Collapsed { get; set; }

        /// <summary>Gets whether the width of the element does not depend on its contents.</summary>
        internal virtual bool HasFixedWidth => false;

        /// <summary>Gets whether the element sizes itself to its contents.</summary>
        internal virtual bool IsAutoSized => !HasFixedWidth;

        /// <summary>Gets whether the element shows an icon.</summary>
        internal virtual bool ShowsIcon => false;

        /// <summary>Gets or sets whether the element currently has the menu item layout.</summary>
        internal bool IsMenuItemLayout { get; set; }

        internal bool IsAppMenuItemLayout { get; set; }

        internal bool IsAppSubMenuItemLayout { get; set; }

        internal bool IsStatusBarItemLayout { get; set; }
        internal bool IsMenuLayout { get => IsMenuItemLayout; set => IsMenuItemLayout = value; }
        internal bool IsLargeMenuLayout { get => IsAppMenuItemLayout; set => IsAppMenuItemLayout = value; }
        internal bool IsStatusLayout { get => IsStatusBarItemLayout; set => IsStatusBarItemLayout = value; }

        /// <summary>Gets whether the element is laid out as an item of a drop-down menu.</summary>
        internal bool IsDropDownContext => IsInMenu;

        /// <summary>Gets whether the pressed image (rather than the normal one) is shown.</summary>
        internal bool ShowPressedImage => IsPressed;

        internal bool ImageScalingEnabled => AllowImageScaling;

        /// <summary>Lays the element out again after a change of its content.</summary>
        internal void UpdateLayout() => WidthLayoutIsDirty();
        internal void RefreshLayout() => WidthLayoutIsDirty();

        /// <summary>Gets or sets whether the text waits for the next layout to be wrapped on two lines.</summary>
        internal bool IsTextPendingForWrapping { get; set; }

        /// <summary>Gets or sets whether the element is a toggle item (its pressed state stays).</summary>
        internal bool IsToggleItem { get; set; }

        /// <summary>Gets or sets whether a tool bar shows all its items, none of them in the overflow menu.</summary>
        internal bool ForceFullView { get; set; }

        #endregion

        #region group sizing and styles

        /// <summary>Gets the sizing of the group the element was last laid out for.</summary>
        internal GroupSizing UsedSizing => _usedSizing;
        internal GroupSizing CurrentGroupSizing => _usedSizing;
        internal GroupSizing _groupSizing => _usedSizing;
        internal GroupSizing _GroupSize => _usedSizing;
        internal SupportedGroupSizing _supportedGroupSizing => _supportedSizing;

        /// <summary>
        /// Lays the element out for a sizing of its group; returns whether the element changed. The base
        /// remembers the sizing and applies the style set again.
        /// </summary>
        internal virtual bool ApplyGroupSizing(GroupSizing sizing, XStyleSet styleSet)
        {
            // The same sizing again changes nothing and returns false, so no new layout is
            // requested.
            if (_usedSizing == sizing)
                return false;
            _usedSizing = sizing;
            SetDirty(true, true);
            return true;
        }

        /// <summary>Lays the element out for a sizing of its group with the ribbon's current style set.</summary>
        internal bool ApplyGroupSizing(GroupSizing sizing) => StyleSet != null && ApplyGroupSizing(sizing, StyleSet);

        internal void LayoutButtonByGroupSizing(GroupSizing sizing) => ApplyGroupSizing(sizing);

        /// <summary>Sets the sizing of the group that holds the element.</summary>
        internal void ChangeParentGroupSizing(GroupSizing sizing)
        {
            XRibbonGroup group = GetParent<XRibbonGroup>();
            if (group != null)
                group.Sizing = sizing;
        }

        // The names the element classes override for "apply the style set": each one hands on to the next,
        // so an override of any of them that calls its base runs the rest.

        /// <summary>Applies the ribbon's style set to the element.</summary>
        internal virtual void ApplyStyleSet(XStyleSet styleSet) => ApplyStyle(styleSet);

        internal virtual void ApplyStyle(XStyleSet styleSet) => ApplyStyles(styleSet);

        internal virtual void ApplyStyles(XStyleSet styleSet) => ApplyStyleCore(styleSet);

        /// <summary>The end of the chain: the element is laid out and drawn again with the new styles.</summary>
        internal virtual void ApplyStyleCore(XStyleSet styleSet)
        {
            // Marks the element for layout before the repaint, so it is drawn with the sizes of
            // the new styles.
            SetDirty(true, true);
            Invalidate();
        }

        internal void SetStyle(XStyleSet styleSet) => ApplyStyleSet(styleSet);

        /// <summary>Applies the current style set of the ribbon.</summary>
        public virtual void ApplyStyle()
        {
            // Does nothing while the element has no ribbon control or the control has no style
            // set.
            XStyleSet ss = RibbonControl?.XStyleSet;
            if (ss != null)
                ApplyStyleSet(ss);
        }

        /// <summary>Applies the style set again and repaints (after an item property changed).</summary>
        internal void Refresh()
        {
            ApplyStyle();
            Invalidate();
        }
        internal void UpdateSettings() => Refresh();
        internal void PerformUpdate() => Refresh();

        internal virtual void RefreshContent() => Refresh();

        internal virtual void ApplySmallIconSize() => UpdateIconSize();

        internal virtual void UpdateIconSize() => SetDirty(true, true);

        internal void UpdateImageSize() => UpdateIconSize();

        /// <summary>Marks the width of the element and of its ancestors for a new layout.</summary>
        internal void WidthLayoutIsDirty()
        {
            SetDirty(true, true);
            Invalidate();
        }

        /// <summary>Repaints the parent element (a hot change that changes the look of the parent).</summary>
        internal void InvalidateParent()
        {
            // Without a parent, the element repaints itself instead.
            if (Parent != null)
                Parent.Invalidate();
            else
                Invalidate();
        }

        /// <summary>Sets whether the width and height of the element follow its contents.</summary>
        internal void SetAutoSize(bool autoWidth, bool autoHeight)
        {
            AutoWidth = autoWidth;
            AutoHeight = autoHeight;
        }
        internal void InitializeOptions(bool autoWidth, bool autoHeight) => SetAutoSize(autoWidth, autoHeight);

        /// <summary>Renews the layout of the element; returns whether it was dirty.</summary>
        internal bool LayoutIfDirty()
        {
            // The flag is read before Layout runs, so the result tells whether a layout took
            // place.
            bool dirty = IsDirty;
            if (dirty)
                Layout();
            return dirty;
        }
        internal bool ResetClip() => LayoutIfDirty();

        #endregion

        #region text and images

        /// <summary>
        /// Never null: an element without an item, or an item without a label, gives an empty text.
        /// </summary>
        internal virtual string GetPlainText() => _ribbonItem?.TextLabel ?? string.Empty;
        internal virtual string GetTextValue() => GetPlainText();
        internal virtual string GetDescriptionValue() => _label;
        internal virtual string GetToolTip() => ToolTip;
        /// <summary>
        /// Gets the key tip of the element: its number in the QAT, else its key tip text, else the letter after
        /// '&amp;' in its text.
        /// </summary>
        internal string TextOfQATButton()
        {
            if (IsInQuickAccessToolBar && Parent != null)
            {
                int n = 0;
                // Children that are not XRibbonElement, or are hidden, do not take a number.
                foreach (Element e in Parent.Children)
                {
                    if (e.Visible && e is XRibbonElement)
                        n++;
                    if (e == this)
                        return n < 10 ? n.ToString() : "0" + (n - 9).ToString("X");
                }
            }
            // The QAT number has already been used above, so an explicit key tip applies only
            // outside the QAT, or when the element has no parent.
            if (KeyTipText.Length > 0)
                return KeyTipText;
            string text = GetPlainText();
            int i = text.IndexOf('&');
            // Returns the upper-cased character after the first '&'. An '&' as the last character,
            // or none at all, gives an empty key tip.
            return i >= 0 && i < text.Length - 1 ? char.ToUpperInvariant(text[i + 1]).ToString() : string.Empty;
        }

        /// <summary>Gets the image the element shows (for the QAT customization menu).</summary>
        internal virtual Image GetIconImage() => null;

        /// <summary>Gets the bounds of the text (the part to repaint when the hot state changes).</summary>
        public virtual Rectangle GetTextRect(XView xView) => xView.GetBounds(this);

        /// <summary>Gets the bounds of the label (the text by default).</summary>
        public virtual Rectangle GetLabelRect(XView view) => GetTextRect(view);

        public virtual bool SupportsImageProperty() => false;
        internal virtual bool SupportsTextWrap() => false;
        internal virtual bool SupportsCustomDraw() => false;

        #endregion

        #region QAT and drag and drop

        /// <summary>Gets whether the item can be added to the QAT.</summary>
        public virtual bool CanBeAddedToQat => !IsHostedInQAT && !DesignMode;

        internal virtual bool IsQatEligible() => CanBeAddedToQat;

        /// <summary>Gets whether the element can be dragged at design time.</summary>
        public virtual bool IsDraggable => true;

        /// <summary>Gets whether a dragged element can be dropped here.</summary>
        public virtual bool CanAcceptDrop(XRibbonElement dragElement) => false;

        internal virtual bool IsSelectable() => Visible && IsEnabled;

        #endregion

        #region actions and popups

        /// <summary>Raised when the element runs its action (before the item's own click).</summary>
        internal event EventHandler Click;

        /// <summary>Prepares an action of the element: closes the popups that host it and raises <see cref="Click"/>.</summary>
        internal virtual void PrepareAction()
        {
            // Toggle items leave the popup open, so that several of them can be switched in a row.
            // Any other item closes the popup before Click is raised.
            if (HostChildPanel != null && !IsToggleItem)
                HostChildPanel.CloseWithElement(this);
            Click?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs the action of the element (clicks it).</summary>
        internal virtual void ExecuteDefaultAction() => PrepareAction();

        /// <summary>Activates the element from the keyboard (key tip or Enter).</summary>
        internal virtual void HandleActivation()
        {
            // A disabled element does not take the focus, and nothing else happens.
            if (IsEnabled)
                Focus();
        }

        /// <summary>Selects the tab that holds the element.</summary>
        internal virtual void ActivateTab()
        {
            // The tab is reached through the model: the group's item is owned by the tab's item.
            // Elements outside a group, or on a status bar, select nothing.
            XRibbonTab tab = GetParent<XRibbonGroup>()?.RibbonItem?.Owner?.ThisElement as XRibbonTab;
            if (tab != null && RibbonControl is C1Ribbon ribbon)
                ribbon.Root.SelectedTab = tab;
        }

        /// <summary>Gets the screen location of the key tip (of the given size) of the element at the given screen bounds.</summary>
        internal Point AlignToParentBottomLeft(Size size, Rectangle bounds) => GetGlyphLocation(size, bounds);
        internal Point GetDropDownLocation(Size size, Rectangle bounds) => GetGlyphLocation(size, bounds);

        /// <summary>Places a key tip at the bottom-left corner of the element (bottom-right right to left), half out of it.</summary>
        internal virtual Point GetGlyphLocation(Size size, Rectangle bounds)
        {
            // The tip is aligned to the left edge, or to the right edge right to left. Its
            // vertical centre sits on the bottom edge. For example, a tip 20 high on bounds with
            // Bottom 100 gets y = 90, half inside the element.
            int x = ActualRightToLeft ? bounds.Right - size.Width : bounds.Left;
            return new Point(x, bounds.Bottom - size.Height / 2);
        }

        /// <summary>Gets the key tip of the element (the subclasses give theirs).</summary>
        internal virtual string GetCommandKey() => TextOfQATButton();

        /// <summary>Shows the ribbon's context menu for the item (add to QAT, minimize...).</summary>
        internal virtual void OnShowContextMenu(MouseEventArgs e)
        {
            // No menu at design time, on a status bar, or before the element has a host control.
            // The point is the mouse location turned into screen coordinates.
            if (RibbonControl is C1Ribbon ribbon && HostControl != null && !DesignMode)
                ribbon.ShowContextMenu(HostControl.PointToScreen(e.Location), _ribbonItem as RibbonItem);
        }

        /// <summary>Right button pressed over the element.</summary>

        /// <summary>Right button released over the element: shows the context menu.</summary>

        internal void OnMouseDownRClick(MouseEventArgs e)
        {
            _rightDown = true;
        }

        internal void OnMouseUpRClick(MouseEventArgs e) => ProcessRightButtonUp(e);

        private bool _rightDown;

        internal void ProcessRightButtonUp(MouseEventArgs e)
        {
            // A menu shows only when the right button also went down over this element, so a
            // release dragged in from elsewhere shows nothing. Clearing the flag first means one
            // press shows at most one menu.
            if (_rightDown)
            {
                _rightDown = false;
                OnShowContextMenu(e);
            }
        }
        internal void MaintainTaskList(MouseEventArgs e) => ProcessRightButtonUp(e);

        /// <summary>Left button pressed: takes the keyboard focus away from a hosted editor.</summary>
        internal void MarkLeftButtonDown()
        {
            RibbonControl?.EnsureMouseEntered();
            _mouseDown = true;
        }

        private bool _mouseDown;

        /// <summary>Gets whether a mouse button went down over the element and is still down.</summary>
        internal bool IsMouseDown() => _mouseDown && Control.MouseButtons != MouseButtons.None;

        /// <summary>Gets whether the application has the focus (or, with <paramref name="anyWindow"/>, any window).</summary>
        // a form of the application is active; under Mono with no window manager none is, but one holds the focus
        internal bool ApplicationHasFocus(bool anyWindow) =>
            Form.ActiveForm != null || anyWindow || System.Linq.Enumerable.Any(System.Linq.Enumerable.OfType<Form>(Application.OpenForms), f => f.ContainsFocus);

        /// <summary>Captures the mouse for the host control.</summary>
        internal void Capture()
        {
            // Does nothing until the element has a host control.
            if (HostControl != null)
                HostControl.Capture = true;
        }

        /// <summary>Stops a delayed popup of the element.</summary>
        internal void CancelShowingPopup() => (this as XRibbonDropDownBase)?.CloseDropDown();

        #endregion

        #region state

        /// <summary>Raised when the hot state changes.</summary>
        internal event EventHandler HotChanged;

        /// <summary>Raised when the hot, pressed, enabled or visible state changes.</summary>
        internal event EventHandler StateChanged;

        /// <summary>Raised when the visibility changes.</summary>
        internal event EventHandler VisibleChanged;

        internal event EventHandler GotFocus;

        /// <summary>Called when the hot state changes: raises <see cref="HotChanged"/>.</summary>
        internal virtual void OnHotStateChanged() => HotChanged?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// Raises HotChanged even when the hot state did not change.
        /// </summary>
        internal void SetHotState(bool hot) { IsHot = hot; OnHotStateChanged(); }

        /// <summary>
        /// Clears both states without raising HotChanged.
        /// </summary>
        internal virtual void ClearHotState()
        {
            IsHot = false;
            IsPressed = false;
        }

        /// <summary>
        /// Raises <see cref="StateChanged"/>, and <see cref="VisibleChanged"/> when the visibility changed
        /// (<paramref name="oldFlags"/> are the flags before the change, as the element classes read them; they
        /// call <see cref="OnHotStateChanged"/> themselves, or their button part does).
        /// </summary>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            // The old flags hold Hidden, but Visible is the new state. So the visibility changed
            // exactly when the element is visible now and was hidden before, or is hidden now and
            // was visible before. For example, old Hidden set and Visible true gives true == true,
            // so the event is raised.
            if (Visible == ((oldFlags & ElementFlags.Hidden) != 0))
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseGotFocus(EventArgs e) => GotFocus?.Invoke(this, e);

        public override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            RaiseGotFocus(e);
        }

        /// <summary>Gets whether the element may be shown in accessibility when it is not visible (hidden group items).</summary>
        internal bool IsAccessibleWhenHidden => _hidedInFull || IsInListItem;

        /// <summary>Sets whether the element is a panel that lays out other elements and whether it stays in the layout while hidden in the full view.</summary>
        internal void SetFlags(bool isLayoutPanel, bool hidedInFull)
        {
            _isLayoutPanel = isLayoutPanel;
            _hidedInFull = hidedInFull;
        }

        // Keyboard navigation in popups marks an element hot or pressed as the mouse would.
        internal static void SetHot(Element element, bool value)
        {
            // A null element is ignored.
            if (element != null)
                element.IsHot = value;
        }
        internal static void SetState(Element element, bool value) => SetHot(element, value);
        internal static void SetElementIsHot(Element element, bool value) => SetHot(element, value);

        internal static void UpdateButtonState(Element element, bool pressed)
        {
            if (element != null)
            {
                // Hot follows pressed, so releasing also clears the hot state.
                element.IsPressed = pressed;
                element.IsHot = pressed;
            }
        }
        internal static void SetPressedState(Element element, bool pressed) => UpdateButtonState(element, pressed);

        /// <summary>Releases what the elements of a closing popup view hold for it (their accessibility objects).</summary>
        internal static void UnregisterNotification(DropDownForm.PopupView popup)
        {
            // A popup without an element releases nothing.
            if (popup.Element != null)
                Release(popup.Element);
        }

        /// <summary>
        /// Walks the whole subtree of the popup. Elements that are not XRibbonElement are only
        /// passed through to reach their children.
        /// </summary>
        private static void Release(Element e)
        {
            if (e is XRibbonElement x)
                x._accObject = null;
            if (e.HasChildren)
                foreach (Element c in e.Children)
                    Release(c);
        }

        #endregion

        #region accessibility

        /// <summary>Sets whether the element is announced as a menu item (in menus) or as a push button.</summary>
        internal void AccessibleRoleChanged(bool button, bool menuItem)
        {
            // A menu item wins over a button. When neither flag is set the element is announced as
            // a grouping.
            _accRole = menuItem ? AccessibleRole.MenuItem : button ? AccessibleRole.PushButton : AccessibleRole.Grouping;
        }

        /// <summary>
        /// Created on first use and kept. Dispose and Release drop it, so the next read builds a
        /// new object for the same element.
        /// </summary>
        protected virtual AccessibleObject AccObject => _accObject ?? (_accObject = new ButtonAccessibleObject(this));
        protected virtual AccessibleRole AccRole => _accRole;
        /// <summary>
        /// The mnemonic markers are removed, so a screen reader does not read the '&amp;'.
        /// </summary>
        protected virtual string AccName => UiHelper.RemoveMnemonics(GetPlainText());
        /// <summary>Gets or sets the accessible value (none by default: setting it does nothing).</summary>
        protected virtual string AccValue { get => string.Empty; set { } }
        /// <summary>
        /// No default action is announced while the element is disabled.
        /// </summary>
        protected virtual string AccDefaultAction => IsEnabled ? "Press" : string.Empty;
        protected virtual ArrayList AccChildren => null;

        protected virtual AccessibleStates AccState
        {
            get
            {
                AccessibleStates s = AccessibleStates.None;
                if (!IsEnabled)
                    s |= AccessibleStates.Unavailable;
                if (!IsVisible)
                    s |= AccessibleStates.Invisible;
                if (IsHot)
                    s |= AccessibleStates.HotTracked;
                if (IsPressed)
                    s |= AccessibleStates.Pressed;
                if (Focusable)
                    s |= Focused ? AccessibleStates.Focusable | AccessibleStates.Focused : AccessibleStates.Focusable;
                return s;
            }
        }

        protected virtual void DoAccDefaultAction()
        {
            // A hidden element runs its action only when it counts as accessible while hidden. A
            // disabled element never runs it.
            if (IsEnabled && (IsVisible || IsAccessibleWhenHidden))
                ExecuteDefaultAction();
        }

        /// <summary>Gets the name of the element for UI Automation.</summary>
        public override string UiaName => AccName;

        Element IAccessibleElement.Element => this;
        AccessibleObject IAccessibleElement.AccessibilityObject => AccObject;
        AccessibleRole IAccessibleElement.AccessibleRole => AccRole;
        string IAccessibleElement.Name => AccName;
        string IAccessibleElement.Value { get => AccValue; set => AccValue = value; }
        AccessibleStates IAccessibleElement.AccessibleStates => AccState;
        ArrayList IAccessibleElement.ChildItems => AccChildren;
        /// <summary>
        /// The interface's description is the default action text ("Press"), not the item's
        /// description text.
        /// </summary>
        string IAccessibleElement.Description => AccDefaultAction;
        void IAccessibleElement.PerformDefaultAction() => DoAccDefaultAction();
        /// <summary>
        /// Selecting through accessibility is the same as activating from the keyboard: it only
        /// focuses the element.
        /// </summary>
        void IAccessibleElement.Select() => HandleActivation();

        #endregion
    }
}
