/*
 * Implements the ribbon control, which owns tabs, contextual tab groups, the application menu,
 * backstage view, QAT and three toolbars, and draws them through an element tree that Root builds
 * on demand. Setters and host callbacks set pending restyle, theme, view-mode and layout flags,
 * and ApplyThemeOnTheFly consumes them either at once or at the next paint; nested
 * BeginUpdate/EndUpdate calls defer this until the count returns to zero. Layout caches each
 * group's width per sizing, then shrinks groups and tab gaps to fit the parent. It also loads and
 * saves XML, routes shortcuts and key tips, places tooltips and answers hit tests for a hosting
 * form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon.Localization;
using C1.Win.SuperTooltip;
using C1.Win.Themes.Shared;
using C1.Win.Util;

namespace C1.Win.Ribbon
{
    [Designer("C1.Win.Ribbon.Design.C1RibbonDesigner")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1Ribbon), "C1Ribbon.png")]
    [C1Description("C1Ribbon", "Organizes related commands into tabs and groups.")]
    [ProvideProperty("ShowInQat", typeof(RibbonItem))]
    [DefaultEvent("RibbonEvent")]
    [ComVisible(true)]
    public class C1Ribbon : XView, IRibbonFormHost, IRibbonControl, ISupportDpi, ISupportDeserialization, IRibbonItem, IPopupManager, ISupportInitialize, IExtenderProvider, IRibbonKeyboardHost, ISupportUia, ISupportUiaContainer, IC1ThemeControl
    {
        #region Window messages

        /// <summary>
        /// Standard Win32 message codes and the window-long index used by WndProc,
        /// BeginUpdate/EndUpdate and the ancestor hook; HTSYSMENU is the hit-test result returned
        /// over the form icon.
        /// </summary>
        const int WM_SETREDRAW = 0x000B;
        const int WM_CLOSE = 0x0010;
        const int WM_ERASEBKGND = 0x0014;
        const int WM_GETOBJECT = 0x003D;
        const int WM_CONTEXTMENU = 0x007B;
        const int WM_NCHITTEST = 0x0084;
        const int WM_NCMOUSEMOVE = 0x00A0;
        const int WM_NCLBUTTONDOWN = 0x00A1;
        const int WM_NCLBUTTONUP = 0x00A2;
        const int WM_LBUTTONDOWN = 0x0201;
        const int GWLP_WNDPROC = -4;
        const int HTSYSMENU = 3;

        #endregion

        #region Fields

        bool _restrictedGroupSizing;
        /// <summary>
        /// Pending-work flags: _needUpdateRibbonStyle, _needRecalcLayout, _needReapplyTheme and
        /// _updateViewModeFlag are set by setters and callbacks, and each one is cleared only by
        /// ApplyThemeOnTheFly when it carries out that step.
        /// </summary>
        bool _needUpdateRibbonStyle;
        bool _needRecalcLayout;
        bool _needReapplyTheme;
        bool _updateViewModeFlag;
        /// <summary>
        /// Re-entrancy guard that is true while ApplyThemeOnTheFly runs, so an OnPaint or
        /// DoRedoLayout reached from inside it does not start it again.
        /// </summary>
        bool _applyThemePaintFlag;
        /// <summary>
        /// Set at the end of EndInit; OnParentChanged reads it to decide whether a ribbon created
        /// in code still needs its own BeginInit/EndInit pass.
        /// </summary>
        bool _initialized;
        bool _hideTabHeaderRow;
        bool _hideAppMenuWithTHR;
        /// <summary>
        /// True only while the ribbon is hidden because its parent is smaller than MinimumWidth or
        /// MinimumHeight; XViewUpdateSize shows the ribbon again and clears this when the parent
        /// grows back.
        /// </summary>
        bool _hiddenBecauseMinimumNotMet;
        bool _useFormNameSyntax;
        bool _allowMinimize;
        /// <summary>
        /// _minimized holds a requested Minimized value that could not be applied yet, and
        /// _needApplySavedMinimized marks it pending until ApplySavedMinimized runs while the
        /// ribbon is visible.
        /// </summary>
        bool _minimized;
        bool _needApplySavedMinimized;
        /// <summary>
        /// Root element tree; null until EnsureRibbonElement builds it and again after
        /// DisposeRibbonElement.
        /// </summary>
        RibbonLayoutPanel _ribbonElemInt;
        RibbonApplicationMenu _ribbonApplicationMenu;
        C1BackstageView _backstageView;
        RibbonQat _ribbonQat;
        RibbonConfigToolBar _ribbonConfigToolBar;
        RibbonTopToolBar _ribbonTopToolBar;
        RibbonBottomToolBar _ribbonBottomToolBar;
        /// <summary>
        /// The parent whose Resize and VisibleChanged events are subscribed; its client size minus
        /// padding is the width that layout fits into.
        /// </summary>
        Control _visibleParent;
        ViewMode _viewMode;
        RibbonStyle _ribbonStyle;
        ImageList _smIms;
        ImageList _lgIms;
        ImageList _mdIms;
        int _minimumWidth;
        int _minimumHeight;
        /// <summary>
        /// Index captured by StoreSelectedTabIndex, counted over regular tabs first and then over
        /// contextual tabs in group order.
        /// </summary>
        int _prevSelectedTabIndex;
        /// <summary>
        /// Nesting depth of BeginUpdate; any nonzero value makes _updating true and suppresses
        /// painting and layout. Dispose sets it very high so teardown never triggers them.
        /// </summary>
        int _updateSuppressionCount;
        /// <summary>
        /// m_watermarkImage is the caller's HeaderWatermark. _imgWatermark is a derived copy owned
        /// by this control, built by GetWatermark for _cachedWatermarkAlpha and disposed when
        /// either input changes.
        /// </summary>
        Image m_watermarkImage;
        Image _imgWatermark;
        int _cachedWatermarkAlpha;
        readonly IKeyInputHandler _keyTipHandlerHelper;
        bool _resizable;
        readonly PlainRowPanel _popupLayer;
        readonly RibbonTabAreaPanel _keyTipOverlay;
        readonly IRibbonPainter _renderer;
        RibbonUiaPeer _uiaRibbonPeer;
        bool _allowSimplifiedView = true;
        bool _showHeadersOfContextualGroups = true;
        /// <summary>
        /// Stored TabPopupWidth; -1 means no limit, and any other accepted value is at least 100.
        /// </summary>
        int _deviceTabPopupWidth = -1;
        /// <summary>
        /// Parallel lists: _shortcuts[i] is the key bound to _shortcutItems[i]. AddShortcut and
        /// RemoveShortcut keep both lists the same length and order.
        /// </summary>
        List<SharedItem> _shortcutItems = new List<SharedItem>();
        List<Keys> _shortcuts = new List<Keys>();
        HorizontalAlignment _captionAlignment = HorizontalAlignment.Center;
        int _altKeyPressDelay = 800;
        /// <summary>
        /// Native pointer to the static hook delegate, which HookToParentsFrameworkMessages
        /// installs as the window procedure of ancestor controls. The delegate lives in a static
        /// field, so it stays reachable while the type is loaded.
        /// </summary>
        readonly IntPtr _hookProcPointer = Marshal.GetFunctionPointerForDelegate<WndProcHook>(DelegateMainWindowMessage);

        #endregion

        #region Costructor

        /// <summary>
        /// Creates instance of C1Ribbon control
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public C1Ribbon()
        {
            C1.Util.Licensing.ProviderInfo.Validate(typeof(C1Ribbon), this);
            // The ribbon does not take focus by default (see Selectable) and paints its whole
            // surface double-buffered without a separate background erase.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, true);

            // Both minimums start at zero, so the ribbon is never auto-hidden for size until a
            // caller sets them.
            _minimumWidth = LogicalToDeviceUnits(0);
            _minimumHeight = LogicalToDeviceUnits(0);
            TabGap = LogicalToDeviceUnits(12);

            // Initializing stays true while the collections are built, so setters that check it
            // skip their layout work; it is cleared once construction is done.
            Initializing = true;
            CaptureF10Key = true;

            IsStyleDirty = true;
            SupportsKeyTips = true;
            AllowContextMenu = true;
            _allowMinimize = true;

            ScrollBars = ScrollBars.None;
            // BorderStyle, AutoSizeElement, AutoSize and Dock are set through base because the
            // public members of this class that hide or override them discard assignments.
            base.BorderStyle = BorderStyle.None;

            base.AutoSizeElement = AutoSizeElement.Height;

            base.AutoSize = true;
            base.Dock = DockStyle.Top;
            base.TabStop = false;
            base.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            ShowToolTips = true;
            // The built-in tooltip settings wrap InnerTooltip; ResubscribeTooltip moves the two
            // handlers below to any replacement tooltip.
            ToolTipSettings = new ToolTipSettings(InnerTooltip, this.Font);
            InnerTooltip.LinkClicked += tooltip_LinkClicked;
            InnerTooltip.Popup += InnerTooltip_Popup;
            // These collections are get-only for the control's life; Tabs and ContextualTabGroups
            // receive this ribbon as their owner.
            QatItemsHolder = new RibbonItemCollection(this, ItemListType.Items);
            ContextMenuItems = new RibbonItemCollection(this, ItemListType.ExtraItems);
            _popupLayer = new PlainRowPanel();
            _keyTipOverlay = new RibbonTabAreaPanel(this);
            Tabs = new RibbonTabCollection(this);
            ContextualTabGroups = new RibbonTabGroupCollection(this);
            _keyTipHandlerHelper = new KeyTipHandler(this);
            Initializing = false;
        }

        /// <summary>
        /// Settings object created once and never replaced; Load either reads it from a moreButton
        /// node or resets its tooltip, and Save always writes it.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MoreButton", "The properties of the more button from simplified view of ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public MoreButtonSettings MoreButton { get; } = new MoreButtonSettings();

        #endregion

        #region Disposing

        /// <summary>
        /// Moves the link-click and popup handlers from the old tooltip to the new one, so only the
        /// active tooltip reports back to this ribbon.
        /// </summary>
        protected override void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
        {
            oldTooltip.LinkClicked -= tooltip_LinkClicked;
            oldTooltip.Popup -= InnerTooltip_Popup;
            newTooltip.LinkClicked += tooltip_LinkClicked;
            newTooltip.Popup += InnerTooltip_Popup;
        }

        protected override void Dispose(bool disposing)
        {
            // Raising the suppression count first makes _updating true, so no paint, layout or
            // EndUpdate pass runs while parts are torn down.
            _updateSuppressionCount = 1000000;

            if (!IsDisposed)
            {
                // Setting Initializing also makes setters that check it skip layout work during
                // teardown.
                Initializing = true;

                if (disposing)
                {
                    // The key-tip handler, QAT, item lists and singleton parts go first, then
                    // contextual groups and tabs, then the root's controls, and the owned style
                    // and watermark copy last.
                    _keyTipHandlerHelper?.Dispose();
                    _ribbonQat?.Dispose();
                    QatItemsHolder.ClearAndDisposeItemsDirect();
                    ContextMenuItems.ClearAndDisposeItemsDirect();

                    if (_ribbonApplicationMenu != null)
                        _ribbonApplicationMenu.Dispose();
                    if (_ribbonConfigToolBar != null)
                        _ribbonConfigToolBar.Dispose();
                    if (_ribbonTopToolBar != null)
                        _ribbonTopToolBar.Dispose();
                    if (_ribbonBottomToolBar != null)
                        _ribbonBottomToolBar.Dispose();

                    ContextualTabGroups.ClearAndDisposeTabGroups();
                    Tabs.ClearAndDisposeTabs();

                    if (_ribbonElemInt != null)
                        _ribbonElemInt.DisposeControls();

                    DisposeRibbonStyle();
                    DisposeWatermark();
                }
            }

            // Keeps the static hook delegate reachable through disposal; ancestor windows may
            // still have its pointer installed as their window procedure.
            GC.KeepAlive(DelegateMainWindowMessage);

            base.Dispose(disposing);
        }
        #endregion

        #region Extender provider

        /// <summary>
        /// Gets a value indicating whether the control can be extended with an "Add to QAT" buttom in designer.
        /// </summary>
        bool IExtenderProvider.CanExtend(object extendee)
        {
            // Only items that belong to this ribbon and whose element reports CanBeAddedToQat get
            // the ShowInQat extender property.
            RibbonItem item = extendee as RibbonItem;
            return item != null && item.RibbonControl == this && item.XRibbonElement.CanBeAddedToQat;
        }

        /// <summary>
        /// Getter for the ShowInQat extender property; it always reports false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool GetShowInQat(RibbonItem item)
        {
            return false;
        }

        #endregion Extender provider

        #region ISupportInitialize

        /// <summary>
        /// Designer code calls BeginInit before setting properties; the matching BeginUpdate
        /// suppresses painting and layout until EndInit balances it.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginUpdate();
            Initializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            // Order matters here: the root must exist before container registration and the
            // tab-page rebuild, Initializing is cleared before contents are refreshed, and
            // SelectFirstVisibleTab returns early while Initializing is true, so it must come
            // after.
            EnsureRibbonElement();
            PerformContainerEvents();

            _ribbonElemInt.RebuildTabPages();

            Initializing = false;

            UpdateContentVisibility();

            // Rebuilds the QAT contents from scratch with a Reset notification now that all items
            // are loaded.
            _ribbonQat.UpdateQatItems(new QatItemsChangedEventArgs(QatItemAction.Reset, null));

            SelectFirstVisibleTab(null);

            // Balances the BeginUpdate from BeginInit; if this is the outermost update, it
            // repaints and runs any pending layout.
            EndUpdate();

            // Style values are recalculated on the next ApplyThemeOnTheFly pass, not here.
            _needUpdateRibbonStyle = true;

            if (UiaProvider != null)
                UiaProvider.Initialize();
            _initialized = true;

            // A QAT configured below the ribbon is moved out of the top area only after the root
            // and its items exist.
            if (_ribbonQat.BelowRibbon && _ribbonQat.Visible)
            {
                Root.HideQatFromTopArea();
                Root.ShowQatAtBottom();
                _ribbonQat.XRibbonElement.SetDirty();
            }
        }
        #endregion ISupportInitialize

        #region Form host
        /// <summary>
        /// Called by the hosting form to bind this ribbon to it, copying the form's icon, caption,
        /// window state, border and caption-button state into the title bars.
        /// </summary>
        void IRibbonFormHost.Attach(IRibbonPainter targetForm, bool visible, FormWindowState windowState, FormBorderStyle borderStyle, Image icon, string text, bool minimizeBox, bool maximizeBox, bool controlBox, bool sizable, bool isWindowMaximized, bool isMdiContainer, bool isMdiChild)
        {
            ActiveForm = targetForm;

            Root.FormIcon = icon;
            Root.QuickAccessPanel.SetCaptionText(text);
            Root.WindowState = windowState;
            Root.BorderStyle = borderStyle;
            Root.TitleBar.UpdateWindowState(windowState);
            Root.BackstageView?.TitleBar?.UpdateWindowState(windowState);
            Root.TitleBar.UpdateButtons(minimizeBox, maximizeBox, controlBox, sizable, isWindowMaximized, isMdiContainer, isMdiChild);

            // When the form manages the frame (IsFormManaged), layout is enabled only while the
            // form is visible; otherwise layout is always enabled.
            if (IsFormManaged)
            {
                Root.IsLayoutEnabled = visible;
                Root.QuickAccessPanel.Refresh();
                return;
            }

            Root.IsLayoutEnabled = true;
            Root.QuickAccessPanel.Refresh();
        }

        void IRibbonFormHost.Detach()
        {
            ActiveForm = null;
        }

        bool IRibbonFormHost.Visible
        {
            get { return Visible; }
        }

        bool IRibbonFormHost.Minimized
        {
            get { return Minimized; }
        }

        bool IRibbonFormHost.Enabled
        {
            get { return Enabled; }
        }

        /// <summary>
        /// True when the QAT shows above the ribbon, or when the tab header row is hidden while the
        /// application menu stays visible; in every other case the answer is whether the top
        /// toolbar is docked.
        /// </summary>
        bool IRibbonFormHost.IsControlVisible
        {
            get
            {
                if (!_ribbonQat.Visible || _ribbonQat.BelowRibbon)
                {
                    if (!HideTabHeaderRow || !_ribbonApplicationMenu.Visible)
                        return _ribbonTopToolBar.IsDocked;
                }
                return true;
            }
        }

        bool IRibbonFormHost.SupportsKeyTips
        {
            get { return SupportsKeyTips; }
        }

        int IRibbonFormHost.TabPopupBorderHeight
        {
            get { return Root.ContentDock.Height; }
        }

        /// <summary>
        /// Screen rectangle of the minimize button, or Rectangle.Empty when it is hidden or
        /// disabled; the maximize and close variants follow the same rule.
        /// </summary>
        Rectangle IRibbonFormHost.SystemButtonMinimize
        {
            get
            {
                ButtonElement elem = Root.TitleBar.MinimizeButton;
                return elem.Visible && elem.Enabled
                    ? RectangleToScreen(GetBounds(elem))
                    : Rectangle.Empty;
            }
        }

        Rectangle IRibbonFormHost.SystemButtonMaximize
        {
            get
            {
                ButtonElement elem = Root.TitleBar.MaximizeButton;
                return elem.Visible && elem.Enabled
                    ? RectangleToScreen(GetBounds(elem))
                    : Rectangle.Empty;
            }
        }

        Rectangle IRibbonFormHost.SystemButtonClose
        {
            get
            {
                ButtonElement elem = Root.TitleBar.CloseButton;
                return elem.Visible && elem.Enabled
                    ? RectangleToScreen(GetBounds(elem))
                    : Rectangle.Empty;
            }
        }

        /// <summary>
        /// Screen bounds of the caption area: the backstage title bar's caption while backstage is
        /// open, otherwise the quick access panel.
        /// </summary>
        Rectangle IRibbonFormHost.CaptionBounds
        {
            get
            {
                if (Root.IsBackstageOpen)
                    return RectangleToScreen(GetBounds(Root.BackstageView.TitleBar.CaptionArea));
                return RectangleToScreen(GetBounds(Root.QuickAccessPanel));
            }
        }

        bool IRibbonFormHost.Resizable
        {
            get { return _resizable; }
            set { _resizable = value; }
        }

        void IRibbonFormHost.UpdateButtons(bool minimizeBox, bool maximizeBox, bool controlBox, bool sizable, bool isWindowMaximized, bool isMdiContainer, bool isMdiChild)
        {
            Root.TitleBar.UpdateButtons(minimizeBox, maximizeBox, controlBox, sizable, isWindowMaximized, isMdiContainer, isMdiChild);
        }

        void IRibbonFormHost.SetIcon(Image icon)
        {
            Root.FormIcon = icon;
        }

        void IRibbonFormHost.SetWindowText(string text)
        {
            Root.QuickAccessPanel.SetCaptionText(text);
        }

        void IRibbonFormHost.SetChildWindowText(string text)
        {
            Root.QuickAccessPanel.SetDocumentName(text);
        }

        /// <summary>
        /// Only a real change enables or disables layout and schedules a theme reapply.
        /// </summary>
        void IRibbonFormHost.SetLayoutEnabled(bool enabled)
        {
            if (Root.IsLayoutEnabled != enabled)
            {
                Root.IsLayoutEnabled = enabled;
                UpdateState(false);
            }
        }

        /// <summary>
        /// True only for a screen point inside the key-tip overlay's parent but not over any
        /// visible child, that is, empty space in the tab row. It needs an attached form and a
        /// clean root; WndProc treats such points like the caption.
        /// </summary>
        bool IRibbonFormHost.IsInTabArea(int x, int y)
        {
            if (KeyTipOverlay.IsVisible)
            {
                if (RectangleToScreen(KeyTipOverlay.Parent.GetBounds(null, false, false)).Contains(x, y) && ActiveForm != null && !Root.IsDirty)
                {
                    ElementList children = KeyTipOverlay.Children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        Element child = children[i];
                        if (child.Visible && RectangleToScreen(child.GetBounds(null, false, false)).Contains(x, y))
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        void IRibbonFormHost.ApplyStyle(RibbonStyle style)
        {
            this.RibbonStyle = style;
        }

        /// <summary>
        /// Clears any partial key-tip key state, then requests both a theme reapply and a relayout.
        /// </summary>
        void IRibbonFormHost.ResetLayout()
        {
            _keyTipHandlerHelper.ResetKeyState();
            UpdateState(true, true);
        }

        /// <summary>
        /// Reads ActiveForm, so it needs an attached form. Applies the new window state to both
        /// title bars and the border before re-enabling layout and scheduling a repaint.
        /// </summary>
        void IRibbonFormHost.ApplyWindowState(FormWindowState windowState, FormBorderStyle borderStyle, bool visible)
        {
            Root.WindowState = windowState;
            Root.TitleBar.UpdateWindowState(windowState);
            Root.BackstageView?.TitleBar?.UpdateWindowState(windowState);
            Root.BorderStyle = borderStyle;
            // Icon visibility follows the form's IsDisabled flag, except that a FixedDialog border
            // always passes false.
            Root.UpdateIconVisibility(ActiveForm.IsDisabled && borderStyle != FormBorderStyle.FixedDialog);

            if (IsFormManaged)
            {
                Root.IsLayoutEnabled = visible;
                Root.QuickAccessPanel.Refresh();
            }
            else
            {
                Root.IsLayoutEnabled = true;
                Root.QuickAccessPanel.Refresh();
            }

            UpdateState(true);
        }

        /// <summary>
        /// Shows the child form's caption and its contextual caption buttons; RefreshState clears
        /// both again.
        /// </summary>
        void IRibbonFormHost.SetForm(Form form)
        {
            Root.QuickAccessPanel.SetDocumentName(form.Text);
            Root.ContextualPanel.ShowButtonsFor(form);
            UpdateState(true, true);
        }

        void IRibbonFormHost.RefreshState()
        {
            Root.QuickAccessPanel.SetDocumentName(string.Empty);
            Root.ContextualPanel.ClearChildren();
            UpdateState(true, true);
        }

        void IRibbonFormHost.SetSize(int width, int height)
        {
            ProcessNormalWindowSize(width, height);
        }

        void IRibbonFormHost.Redraw()
        {
            Invalidate();
        }
        #endregion

        #region IRibbonControl
        bool IRibbonControl.Initializing
        {
            get { return Initializing; }
        }

        /// <summary>
        /// True while any BeginUpdate is outstanding, including during disposal.
        /// </summary>
        bool IRibbonControl.UpdatingSuppressed
        {
            get { return _updating; }
        }

        bool IRibbonControl.DesignMode
        {
            get { return DesignMode; }
        }

        bool IRibbonControl.Rtl
        {
            get { return IsRightToLeftLayout; }
        }

        Font IRibbonControl.Font
        {
            get { return this.Font; }
        }

        RibbonStyle IRibbonControl.RibbonStyle
        {
            get { return this.RibbonStyle; }
        }

        XStyleSet IRibbonControl.XStyleSet
        {
            get { return Root.RibbonStyleSet; }
        }

        ImageList IRibbonControl.SmallImageList
        {
            get { return _smIms; }
        }

        ImageList IRibbonControl.MediumImageList
        {
            get { return _mdIms; }
        }

        ImageList IRibbonControl.LargeImageList
        {
            get { return _lgIms; }
        }

        /// <summary>
        /// Returns the ribbon's designer only when the control is sited in design mode and that
        /// designer reports Initialized. At run time it is always null, so callers such as Load
        /// skip all designer work.
        /// </summary>
        IRibbonClientDesigner IRibbonControl.ClientDesigner
        {
            get
            {
                ISite site = this.Site;
                if (site != null && site.DesignMode)
                {
                    IDesignerHost dh = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    if (dh != null)
                    {
                        IRibbonClientDesigner rd = dh.GetDesigner(this) as IRibbonClientDesigner;
                        if (rd != null && rd.Initialized)
                            return rd;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Any assigned SuperTooltip counts as external; without one the built-in tooltip is used.
        /// </summary>
        bool IRibbonControl.IsExternalTooltip
        {
            get { return SuperTooltip != null; }
        }

        C1SuperTooltipBase IRibbonControl.EffectiveTooltip
        {
            get { return this.EffectiveTooltip; }
        }

        ToolTipSettings IRibbonControl.ToolTipSettings
        {
            get { return this.ToolTipSettings; }
        }

        bool IRibbonControl.PermanentIDs
        {
            get { return PermanentIDs; }
        }

        Control IRibbonControl.PreviousFocus { get; set; }

        void IRibbonControl.AddShortcut(SharedItem item, Keys shortcut)
        {
            AddShortcut(item, shortcut);
        }

        void IRibbonControl.RemoveShortcut(SharedItem item)
        {
            RemoveShortcut(item);
        }

        /// <summary>
        /// The one-argument Update defers work to the next paint, the two-argument form lays out at
        /// once when possible, and UpdateState also recomputes style values; see the UpdateState
        /// overloads.
        /// </summary>
        void IRibbonControl.Update(bool themeChanged)
        {
            UpdateState(themeChanged);
        }

        void IRibbonControl.Update(bool themeChanged, bool layoutChanged)
        {
            UpdateState(themeChanged, layoutChanged);
        }

        void IRibbonControl.UpdateState()
        {
            ReapplyStyleAndRecalcLayout();
        }

        void IRibbonControl.RaiseRibbonEvent(IRibbonItem sender, RibbonEventType eventType)
        {
            OnRibbonEvent(new RibbonEventArgs((Component)sender, eventType));
        }

        void IRibbonControl.RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e)
        {
            RaiseTooltipLinkClick(sender, e);
        }

        void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
        {
            OnControlHostFromXmlNode(e);
        }

        void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
        {
            OnItemDeserialized(e);
        }

        void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
        {
            OnGroupDeserialized(e);
        }

        void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
        {
            OnTabDeserialized(e);
        }

        void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
            OnTabGroupDeserialized(e);
        }

        void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e)
        {
            OnUpdatingItemStyle(e);
        }

        /// <summary>
        /// Handlers get a clone of the current font as e.Font, and the clone is disposed when this
        /// method returns, so they must not keep it. Any e.NewFont is applied through a cloned
        /// style, leaving the element's previous style object unchanged; e.FontPadding is always
        /// copied.
        /// </summary>
        void IRibbonControl.RaiseUpdatingItemFont(UpdatingItemFontEventArgs e)
        {
            using (var defaultFont = e.Font.Clone() as Font)
            {
                e.Font = defaultFont;
                OnUpdatingItemFont(e);
                e.SourceElement.Style.FontPadding = e.FontPadding;

                if (e.NewFont != null)
                {
                    var Style = e.SourceElement.Style.Clone();

                    Style.Font = e.NewFont;
                    e.SourceElement.Style = Style;
                }
            }
        }

        void IRibbonControl.EnsureMouseEntered()
        {
            OnMouseEnter(EventArgs.Empty);
        }

        void IRibbonControl.EnsureMouseLeaved()
        {
            OnMouseLeave(EventArgs.Empty);
        }

        /// <summary>
        /// The ribbon style is rescaled from the old DPI to the new one before base rescaling, and
        /// group visibility modes are recomputed afterwards.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            RibbonStyle.RescaleValues(deviceDpiOld, deviceDpiNew, this);
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateVisibilityModes();
        }
        #endregion

        #region IRibbonItem

        /// <summary>
        /// The ribbon sits at the top of the item tree: it has no owner, always counts as
        /// parent-visible, ignores owner and RibbonControl assignments and reports itself as its
        /// own RibbonControl.
        /// </summary>
        bool IRibbonItem.Initializing { get { return Initializing; } }

        string IRibbonItem.Name { get { return Name; } }

        IRibbonControl IRibbonItem.RibbonControl { get { return this; } set { } }

        bool IRibbonItem.ParentVisible { get { return true; } }

        void IRibbonItem.OnParentVisibleUpdated()
        {
        }

        IRibbonItem IRibbonItem.Owner { get { return null; } }

        void IRibbonItem.SetOwner(IRibbonItem owner, CollectionBase collection)
        {
        }

        RibbonItemTypeCode IRibbonItem.TypeCode { get { return RibbonItemTypeCode.Ribbon; } }

        Element IRibbonItem.ThisElement { get { return _ribbonElemInt; } }

        string IRibbonItem.TextLabel
        {
            get
            {
                return this.Text;
            }
        }

        /// <summary>
        /// Items maps to the QAT item holder and ExtraItems to the context-menu items; any other
        /// list type has no collection.
        /// </summary>
        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType itemsType)
        {
            switch (itemsType)
            {
                case ItemListType.Items: return QatItemsHolder;

                case ItemListType.ExtraItems: return ContextMenuItems;

                default: return null;
            }
        }

        ElementList IRibbonItem.GetElements(ItemListType itemsType)
        {
            return null;
        }

        /// <summary>
        /// Item types the collection editor offers for the context menu; IsValidItem also accepts
        /// ControlHost and ToggleGroup in that list.
        /// </summary>
        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType itemsType)
        {
            if (itemsType == ItemListType.ExtraItems)
            {
                return new Type[] {
                    typeof(RibbonButton),
                    typeof(RibbonColorPicker),
                    typeof(RibbonColorPickerItem),
                    typeof(RibbonComboBox),
                    typeof(RibbonGallery),
                    typeof(RibbonLabel),
                    typeof(RibbonMenu),
                    typeof(RibbonSeparator),
                    typeof(RibbonSplitButton),
                    typeof(RibbonToggleButton)
                };
            }

            return null;
        }

        /// <summary>
        /// The QAT holder accepts command and input items, including check boxes, date and time
        /// pickers, numeric and font boxes; the context menu accepts menu-style items plus labels,
        /// color picker items, control hosts and toggle groups. Everything else is rejected.
        /// </summary>
        bool IRibbonItem.IsValidItem(IRibbonItem child, ItemListType itemsType)
        {
            RibbonItemTypeCode typeCode = child.TypeCode;

            if (itemsType == ItemListType.Items)
            {
                if (typeCode == RibbonItemTypeCode.Button ||
                    typeCode == RibbonItemTypeCode.CheckBox ||
                    typeCode == RibbonItemTypeCode.ColorPicker ||
                    typeCode == RibbonItemTypeCode.ComboBox ||
                    typeCode == RibbonItemTypeCode.DatePicker ||
                    typeCode == RibbonItemTypeCode.FontComboBox ||
                    typeCode == RibbonItemTypeCode.Gallery ||
                    typeCode == RibbonItemTypeCode.Menu ||
                    typeCode == RibbonItemTypeCode.NumericBox ||
                    typeCode == RibbonItemTypeCode.RadioButton ||
                    typeCode == RibbonItemTypeCode.Separator ||
                    typeCode == RibbonItemTypeCode.SplitButton ||
                    typeCode == RibbonItemTypeCode.TimePicker ||
                    typeCode == RibbonItemTypeCode.ToggleButton)
                {
                    return true;
                }
            }
            else if (itemsType == ItemListType.ExtraItems)
            {
                if (typeCode == RibbonItemTypeCode.Button ||
                    typeCode == RibbonItemTypeCode.ColorPicker ||
                    typeCode == RibbonItemTypeCode.ColorPickerItem ||
                    typeCode == RibbonItemTypeCode.ComboBox ||
                    typeCode == RibbonItemTypeCode.ControlHost ||
                    typeCode == RibbonItemTypeCode.Gallery ||
                    typeCode == RibbonItemTypeCode.Label ||
                    typeCode == RibbonItemTypeCode.Menu ||
                    typeCode == RibbonItemTypeCode.Separator ||
                    typeCode == RibbonItemTypeCode.SplitButton ||
                    typeCode == RibbonItemTypeCode.ToggleButton ||
                    typeCode == RibbonItemTypeCode.ToggleGroup)
                {
                    return true;
                }
            }

            return false;
        }

        string IRibbonItem.GetEditorCaption(ItemListType itemsType)
        {
            if (itemsType == ItemListType.ExtraItems)
                return Strings.MiscStrings.MenuItemsCE;

            return null;
        }

        IContainer IRibbonItem.Container
        {
            get { return Container; }
        }
        #endregion

        #region XML serialization (Load/Save)

        /// <summary>
        /// Load C1Ribbon from XML file.
        /// </summary>
        /// <param name="fileName">XML file name.</param>
        /// <returns>The value indicating that the C1Ribbon was loaded successfully.</returns>
        public bool Load(string fileName)
        {
            // Parses the file and delegates to Load(XmlDocument); parse errors from
            // XmlDocument.Load reach the caller.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            return Load(xmlDoc);
        }

        /// <summary>
        /// Load C1Ribbon from XML stream.
        /// </summary>
        /// <param name="stream">XML file name stream.</param>
        /// <returns>The value indicating that the C1Ribbon was loaded successfully.</returns>
        public bool Load(Stream stream)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);
            return Load(xmlDoc);
        }

        /// <summary>
        /// Load C1Ribbon from XML document.
        /// </summary>
        /// <param name="doc">XML file document.</param>
        /// <returns>The value indicating that the C1Ribbon was loaded successfully.</returns>
        public bool Load(XmlDocument doc)
        {
            // The document element must be named ribbon; any other root returns false without
            // touching the control.
            XmlNode node = doc.SelectSingleNode("ribbon");
            if (node == null)
                return false;

            // In the designer the whole load runs inside one designer transaction; it is committed
            // at the end of the try block and cancelled in finally if an exception escapes first.
            IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
            DesignerTransaction dt = null;

            if (clientDesigner != null)
                dt = clientDesigner.DesignerHost.CreateTransaction(DesignStrings.MiscStrings.LoadRibbonTemplate);

            // BeginUpdate suppresses painting and layout for the whole load and is balanced in
            // finally; IsDeserializing stays true for the same span.
            BeginUpdate();
            IsDeserializing = true;

            try
            {
                // All registered keyboard shortcuts are discarded before the new content is read.
                ClearShortcuts();

                if (clientDesigner != null)
                    clientDesigner.ClearFloatieOwners();

                // Each default passed to XmlUtil.Read here equals the default passed to the
                // matching XmlUtil.Write in Save, so a round trip restores the same values.
                AllowContextMenu = XmlUtil.Read(node, "allowContextMenu", true);
                AllowMinimize = XmlUtil.Read(node, "allowMinimize", true);
                AllowSimplifiedView = XmlUtil.Read(node, "allowSimplifiedView", true);

                // Enum names go through Enum.Parse, so an unknown name throws ArgumentException
                // and the load ends through the finally block.
                string s = XmlUtil.Read(node, "captionAlignment", string.Empty);
                if (s.Length > 0)
                    CaptionAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), s);
                else
                    CaptionAlignment = HorizontalAlignment.Center;

                ChildCaptionInSquareBrackets = XmlUtil.Read(node, "childCaptionInSquareBrackets", false);
                HideTabHeaderRow = XmlUtil.Read(node, "hideTabHeaderRow", false);
                Minimized = XmlUtil.Read(node, "minimized", false);
                RestrictedGroupSizing = XmlUtil.Read(node, "restrictedGroupSizing", false);
                MinimumHeight = XmlUtil.Read(node, "minimumHeight", 0);
                MinimumWidth = XmlUtil.Read(node, "minimumWidth", 0);
                TabPopupWidth = XmlUtil.Read(node, "tabPopupWidth", -1);
                SupportsKeyTips = XmlUtil.Read(node, "supportsKeyTips", true);
                AltKeyPressDelay = XmlUtil.Read(node, "altKeyPressDelay", 800);
                CaptureF10Key = XmlUtil.Read(node, "captureF10Key", true);
                ShowContextualGroupsHeaders = XmlUtil.Read(node, "showContextualGroupsHeaders", true);

                s = XmlUtil.Read(node, "viewMode", string.Empty);
                if (s.Length > 0)
                    ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), s);
                else
                    ViewMode = ViewMode.Full;

                // The font string is converted with the invariant culture, matching Save; when no
                // font attribute is present, the ribbon font is reset.
                s = XmlUtil.Read(node, "font", string.Empty);
                if (s.Length > 0)
                {
                    TypeConverter converter = TypeDescriptor.GetConverter(typeof(Font));
                    this.Font = (Font)converter.ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, s);
                }
                else
                    ResetFont();

                XmlNode sub = node.SelectSingleNode("moreButton");
                if (sub == null)
                    MoreButton.ResetToolTip();
                else
                    MoreButton.ReadXml(sub);

                // Without a toolTipSettings node, only the maximum width is read, from a
                // toolTipMaxWidth attribute on the ribbon node.
                sub = node.SelectSingleNode("toolTipSettings");
                if (sub == null)
                    InnerTooltip.MaximumWidth = XmlUtil.Read(node, "toolTipMaxWidth", 0);
                else
                    ToolTipSettings.Load(sub);

                // QAT link updates and link events stay suppressed while items are recreated;
                // UpdateSharedItemLinks near the end rebuilds the links once, and finally restores
                // the event flags.
                Qat.SuppressUpdateSharedItemLinks();
                Qat.ItemLinks.SuppressEvents = true;
                Qat.HotItemLinks.SuppressEvents = true;

                // Each singleton part loads in place. In the designer its site name is replaced by
                // a unique form of its stored ID when the two differ (compared case-insensitively)
                // and it is registered with the designer; ItemDeserialized is raised either way.
                sub = node.SelectSingleNode("qat");
                if (sub != null)
                {
                    Qat.Load(sub, this);

                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_ribbonQat.ID) && string.Compare(_ribbonQat.Site.Name, _ribbonQat.ID, true) != 0)
                            _ribbonQat.Site.Name = UiHelper.MakeUniqueComponentName(_ribbonQat.Site.Container, _ribbonQat.ID);
                        if (clientDesigner != null)
                            clientDesigner.AddQatFloatieOwner(_ribbonQat);
                    }

                    OnItemDeserialized(new ItemDeserializedEventArgs(_ribbonQat));
                }

                sub = node.SelectSingleNode("appMenu");
                if (sub != null)
                {
                    ApplicationMenu.Load(sub, this);

                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_ribbonApplicationMenu.ID) && string.Compare(_ribbonApplicationMenu.Site.Name, _ribbonApplicationMenu.ID, true) != 0)
                            _ribbonApplicationMenu.Site.Name = UiHelper.MakeUniqueComponentName(_ribbonApplicationMenu.Site.Container, _ribbonApplicationMenu.ID);
                        if (clientDesigner != null)
                            clientDesigner.AddAppMenuFloatieOwner(_ribbonApplicationMenu);
                    }

                    OnItemDeserialized(new ItemDeserializedEventArgs(_ribbonApplicationMenu));
                }

                sub = node.SelectSingleNode("topToolBar");
                if (sub != null)
                {
                    TopToolBar.Load(sub, this);

                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_ribbonTopToolBar.ID) && string.Compare(_ribbonTopToolBar.Site.Name, _ribbonTopToolBar.ID, true) != 0)
                            _ribbonTopToolBar.Site.Name = UiHelper.MakeUniqueComponentName(_ribbonTopToolBar.Site.Container, _ribbonTopToolBar.ID);
                        if (clientDesigner != null)
                            clientDesigner.AddTopToolBarFloatieOwner(_ribbonTopToolBar);
                    }

                    OnItemDeserialized(new ItemDeserializedEventArgs(_ribbonTopToolBar));
                }

                sub = node.SelectSingleNode("bottomToolBar");
                if (sub != null)
                {
                    BottomToolBar.Load(sub, this);

                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_ribbonBottomToolBar.ID) && string.Compare(_ribbonBottomToolBar.Site.Name, _ribbonBottomToolBar.ID, true) != 0)
                            _ribbonBottomToolBar.Site.Name = UiHelper.MakeUniqueComponentName(_ribbonBottomToolBar.Site.Container, _ribbonBottomToolBar.ID);
                        if (clientDesigner != null)
                            clientDesigner.AddBottomToolBarFloatieOwner(_ribbonBottomToolBar);
                    }

                    OnItemDeserialized(new ItemDeserializedEventArgs(_ribbonBottomToolBar));
                }

                sub = node.SelectSingleNode("configToolBar");
                if (sub != null)
                {
                    ConfigToolBar.Load(sub, this);

                    if (DesignMode)
                    {
                        if (!string.IsNullOrEmpty(_ribbonConfigToolBar.ID) && string.Compare(_ribbonConfigToolBar.Site.Name, _ribbonConfigToolBar.ID, true) != 0)
                            _ribbonConfigToolBar.Site.Name = UiHelper.MakeUniqueComponentName(_ribbonConfigToolBar.Site.Container, _ribbonConfigToolBar.ID);
                        if (clientDesigner != null)
                            clientDesigner.AddConfigToolBarFloatieOwner(_ribbonConfigToolBar);
                    }

                    OnItemDeserialized(new ItemDeserializedEventArgs(_ribbonConfigToolBar));
                }

                // Item lists are replaced, not merged: existing items are disposed first. Each new
                // item joins its collection before Load, so it already has its owner while its
                // properties are read.
                QatItemsHolder.ClearAndDisposeItemsDirect();
                sub = node.SelectSingleNode("qatItems");
                if (sub != null)
                    foreach (XmlNode child in sub.ChildNodes)
                    {
                        if (child.NodeType == XmlNodeType.Element)
                        {
                            RibbonItem item = RibbonItem.Create(child, this);
                            QatItemsHolder.Add(item);
                            item.Load(child, this);

                            OnItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }

                ContextMenuItems.ClearAndDisposeItemsDirect();
                sub = node.SelectSingleNode("contextMenuItems");
                if (sub != null)
                    foreach (XmlNode child in sub.ChildNodes)
                    {
                        if (child.NodeType == XmlNodeType.Element)
                        {
                            RibbonItem item = RibbonItem.Create(child, this);
                            ContextMenuItems.Add(item);
                            item.Load(child, this);

                            OnItemDeserialized(new ItemDeserializedEventArgs(item));
                        }
                    }

                // A tab's Name comes from its id attribute and is set before the tab joins the
                // collection; contextual tab groups below follow the same steps.
                Tabs.ClearAndDisposeTabs();
                foreach (XmlNode child in node.SelectNodes("tabs/tab"))
                {
                    RibbonTab tab = new RibbonTab();
                    tab.Name = XmlUtil.Read(child, "id", string.Empty);
                    Tabs.Add(tab);
                    tab.Load(child, this);
                }

                ContextualTabGroups.ClearAndDisposeTabGroups();
                foreach (XmlNode child in node.SelectNodes("tabGroups/tabGroup"))
                {
                    RibbonContextualTabGroup group = new RibbonContextualTabGroup();
                    group.Name = XmlUtil.Read(child, "id", string.Empty);
                    ContextualTabGroups.Add(group);
                    group.Load(child, this);
                }
                // The header watermark is always replaced by the value read here.
                HeaderWatermark = XmlUtil.ReadImage(node, "headerImage");

                Qat.UpdateSharedItemLinks();

                OnRibbonDeserialized(EventArgs.Empty);

                // Reports each singleton part to the designer as changed.
                if (clientDesigner != null)
                {
                    clientDesigner.Changed(Qat, null);
                    clientDesigner.Changed(ApplicationMenu, null);
                    clientDesigner.Changed(TopToolBar, null);
                    clientDesigner.Changed(ConfigToolBar, null);
                    clientDesigner.Changed(BottomToolBar, null);
                }

                if (dt != null)
                {
                    dt.Commit();
                    dt = null;
                }
            }
            finally
            {
                if (dt != null)
                    dt.Cancel();
                Qat.ItemLinks.SuppressEvents = false;
                Qat.HotItemLinks.SuppressEvents = false;
                IsDeserializing = false;
                EndUpdate();
            }

            // Runs after EndUpdate; the method returns true whenever a ribbon node was found, even
            // one with no content.
            SelectFirstVisibleTab(null);
            return true;
        }

        /// <summary>
        /// Save C1Ribbon to XML file.
        /// </summary>
        /// <param name="fileName">XML file name.</param>
        public void Save(string fileName)
        {
            // Writes UTF-8 with indentation; disposing the writer closes the file.
            using (XmlTextWriter writer = new XmlTextWriter(fileName, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                Save(writer);
            }
        }

        /// <summary>
        /// Save C1Ribbon to XML stream.
        /// </summary>
        /// <param name="stream">XML file name stream.</param>
        public void Save(Stream stream)
        {
            // Disposing the XmlTextWriter also closes the given stream.
            using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                Save(writer);
            }
        }

        /// <summary>
        /// Save C1Ribbon to XML text writer.
        /// </summary>
        /// <param name="writer">XML text writer.</param>
        public void Save(XmlTextWriter writer)
        {
            // Writes a single ribbon element without an XML declaration. All attribute writes come
            // before the first child element, because XmlWriter accepts attributes only ahead of
            // element content.
            writer.WriteStartElement("ribbon");

            XmlUtil.Write(writer, "allowContextMenu", AllowContextMenu, true);
            XmlUtil.Write(writer, "allowMinimize", AllowMinimize, true);
            XmlUtil.Write(writer, "allowSimplifiedView", AllowSimplifiedView, true);

            // Enum values are written only when they differ from the defaults that Load assumes.
            if (CaptionAlignment != HorizontalAlignment.Center)
                writer.WriteAttributeString("captionAlignment", CaptionAlignment.ToString());

            XmlUtil.Write(writer, "childCaptionInSquareBrackets", ChildCaptionInSquareBrackets, false);
            XmlUtil.Write(writer, "hideTabHeaderRow", HideTabHeaderRow, false);
            XmlUtil.Write(writer, "minimized", Minimized, false);
            XmlUtil.Write(writer, "restrictedGroupSizing", RestrictedGroupSizing, false);
            XmlUtil.Write(writer, "minimumHeight", MinimumHeight, 0);
            XmlUtil.Write(writer, "minimumWidth", MinimumWidth, 0);
            XmlUtil.Write(writer, "tabPopupWidth", TabPopupWidth, -1);

            XmlUtil.Write(writer, "supportsKeyTips", SupportsKeyTips, true);
            XmlUtil.Write(writer, "altKeyPressDelay", AltKeyPressDelay, 800);
            XmlUtil.Write(writer, "captureF10Key", CaptureF10Key, true);

            XmlUtil.Write(writer, "showContextualGroupsHeaders", ShowContextualGroupsHeaders, true);

            if (ViewMode != ViewMode.Full)
                writer.WriteAttributeString("viewMode", this.ViewMode.ToString());

            if (HeaderWatermark != null)
                XmlUtil.WriteImage(writer, "headerImage", HeaderWatermark);

            // ShouldSerializeFont is a non-public instance method found by reflection; the font is
            // written only when it returns true, which for a WinForms control means the font was
            // set on the ribbon itself.
            MethodInfo method = this.GetType().GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic);
            if (method != null && (bool)method.Invoke(this, null) == true)
            {
                string s = TypeDescriptor.GetConverter(
                            typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", s);
            }
            MoreButton.WriteXml(writer);
            ToolTipSettings.Save(writer);

            // Part elements follow in a fixed order, then the item lists, tabs and contextual
            // groups, each list wrapped in its own element even when it is empty.
            ApplicationMenu.Save(writer);
            Qat.Save(writer);
            TopToolBar.Save(writer);
            ConfigToolBar.Save(writer);
            BottomToolBar.Save(writer);

            writer.WriteStartElement("qatItems");
            foreach (RibbonItem item in QatItemsHolder)
                item.Save(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("contextMenuItems");
            foreach (RibbonItem item in ContextMenuItems)
                item.Save(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("tabs");
            foreach (RibbonTab tab in Tabs)
                tab.Save(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("tabGroups");
            foreach (RibbonContextualTabGroup group in ContextualTabGroups)
                group.Save(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
        #endregion XML serialization (Load/Save)

        #region Public members

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public C1BackstageView BackstageView
        {
            get
            {
                return _backstageView;
            }
            set
            {
                // The previous backstage view is detached from the element tree and loses its
                // owner before it is replaced.
                if (_backstageView != null)
                {
                    _ribbonElemInt?.DetachBackstage();
                    ((IRibbonItem)_backstageView).SetOwner(null, null);
                }

                _backstageView = value;

                // A new view is owned by this ribbon, attached to the root if one exists, and
                // restyled; removing the view makes the application menu visible again.
                if (_backstageView != null)
                {
                    ((IRibbonItem)_backstageView).SetOwner(this, null);
                    _ribbonElemInt?.AttachBackstage(_backstageView);
                    _ribbonElemInt?.ApplyCurrentStyle();
                }
                else
                {
                    ApplicationMenu.Visible = true;
                }

                // Application-menu visibility feeds ApplyHideTabHeaderRow, so it runs after either
                // branch.
                ApplyHideTabHeaderRow();
            }
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.ApplicationMenu", "Gets the object that represents the Application menu at the top-left corner of the Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonApplicationMenu ApplicationMenu
        {
            // Creates and owns an application menu on first read; the QAT and toolbar properties
            // below follow the same pattern.
            get
            {
                if (_ribbonApplicationMenu == null)
                    SetApplicationMenu(new RibbonApplicationMenu());
                return _ribbonApplicationMenu;
            }
        }

        /// <summary>
        /// Serialization entry point for designer code. At run time assigning a different menu when
        /// one exists throws; in the designer the whole root element and the old menu are disposed,
        /// and Root rebuilds the tree with the new menu on its next access.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonApplicationMenu ApplicationMenuHolder
        {
            get
            {
                return _ribbonApplicationMenu;
            }
            set
            {
                if (_ribbonApplicationMenu != value)
                {
                    if (_ribbonApplicationMenu != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.ApplicationMenuAlreadyAssigned);

                        DisposeRibbonElement();
                        _ribbonApplicationMenu.Dispose();
                        _ribbonApplicationMenu = null;
                    }

                    if (value != null)
                        SetApplicationMenu(value);
                }
            }
        }

        /// <summary>
        /// Detaches the menu's element from its parent without disposing the menu;
        /// DisposeRibbonElement calls this and the matching methods for the other parts.
        /// </summary>
        void DisposeApplicationMenu()
        {
            if (_ribbonApplicationMenu != null)
            {
                Element p = _ribbonApplicationMenu.XRibbonElement.Parent;

                if (p != null)
                    p.Children.Remove(_ribbonApplicationMenu.XRibbonElement);
            }
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.Qat", "Gets the object that represents the Quick Access Toolbar (QAT).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonQat Qat
        {
            get
            {
                if (_ribbonQat == null)
                    SetQat(new RibbonQat());
                return _ribbonQat;
            }
        }

        /// <summary>
        /// Same replacement rules as ApplicationMenuHolder: at run time replacing an assigned QAT
        /// throws, and in the designer the root is torn down and rebuilt later.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonQat QatHolder
        {
            get
            {
                return _ribbonQat;
            }
            set
            {
                if (_ribbonQat != value)
                {
                    if (_ribbonQat != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.QatAlreadyAssigned);

                        DisposeRibbonElement();
                        _ribbonQat.Dispose();
                        _ribbonQat = null;
                    }

                    if (value != null)
                        SetQat(value);
                }
            }
        }

        void DisposeRibbonQat()
        {
            if (_ribbonQat != null)
            {
                Element p = _ribbonQat.XRibbonElement.Parent;

                if (p != null)
                    p.Children.Remove(_ribbonQat.XRibbonElement);
            }
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.ConfigToolBar", "Gets the object that represents the toolbar in the same line with the tab headers.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonConfigToolBar ConfigToolBar
        {
            get
            {
                if (_ribbonConfigToolBar == null)
                    SetConfigToolBar(new RibbonConfigToolBar());
                return _ribbonConfigToolBar;
            }
        }

        /// <summary>
        /// Same replacement rules as ApplicationMenuHolder, applied to the config toolbar.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonConfigToolBar ConfigToolBarHolder
        {
            get
            {
                return _ribbonConfigToolBar;
            }
            set
            {
                if (_ribbonConfigToolBar != value)
                {
                    if (_ribbonConfigToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.ConfigToolBarAlreadyAssigned);

                        DisposeRibbonElement();
                        _ribbonConfigToolBar.Dispose();
                        _ribbonConfigToolBar = null;
                    }

                    if (value != null)
                        SetConfigToolBar(value);
                }
            }
        }

        void DisposeRibbonConfigToolBar()
        {
            if (_ribbonConfigToolBar != null)
            {
                Element p = _ribbonConfigToolBar.XRibbonElement.Parent;

                if (p != null)
                    p.Children.Remove(_ribbonConfigToolBar.XRibbonElement);
            }
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.TopToolBar", "A toolbar at the window title bar, beside the system buttons.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTopToolBar TopToolBar
        {
            get
            {
                if (_ribbonTopToolBar == null)
                    SetTopToolBar(new RibbonTopToolBar());
                return _ribbonTopToolBar;
            }
        }

        /// <summary>
        /// Same replacement rules as ApplicationMenuHolder, applied to the top toolbar.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonTopToolBar TopToolBarHolder
        {
            get
            {
                return _ribbonTopToolBar;
            }
            set
            {
                if (_ribbonTopToolBar != value)
                {
                    if (_ribbonTopToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.TopToolBarAlreadyAssigned);

                        DisposeRibbonElement();
                        _ribbonTopToolBar.Dispose();
                        _ribbonTopToolBar = null;
                    }

                    if (value != null)
                        SetTopToolBar(value);
                }
            }
        }

        void DisposeRibbonTopToolBar()
        {
            if (_ribbonTopToolBar != null)
            {
                Element p = _ribbonTopToolBar.XRibbonElement.Parent;

                if (p != null)
                    p.Children.Remove(_ribbonTopToolBar.XRibbonElement);
            }
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.BottomToolBar", "A toolbar that appears below the Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonBottomToolBar BottomToolBar
        {
            get
            {
                if (_ribbonBottomToolBar == null)
                    SetBottomToolBar(new RibbonBottomToolBar());
                return _ribbonBottomToolBar;
            }
        }

        /// <summary>
        /// Same replacement rules as ApplicationMenuHolder, applied to the bottom toolbar.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public RibbonBottomToolBar BottomToolBarHolder
        {
            get
            {
                return _ribbonBottomToolBar;
            }
            set
            {
                if (_ribbonBottomToolBar != value)
                {
                    if (_ribbonBottomToolBar != null)
                    {
                        if (!DesignMode)
                            throw new ApplicationException(Strings.MiscStrings.BottomToolBarAlreadyAssigned);

                        DisposeRibbonElement();
                        _ribbonBottomToolBar.Dispose();
                        _ribbonBottomToolBar = null;
                    }

                    if (value != null)
                        SetBottomToolBar(value);
                }
            }
        }

        void DisposeRibbonBottomToolBar()
        {
            if (_ribbonBottomToolBar != null)
            {
                Element p = _ribbonBottomToolBar.XRibbonElement.Parent;

                if (p != null)
                    p.Children.Remove(_ribbonBottomToolBar.XRibbonElement);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool PermanentIDs { get; set; }

        /// <summary>
        /// The ribbon's own Items list (see IRibbonItem.GetItems); Load and Save read and write it
        /// as the qatItems element.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection QatItemsHolder { get; }

        [C1Category("Items")]
        [C1Description("C1Ribbon.ContextMenuItems", "The collection of menu items displayed with the ShowContextMenu method.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection ContextMenuItems { get; }

        /// <summary>
        /// The designer serializes context menu items only when the list is non-empty; the tab
        /// collections use the same rule.
        /// </summary>
        protected bool ShouldSerializeContextMenuItems()
        {
            return ContextMenuItems.Count > 0;
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AllowContextMenu", "Indicates whether the special context menu should appear when a user clicks the Ribbon with the right mouse button.")]
        [DefaultValue(true)]
        public bool AllowContextMenu { get; set; }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AllowMinimize", "Gets or sets whether the Ribbon can be minimized.")]
        [DefaultValue(true)]
        public bool AllowMinimize
        {
            get { return _allowMinimize; }
            set
            {
                if (_allowMinimize != value)
                {
                    _allowMinimize = value;

                    // Turning the option off while the ribbon is minimized expands it first;
                    // during initialization only the flag changes.
                    if (!value && !Initializing && Root.IsHidden)
                        Root.ToggleMinimized();

                    if (!Initializing)
                        Root.UpdateMinimizeVisibility();
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AllowSimplifiedView", "Gets or sets whether the Ribbon can be simplified.")]
        [DefaultValue(true)]
        public bool AllowSimplifiedView
        {
            get { return _allowSimplifiedView; }
            set
            {
                if (_allowSimplifiedView != value)
                {
                    _allowSimplifiedView = value;

                    // Disallowing simplified view while it is shown schedules a view reset through
                    // the pending flag; ViewMode itself is not changed here.
                    if (!value && !Initializing && Root.IsSimplifiedView)
                    {
                        _updateViewModeFlag = true;
                        UpdateState(false, true);
                    }

                    if (!Initializing)
                        Root.UpdateMinimizeVisibility();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public bool HideAppMenuWithTHR
        {
            get { return _hideAppMenuWithTHR; }
            set 
            {
                if (_hideAppMenuWithTHR != value)
                {
                    // With the header row shown only the flag changes. With it hidden, the row is
                    // switched off and back on so ApplyHideTabHeaderRow runs with the new value.
                    if (!HideTabHeaderRow)
                    {
                        _hideAppMenuWithTHR = value;
                        return;
                    }
                    HideTabHeaderRow = false;
                    _hideAppMenuWithTHR = value;
                    HideTabHeaderRow = true;
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.HideTabHeaderRow", "Indicates if the tab header row (including the application menu and config toolbar) is hidden.")]
        [DefaultValue(false)]
        public bool HideTabHeaderRow
        {
            get { return _hideTabHeaderRow; }
            set
            {
                if (_hideTabHeaderRow != value)
                {
                    _hideTabHeaderRow = value;

                    // Before the root exists only the flag is stored; ForceCreateRibbonElement
                    // applies it later.
                    if (_ribbonElemInt != null)
                    {
                        ApplyHideTabHeaderRow();
                        UpdateState(true, true);
                    }
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.RestrictedGroupSizing", "Indicates whether the RibbonGroup sizing is limited to the Maximized and Collapsed states.")]
        [DefaultValue(false)]
        public bool RestrictedGroupSizing
        {
            get { return _restrictedGroupSizing; }
            set
            {
                // Any change triggers a relayout; RecalculateTabsLayout then skips the
                // intermediate sizings and goes from Full straight to collapsed or simplified
                // layout.
                if (_restrictedGroupSizing != value)
                {
                    _restrictedGroupSizing = value;
                    UpdateState(false, true);
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Minimized", "Indicates whether the Ribbon is in minimized state.")]
        [DefaultValue(false)]
        public bool Minimized
        {
            get
            {
                // While a saved value is pending, the stored value is returned instead of the
                // root's hidden state.
                if (!_needApplySavedMinimized)
                    return Root.IsHidden;
                else return _minimized;
            }
            set
            {
                // Ignored entirely when minimizing is not allowed, so no value is stored for later
                // either.
                if (!AllowMinimize)
                    return;

                // Applied at once only when visible, initialized, outside BeginUpdate and actually
                // different; otherwise the value is stored and ApplySavedMinimized applies it from
                // EndUpdate or OnVisibleChanged.
                if (Visible && !Initializing && !_updating && Root.IsHidden != value)
                {
                    Root.ToggleMinimized();
                    return;
                }

                _minimized = value;
                _needApplySavedMinimized = true;
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ViewMode", "The view mode of C1Ribbon.")]
        [DefaultValue(ViewMode.Full)]
        public ViewMode ViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                // Switching to Simplified is ignored unless AllowSimplifiedView is true. Any
                // accepted change schedules a view reset and relayout, after which
                // ApplyThemeOnTheFly raises ViewChanged.
                if (_viewMode != value)
                {
                    if (value == ViewMode.Full)
                    {
                        _viewMode = ViewMode.Full;
                        _updateViewModeFlag = true;
                        UpdateState(false, true);
                    }
                    else if (AllowSimplifiedView)
                    {
                        _viewMode = ViewMode.Simplified;
                        _updateViewModeFlag = true;
                        UpdateState(false, true);
                    }
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MinimumWidth", "Gets or sets the minimum width of Ribbon's parent container.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int MinimumWidth
        {
            get { return _minimumWidth; }
            set
            {
                // A change re-checks the parent size, which may hide or show the ribbon;
                // MinimumHeight works the same way.
                if (_minimumWidth != value)
                {
                    _minimumWidth = value;
                    XViewUpdateSize();
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.MinimumHeight", "Gets or sets the minimum height of Ribbon's parent container.")]
        [DefaultValue(0)]
        [Localizable(true)]
        public int MinimumHeight
        {
            get { return _minimumHeight; }
            set
            {
                if (_minimumHeight != value)
                {
                    _minimumHeight = value;
                    XViewUpdateSize();
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.TabPopupWidth", "Gets or sets the maximum width of the tab popup window when the Ribbon is minimized. If -1, the popup window is stretched to the whole width of the owner window.")]
        [DefaultValue(-1)]
        [Localizable(true)]
        public int TabPopupWidth
        {
            get
            {
                return _deviceTabPopupWidth;
            }
            set
            {
                if (_deviceTabPopupWidth != value)
                {
                    // Values below 100 other than -1 go to UiHelper.ThrowMustBeGreaterOrEqual.
                    // ComputeMaxWidthOfPopup uses the stored value while the ribbon is minimized.
                    if (value < 100 && value != -1)
                        UiHelper.ThrowMustBeGreaterOrEqual("C1Ribbon.TabPopupWidth", value, 100);

                    _deviceTabPopupWidth = value;
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Selectable", "Indicates whether the Ribbon can receive the input focus.")]
        [DefaultValue(false)]
        public bool Selectable
        {
            // Stored directly as the ControlStyles.Selectable bit, which the constructor clears.
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.SupportsKeyTips", "Indicates whether the Ribbon can show KeyTips.")]
        [DefaultValue(true)]
        public bool SupportsKeyTips { get; set; }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.AltKeyPressDelay", "Delay (in milliseconds) after pressing the Alt key before displaying KeyTips.")]
        [DefaultValue(800)]
        public int AltKeyPressDelay
        {
            get
            {
                return _altKeyPressDelay;
            }
            set
            {
                // Negative delays are clamped to 0, so -250 is stored as 0; a changed value is
                // passed to the key-tip handler.
                if (value < 0)
                    value = 0;

                if (_altKeyPressDelay != value)
                {
                    _altKeyPressDelay = value;
                    _keyTipHandlerHelper.HandleKeyDown(value);
                }
            }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.CaptureF10Key", "Indicates whether the F10 key can be used for displaying KeyTips.")]
        [DefaultValue(true)]
        public bool CaptureF10Key { get; set; }

        protected bool ShouldSerializeMoreButton()
        {
            return UiHelper.HasSerializableProperties(MoreButton);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CaptureAltKeyInTerminalSession { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool NoSysKeyUp { get; set; }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool KeyTipsVisible
        {
            // Reflects whether the key-tip handler is currently active.
            get { return _keyTipHandlerHelper.IsActive; }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.CaptionAlignment", "Specifies how the form caption is horizontally aligned.")]
        [DefaultValue(HorizontalAlignment.Center)]
        public HorizontalAlignment CaptionAlignment
        {
            get { return _captionAlignment; }
            set
            {
                if (_captionAlignment != value)
                {
                    _captionAlignment = value;
                    this.Invalidate();
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.ChildCaptionInSquareBrackets", "Indicates if the title of a maximized MDI child window should appear in square brackets after the main Form's title.")]
        [DefaultValue(false)]
        public bool ChildCaptionInSquareBrackets
        {
            get { return _useFormNameSyntax; }
            set
            {
                if (_useFormNameSyntax != value)
                {
                    _useFormNameSyntax = value;
                    this.Invalidate();
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.HeaderWatermark", "Specifies an image displayed as the header watermark.")]
        [DefaultValue(null)]
        public Image HeaderWatermark
        {
            get { return m_watermarkImage; }
            set
            {
                // The ribbon does not dispose the assigned image; assigning a different one drops
                // the derived copy from GetWatermark and repaints.
                if (m_watermarkImage != value)
                {
                    m_watermarkImage = value;
                    DisposeWatermark();
                    this.Invalidate();
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.SmallImageList", "The ImageList to get the small images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList SmallImageList
        {
            get
            {
                return _smIms;
            }
            set
            {
                // Moves the RecreateHandle and Disposed subscriptions from the old list to the new
                // one and schedules a full restyle and relayout; the medium and large lists follow
                // the same pattern.
                if (_smIms != value)
                {
                    if (_smIms != null)
                    {
                        _smIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                        _smIms.Disposed -= sml_Disposed;
                    }

                    _smIms = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(imageList_RecreateHandle);
                        value.Disposed += sml_Disposed;
                    }

                    UpdateState(true, true);
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.MediumImageList", "The ImageList to get the medium images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList MediumImageList
        {
            get { return _mdIms; }
            set
            {
                if (_mdIms != value)
                {
                    if (_mdIms != null)
                    {
                        _mdIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                        _mdIms.Disposed -= mdl_Disposed;
                    }

                    _mdIms = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(imageList_RecreateHandle);
                        value.Disposed += mdl_Disposed;
                    }

                    UpdateState(true, true);
                }
            }
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.LargeImageList", "The ImageList to get the large images to display on the Ribbon.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList LargeImageList
        {
            get { return _lgIms; }
            set
            {
                if (_lgIms != value)
                {
                    if (_lgIms != null)
                    {
                        _lgIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                        _lgIms.Disposed -= lgl_Disposed;
                    }

                    _lgIms = value;

                    if (value != null)
                    {
                        value.RecreateHandle += new EventHandler(imageList_RecreateHandle);
                        value.Disposed += lgl_Disposed;
                    }

                    UpdateState(true, true);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonStyle RibbonStyle
        {
            get
            {
                // Creates the default style on first read. The nested this.RibbonStyle read inside
                // the update block sees the field already assigned, so it returns the new instance
                // instead of recursing.
                if (_ribbonStyle == null)
                {
                    _ribbonStyle = new RibbonStyle();
                    _ribbonStyle.BeginUpdate();
                    _ribbonStyle.SetDefaultDarkLightCurrentValuesOutsideTheme(this.RibbonStyle._defaultLightStyle, this.RibbonStyle._defaultDarkStyle);
                    _ribbonStyle.RescaleValues(GetDeviceDpi(), GetDeviceDpi(), this);
                    _ribbonStyle.EndUpdate();
                    _ribbonStyle.StyleChanged += new EventHandler(RibbonStyle_StyleChanged);
                }

                return _ribbonStyle;
            }
            set
            {
                // The ribbon owns its style: the previous one is unsubscribed and disposed when
                // replaced. After assigning null the field stays empty until the next read creates
                // a default style.
                if (_ribbonStyle != value)
                {
                    DisposeRibbonStyle();
                    _ribbonStyle = value;

                    if (value != null)
                        _ribbonStyle.StyleChanged += new EventHandler(RibbonStyle_StyleChanged);
                    // Runs the change handler directly, since the new style has raised no event.
                    RibbonStyle_StyleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Marks the style dirty, refreshes group visibility modes and runs the full
        /// restyle-and-relayout path.
        /// </summary>
        void RibbonStyle_StyleChanged(object sender, EventArgs e)
        {
            IsStyleDirty = true;
            UpdateVisibilityModes();
            ReapplyStyleAndRecalcLayout();
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ToolTipSettings ToolTipSettings { get; }

        protected bool ShouldSerializeToolTipSettings()
        {
            return UiHelper.HasSerializableProperties(this.ToolTipSettings);
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.Tabs", "Gets the tabs collection of this C1Ribbon.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabCollection Tabs { get; }

        protected bool ShouldSerializeTabs()
        {
            return this.Tabs.Count > 0;
        }

        [C1Category("Items")]
        [C1Description("C1Ribbon.ContextualTabGroups", "Gets the collection of contextual tab groups.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonTabGroupCollection ContextualTabGroups { get; }

        protected bool ShouldSerializeContextualTabGroups()
        {
            return this.ContextualTabGroups.Count > 0;
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ShowContextualGroupsHeaders", "The value indicating whether the headers of contextual groups are displayed.")]
        [DefaultValue(true)]
        public bool ShowContextualGroupsHeaders
        {
            get { return _showHeadersOfContextualGroups; }
            set
            {
                if (_showHeadersOfContextualGroups != value)
                {
                    _showHeadersOfContextualGroups = value;
                    UpdateState(true, true);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonTab SelectedTab
        {
            get
            {
                // Maps between the public RibbonTab and its XRibbonTab element; null means no tab
                // is selected.
                XRibbonTab selected = Root.SelectedTab;
                if (selected != null)
                    return (RibbonTab)selected.RibbonItem;
                return null;
            }
            set
            {
                Root.SelectedTab = value != null ? value.XRibbonTab : null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedTabIndex
        {
            get
            {
                return Root.SelectedTabIndex;
            }
            set
            {
                Root.SelectedTabIndex = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QatItemNames
        {
            get
            {
                // Joins the names of QAT items with ';', using the inner group's name for a group
                // button and skipping unnamed items. Example: a button btnCut, an unnamed item and
                // a group button for grpFont give "btnCut;grpFont".
                StringBuilder sb = new StringBuilder();

                if (_ribbonQat != null)
                {
                    foreach (RibbonItem item in _ribbonQat.Items)
                    {
                        string name = item is RibbonQatGroupButton
                            ? ((RibbonQatGroupButton)item).InnerGroup.Name
                            : item.Name;

                        if (!string.IsNullOrEmpty(name))
                            sb.Append(name).Append(';');
                    }
                }

                if (sb.Length > 0)
                {
                    // Drops the trailing separator.
                    sb.Length--;
                    return sb.ToString();
                }
                return string.Empty;
            }
            set
            {
                // Rebuilds the QAT from a ';'-separated list while HoldingItems is set. Blank
                // entries are dropped, names are trimmed and looked up with GetItemByID, and names
                // that resolve to neither a RibbonItem nor a RibbonGroup are skipped. Nothing
                // happens before the QAT exists.
                if (_ribbonQat != null)
                {
                    RibbonQatItemCollection qatItems = _ribbonQat.Items;

                    qatItems.HoldingItems = true;
                    qatItems.Clear();

                    if (!string.IsNullOrEmpty(value))
                    {
                        string[] names = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < names.Length; i++)
                        {
                            Component item = GetItemByID(names[i].Trim());

                            if (item is RibbonItem)
                                qatItems.Add((RibbonItem)item);
                            else if (item is RibbonGroup)
                                qatItems.Add((RibbonGroup)item);
                        }
                    }

                    qatItems.HoldingItems = false;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string QatItemIDs
        {
            get { return QatItemNames; }
            set { QatItemNames = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public new TextRenderingHint TextRenderingHint
        {
            get { return base.TextRenderingHint; }
            set { base.TextRenderingHint = value; }
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
        [Localizable(true)]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // When hosted in a C1RibbonForm that is also the stored parent, the form's
                // _needRedoLayout flag is cleared during the base assignment and restored
                // afterwards, so code run by the visibility change sees it as false.
                C1RibbonForm form = ActiveForm as C1RibbonForm;
                if (form == null || ActiveForm != _visibleParent)
                {
                    base.Visible = value;
                    return;
                }

                bool needRedoLayout = form._needRedoLayout;
                form._needRedoLayout = false;
                base.Visible = value;
                form._needRedoLayout = needRedoLayout;
            }
        }

        [Browsable(false)]
        [Localizable(false)]
        public new Point Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }

        [Browsable(false)]
        [Localizable(false)]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        /// <summary>
        /// Assignments to this and to the overridden layout, color and border properties below are
        /// discarded; the values set through base in the constructor stay in effect.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public new System.Windows.Forms.Padding Padding
        {
            get { return base.Padding; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AnchorStyles Anchor
        {
            get { return base.Anchor; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MaximumSize
        {
            get { return base.MaximumSize; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Size MinimumSize
        {
            get { return base.MinimumSize; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DockStyle Dock
        {
            get { return base.Dock; }
            set { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(false)]
        public new bool TabStop
        {
            // Always reports false; the setter is ignored, as is TabIndex's, which always reads 0.
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(0)]
        public new int TabIndex { get { return 0; } set { } }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override ScrollBars ScrollBars
        {
            get { return base.ScrollBars; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Point ScrollPosition
        {
            get { return base.ScrollPosition; }
            set { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Size ScrollSize
        {
            get { return base.ScrollSize; }
            // The scroll size is passed to base only once a window handle exists.
            set { if (IsHandleCreated) base.ScrollSize = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ScrollTrack
        {
            get { return base.ScrollTrack; }
            set { }
        }
        #endregion Public members

        #region Events

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.UpdatingItemFont", "Occurs before a font is applied to a ribbon item.")]
        public event EventHandler<UpdatingItemFontEventArgs> UpdatingItemFont;
        protected virtual void OnUpdatingItemFont(UpdatingItemFontEventArgs e)
        {
            if (UpdatingItemFont != null)
                UpdatingItemFont(this, e);
        }

        [C1Category("Appearance")]
        [C1Description("C1Ribbon.UpdatingItemStyle", "Occurs before a style is applied to a ribbon item.")]
        public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;
        protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
        {
            if (UpdatingItemStyle != null)
                UpdatingItemStyle(this, e);
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.PopupToolTip", "Occurs before a tooltip is displayed.")]
        public event EventHandler<ToolTipPositionEventArgs> PopupToolTip;
        protected virtual void OnPopupToolTip(ToolTipPositionEventArgs e)
        {
            if (PopupToolTip != null)
                PopupToolTip(this, e);
        }

        [C1Category("Action")]
        [C1Description("C1Ribbon.RibbonEvent", "Occurs when other Ribbon events occur.")]
        public event EventHandler<RibbonEventArgs> RibbonEvent;
        protected virtual void OnRibbonEvent(RibbonEventArgs e)
        {
            if (RibbonEvent != null)
                RibbonEvent(this, e);
        }

        [C1Category("Action")]
        [C1Description("C1Ribbon.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
        public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;
        protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
        {
            if (ToolTipLinkClicked != null)
                ToolTipLinkClicked(this, e);
        }

        /// <summary>
        /// Closes popups and dismisses the tooltip before raising ToolTipLinkClicked; nothing
        /// happens once the control is disposed.
        /// </summary>
        internal void RaiseTooltipLinkClick(object sender, C1SuperLabelLinkClickedEventArgs e)
        {
            if (IsDisposed)
                return;

            CloseAllPopups();
            UiHelper.DismissTooltip(this, sender as C1SuperTooltipBase);

            OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.SelectedTabChanged", "Occurs when the tab selection changes.")]
        public event EventHandler SelectedTabChanged;
        protected virtual void OnSelectedTabChanged(EventArgs e)
        {
            if (SelectedTabChanged != null)
                SelectedTabChanged(this, e);
        }
        /// <summary>
        /// The internal Raise methods do not raise their events once the control is disposed.
        /// </summary>
        internal void RaiseSelectedTabChanged()
        {
            if (IsDisposed)
                return;
            OnSelectedTabChanged(EventArgs.Empty);
        }

        [C1Category("PropertyChanged", "Property Changed")]
        [C1Description("C1Ribbon.MinimizedChanged", "Occurs when the value of the Minimized property changes.")]
        public event EventHandler MinimizedChanged;
        protected virtual void OnMinimizedChanged(EventArgs e)
        {
            if (MinimizedChanged != null)
                MinimizedChanged(this, e);
        }
        internal void RaiseMinimizedChanged()
        {
            if (IsDisposed)
                return;
            OnMinimizedChanged(EventArgs.Empty);
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ViewChanged", "Occurs when the ViewMode changes.")]
        public event EventHandler ViewChanged;
        protected virtual void OnViewChanged(EventArgs e)
        {
            if (ViewChanged != null)
                ViewChanged(this, e);
        }

        internal void RaiseViewChanged()
        {
            if (IsDisposed)
                return;
            OnViewChanged(EventArgs.Empty);
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ContextMenuPopup", "Occurs before the contextual menu is displayed.")]
        public event EventHandler<ContextMenuPopupEventArgs> ContextMenuPopup;
        protected virtual void OnContextMenuPopup(ContextMenuPopupEventArgs e)
        {
            if (ContextMenuPopup != null)
                ContextMenuPopup(this, e);
        }
        internal void RaiseContextMenuPopup(ContextMenuPopupEventArgs eventArgs)
        {
            if (IsDisposed)
                return;
            OnContextMenuPopup(eventArgs);
        }

        [C1Category("Behavior")]
        [C1Description("C1Ribbon.ContextMenuCollapse", "Occurs when the contextual menu collapses.")]
        public event EventHandler ContextMenuCollapse;
        protected virtual void OnContextMenuCollapse(EventArgs e)
        {
            if (ContextMenuCollapse != null)
                ContextMenuCollapse(this, e);
        }
        internal void RaiseContextMenuCollapse()
        {
            if (IsDisposed)
                return;
            OnContextMenuCollapse(EventArgs.Empty);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
        public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;
        protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
        {
            if (ControlHostFromXmlNode != null)
                ControlHostFromXmlNode(this, e);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.RibbonDeserialized", "Occurs when the C1Ribbon control is loaded from XML.")]
        public event EventHandler<EventArgs> RibbonDeserialized;
        protected virtual void OnRibbonDeserialized(EventArgs e)
        {
            if (RibbonDeserialized != null)
                RibbonDeserialized(this, e);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
        public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
        protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
        {
            if (ItemDeserialized != null)
                ItemDeserialized(this, e);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.GroupDeserialized", "Occurs when a RibbonGroup is loaded from XML.")]
        public event EventHandler<GroupDeserializedEventArgs> GroupDeserialized;
        protected virtual void OnGroupDeserialized(GroupDeserializedEventArgs e)
        {
            if (GroupDeserialized != null)
                GroupDeserialized(this, e);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.TabDeserialized", "Occurs when a RibbonTab is loaded from XML.")]
        public event EventHandler<TabDeserializedEventArgs> TabDeserialized;
        protected virtual void OnTabDeserialized(TabDeserializedEventArgs e)
        {
            if (TabDeserialized != null)
                TabDeserialized(this, e);
        }

        [C1Category("Serialization")]
        [C1Description("C1Ribbon.TabGroupDeserialized", "Occurs when a RibbonContextualTabGroup is loaded from XML.")]
        public event EventHandler<TabGroupDeserializedEventArgs> TabGroupDeserialized;
        protected virtual void OnTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
            if (TabGroupDeserialized != null)
                TabGroupDeserialized(this, e);
        }

        /// <summary>
        /// Raised by SetBoundsCore with the old and new bounds; ISupportUia.BoundsChanged
        /// subscribes through it.
        /// </summary>
        internal event EventHandler<BoundsChangedEventArgs> SizeBoundsChanged;
        #endregion

        #region Hider members

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new AutoSizeElement AutoSizeElement
        {
            get { return base.AutoSizeElement; }
            set { }
        }

        /// <summary>
        /// Subscriptions to these hidden events are discarded, so handlers added through a C1Ribbon
        /// reference never run.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler BackColorChanged
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler BackgroundImageChanged
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler DockChanged
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event EventHandler ForeColorChanged
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event ControlEventHandler ControlAdded
        {
            add { }
            remove { }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public new event ControlEventHandler ControlRemoved
        {
            add { }
            remove { }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Nests: only the outermost call turns redrawing off with WM_SETREDRAW, and only when a
        /// handle exists; inner calls just increment the count.
        /// </summary>
        public void BeginUpdate()
        {
            if (_updateSuppressionCount > 0)
            {
                _updateSuppressionCount++;
                return;
            }

            _updateSuppressionCount = 1;

            if (IsHandleCreated)
                Win32.SendMessage(this.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Example: Begin, Begin, End leaves the count at 1 and does nothing else; the final End
        /// resets it to 0, re-enables redrawing, invalidates children, then runs pending
        /// visibility-mode, layout and saved-Minimized work. An End with the count already 0 does
        /// nothing.
        /// </summary>
        public void EndUpdate()
        {
            if (_updateSuppressionCount > 1)
            {
                _updateSuppressionCount--;
                return;
            }
            else if (_updateSuppressionCount != 0)
            {
                _updateSuppressionCount = 0;

                if (IsHandleCreated)
                {
                    Win32.SendMessage(this.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                    this.Invalidate(true);
                }

                // Visibility modes are refreshed before the relayout that uses them.
                if (_needRecalcLayout)
                    UpdateVisibilityModes();

                if (_needReapplyTheme || _needRecalcLayout)
                    DoRedoLayout();

                ApplySavedMinimized();
            }
        }

        bool _updating { get { return _updateSuppressionCount != 0; } }

        /// <summary>
        /// Shows the ribbon context menu anchored to a control. The point overloads place it at pt,
        /// right-aligned when the layout is right-to-left or when Right alignment is requested. All
        /// three need the root element.
        /// </summary>
        public void ShowContextMenu(Control control)
        {
            _ribbonElemInt.QatMenu.ShowRibbonContextMenu(control, null, Point.Empty, false);
        }
        public void ShowContextMenu(Point pt, RibbonItem item = null)
        {
            _ribbonElemInt.QatMenu.ShowRibbonContextMenu(null, item, pt, IsRightToLeftLayout);
        }
        public void ShowContextMenu(Point pt, LeftRightAlignment alignment, RibbonItem item = null)
        {
            _ribbonElemInt.QatMenu.ShowRibbonContextMenu(null, item, pt, alignment == LeftRightAlignment.Right);
        }

        /// <summary>
        /// Returns the ribbon item that owns a TextBox used for in-place editing, found through the
        /// EditBoxElement stored in its Tag; any other control gives null.
        /// </summary>
        public static RibbonItem GetHostRibbonItem(Control control)
        {
            if (control is TextBox)
            {
                EditBoxElement host = control.Tag as EditBoxElement;
                if (host != null)
                    return host.Owner.RibbonItem;
            }

            return null;
        }

        /// <summary>
        /// Searches in a fixed order and returns the first match: QAT holder items, context menu,
        /// application menu panes, backstage panes, the three toolbars, then regular tabs (tab,
        /// group, group items) and contextual groups (group, tab, group, items). Null or empty
        /// names give null; tab and group names compare case-sensitively.
        /// </summary>
        public Component GetItemByName(string name)
        {
            Component found = null;

            if (!String.IsNullOrEmpty(name))
            {
                if (RibbonUtil.FindItemByName(name, QatItemsHolder, ref found))
                    return found;
                if (RibbonUtil.FindItemByName(name, ContextMenuItems, ref found))
                    return found;

                if (_ribbonApplicationMenu != null)
                {
                    if (RibbonUtil.FindItemByName(name, _ribbonApplicationMenu.LeftPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(name, _ribbonApplicationMenu.RightPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(name, _ribbonApplicationMenu.BottomPaneItems, ref found))
                        return found;
                }

                if (_backstageView != null)
                {
                    if (RibbonUtil.FindItemByName(name, _backstageView.LeftPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(name, _backstageView.LeftBottomPaneItems, ref found))
                        return found;
                }

                if (_ribbonConfigToolBar != null && RibbonUtil.FindItemByName(name, _ribbonConfigToolBar.Items, ref found))
                    return found;
                if (_ribbonTopToolBar != null && RibbonUtil.FindItemByName(name, _ribbonTopToolBar.Items, ref found))
                    return found;
                if (_ribbonBottomToolBar != null && RibbonUtil.FindItemByName(name, _ribbonBottomToolBar.Items, ref found))
                    return found;

                foreach (RibbonTab tab in Tabs)
                {
                    if (name.Equals(tab.Name))
                        return tab;

                    foreach (RibbonGroup grp in tab.Groups)
                    {
                        if (name.Equals(grp.Name))
                            return grp;
                        if (RibbonUtil.FindItemByName(name, grp.Items, ref found))
                            return found;
                    }
                }

                foreach (RibbonContextualTabGroup grp in ContextualTabGroups)
                {
                    if (name.Equals(grp.Name))
                        return grp;

                    foreach (RibbonTab tab in grp.Tabs)
                    {
                        if (name.Equals(tab.Name))
                            return tab;

                        foreach (RibbonGroup grp2 in tab.Groups)
                        {
                            if (name.Equals(grp2.Name))
                                return grp2;
                            if (RibbonUtil.FindItemByName(name, grp2.Items, ref found))
                                return found;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetItemByName except that tab names and contextual group names are never
        /// matched, so only items and groups come back; QatItemNames relies on this.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Component GetItemByID(string ID)
        {
            Component found = null;

            if (!String.IsNullOrEmpty(ID))
            {
                if (RibbonUtil.FindItemByName(ID, QatItemsHolder, ref found))
                    return found;
                if (RibbonUtil.FindItemByName(ID, ContextMenuItems, ref found))
                    return found;

                if (_ribbonApplicationMenu != null)
                {
                    if (RibbonUtil.FindItemByName(ID, _ribbonApplicationMenu.LeftPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(ID, _ribbonApplicationMenu.RightPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(ID, _ribbonApplicationMenu.BottomPaneItems, ref found))
                        return found;
                }

                if (_backstageView != null)
                {
                    if (RibbonUtil.FindItemByName(ID, _backstageView.LeftPaneItems, ref found))
                        return found;
                    if (RibbonUtil.FindItemByName(ID, _backstageView.LeftBottomPaneItems, ref found))
                        return found;
                }

                if (_ribbonConfigToolBar != null && RibbonUtil.FindItemByName(ID, _ribbonConfigToolBar.Items, ref found))
                    return found;
                if (_ribbonTopToolBar != null && RibbonUtil.FindItemByName(ID, _ribbonTopToolBar.Items, ref found))
                    return found;
                if (_ribbonBottomToolBar != null && RibbonUtil.FindItemByName(ID, _ribbonBottomToolBar.Items, ref found))
                    return found;

                foreach (RibbonTab tab in Tabs)
                {
                    foreach (RibbonGroup grp in tab.Groups)
                    {
                        if (ID.Equals(grp.Name))
                            return grp;
                        if (RibbonUtil.FindItemByName(ID, grp.Items, ref found))
                            return found;
                    }
                }

                foreach (RibbonContextualTabGroup grp in ContextualTabGroups)
                    foreach (RibbonTab tab in grp.Tabs)
                        foreach (RibbonGroup grp2 in tab.Groups)
                        {
                            if (ID.Equals(grp2.Name))
                                return grp2;
                            if (RibbonUtil.FindItemByName(ID, grp2.Items, ref found))
                                return found;
                        }
            }

            return null;
        }

        /// <summary>
        /// Gets the RibbonItem or RibbonGroup located at the specified point.
        /// </summary>
        /// <param name="point">The System.Drawing.Point to evaluate and return.</param>
        /// <returns>The RibbonItem or RibbonGroup located at the specified point.</returns>
        public Component GetItemAt(Point point)
        {
            // Walks up from the hit element to the first ribbon element, maps group and QAT group
            // buttons to their group and the QAT customize button to the QAT, and keeps its item
            // only if that is an item, group, tab or contextual group.
            Element elem = HitTest(point);

            while (elem != null && !(elem is IRibbonElement))
                elem = elem.Parent;

            if (elem is XRibbonGroupButton)
                elem = ((XRibbonGroupButton)elem).Group;
            else if (elem is XRibbonQatGroupButton)
                elem = ((XRibbonQatGroupButton)elem).Group;
            else if (elem is QatCustomizeButton)
                elem = Root.QuickAccessToolbar;

            Component found = null;

            if (elem != null)
            {
                IRibbonItem item = ((IRibbonElement)elem).RibbonItem;

                if (item is RibbonItem || item is RibbonGroup || item is RibbonTab || item is RibbonContextualTabGroup)
                    found = (Component)item;
            }

            // A point inside the client area that hits no such element returns the ribbon itself;
            // a point outside it returns null.
            if (found == null)
            {
                if (ClientRectangle.Contains(point))
                    found = this;
            }

            return found;
        }

        /// <summary>
        /// Gets the RibbonItem or RibbonGroup located at the specified point.
        /// </summary>
        /// <param name="x">The x-coordinate of the location to return.</param>
        /// <param name="y">The y-coordinate of the location to return.</param>
        /// <returns>The RibbonItem or RibbonGroup located at the specified point.</returns>
        public Component GetItemAt(int x, int y)
        {
            return GetItemAt(new Point(x, y));
        }

        /// <summary>
        /// Gets the bounding rectangle of the specified RibbonItem or RibbonGroup in the Ribbon control.
        /// </summary>
        /// <param name="item">The RibbonItem or RibbonGroup to retrieve the bounding rectangle for.</param>
        /// <returns>A System.Drawing.Rectangle that represents the bounding rectangle of the specified RibbonItem or RibbonGroup.</returns>
        public Rectangle GetItemBounds(Component item)
        {
            // Throws on null. An item whose element is not currently hosted falls back to the
            // first of its shared synchronized elements that is.
            if (item == null)
                throw new ArgumentNullException("item");

            Element elem = null;

            if (item is RibbonItem)
            {
                elem = ((RibbonItem)item).XRibbonElement;

                if (elem.HostControl == null)
                {
                    // search for displayed element
                    foreach (XRibbonElement linker in ((RibbonItem)item).SharedItem.SyncElements)
                    {
                        if (linker.HostControl != null)
                        {
                            elem = linker;
                            break;
                        }
                    }
                }
            }
            else if (item is RibbonGroup)
            {
                elem = ((RibbonGroup)item).XRibbonGroup;
            }
            else if (item is RibbonTab)
            {
                elem = ((RibbonTab)item).XRibbonTab;
            }

            // Elements hosted by another control give Rectangle.Empty, since bounds are reported
            // only in this control's coordinates.
            if (elem != null && elem.HostControl == this)
                return GetBounds(elem);
            return Rectangle.Empty;
        }

        /// <summary>
        /// Close all controls popups.
        /// </summary>
        public void CloseAllPopups()
        {
            // Dismisses the one active drop-down, whichever control opened it.
            if (DropDownForm.ActiveDropDown != null)
                DropDownForm.ActiveDropDown.DismissOnUiThread();
        }

        /// <summary>
        /// When minimized and not expanding, the tab is clicked with AutoDropDown switched off and
        /// then restored; otherwise the index is simply selected.
        /// </summary>
        public void SelectTab(int idx, bool expand)
        {
            if (Minimized && !expand)
            {
                XRibbonTab tab = Root.GetTabAt(idx);

                if (tab != null)
                {
                    bool wasAutoDropDown = tab.AutoDropDown;
                    tab.AutoDropDown = false;
                    tab.PerformClick();
                    tab.AutoDropDown = wasAutoDropDown;
                }
            }
            else
                SelectedTabIndex = idx;
        }

        /// <summary>
        /// Throws on null. Creates the handle if needed and lays out a dirty, hosted element's root
        /// first, so the returned icon reflects current settings.
        /// </summary>
        public Image GetItemImage(RibbonItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (!IsHandleCreated)
                CreateHandle();

            XRibbonElement linker = item.XRibbonElement;

            if (linker.IsDirty && linker.HostControl != null)
                linker.Root.Layout();

            return linker.GetIconImage();
        }

        /// <summary>
        /// Uses the current style's dark-theme flag.
        /// </summary>
        public Image GetPresetImage(string key, int size)
        {
            return GetPresetImage(key, size, this.RibbonStyle.IsDarkTheme);
        }
        public Image GetPresetImage(string key, int size, bool isDarkTheme)
        {
            return PresetImageManager.GetImage(size, key, -1, isDarkTheme);
        }
        #endregion

        #region Internal

        /// <summary>
        /// Tests mouse-over by window handle instead of by client rectangle.
        /// </summary>
        protected override bool IsMouseInsideXView()
        {
            return UiHelper.IsMouseOverWindow(this.Handle);
        }

        /// <summary>
        /// A font change dirties the style and every element before the full restyle-and-relayout.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            IsStyleDirty = true;
            if (_ribbonElemInt != null)
                RibbonUtil.MarkDirty(_ribbonElemInt);
            ReapplyStyleAndRecalcLayout();
        }

        /// <summary>
        /// Handle creation, painting, the ancestor hook and deferred layout are bracketed by
        /// RibbonUtil.ReserveMargin/ReserveGutter/ReservePadding with a different number at each
        /// site and run under the static RibbonUtil.SyncRoot lock, so these sections are serialized
        /// across threads.
        /// </summary>
        protected override void CreateHandle()
        {
            RibbonUtil.ReserveMargin(26);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(26);
                base.CreateHandle();
            }
            RibbonUtil.ReservePadding(26);
        }

        /// <summary>
        /// Nothing is painted while updates are suppressed; otherwise pending style, theme,
        /// view-mode and layout work runs first unless ApplyThemeOnTheFly is already on the stack.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_updating)
                return;

            RibbonUtil.ReserveMargin(27);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(27);
                if (!_applyThemePaintFlag)
                    ApplyThemeOnTheFly();
                base.OnPaint(e);
            }
            RibbonUtil.ReservePadding(27);
        }

        /// <summary>
        /// Background painting is skipped during BeginUpdate as well.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (!_updating)
                base.OnPaintBackground(pevent);
        }

        private delegate IntPtr WndProcHook(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Window procedure installed on ribbon ancestors by HookToParentsFrameworkMessages. Other
        /// messages go to each window's saved procedure; the first WM_NCHITTEST restores that
        /// procedure, forgets the window and answers -1 (HTTRANSPARENT), so the hook lasts for one
        /// hit test per window.
        /// </summary>
        private static IntPtr _FrameworkMarkoff(IntPtr hWnd, int uMsg, IntPtr wParam, IntPtr lParam)
        {
            RibbonUtil.ReserveMargin(1);
            IntPtr result;
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(1);
                IntPtr oldProc = oldProcs[hWnd];

                if (uMsg != WM_NCHITTEST)
                {
                    result = Win32.CallWindowProc(oldProc, hWnd, uMsg, wParam, lParam);
                }
                else
                {
                    oldProcs.Remove(hWnd);
                    Win32.SetWindowLongPtr(hWnd, GWLP_WNDPROC, oldProc);
                    result = new IntPtr(-1);
                }
            }
            RibbonUtil.ReservePadding(1);
            return result;
        }

        /// <summary>
        /// Original window procedures of hooked ancestors, keyed by window handle; shared by all
        /// ribbons and guarded by RibbonUtil.SyncRoot.
        /// </summary>
        static readonly Dictionary<IntPtr, IntPtr> oldProcs = new Dictionary<IntPtr, IntPtr>();
        /// <summary>
        /// Static, so its native pointer does not depend on any one ribbon instance staying alive.
        /// </summary>
        static readonly WndProcHook DelegateMainWindowMessage = new WndProcHook(_FrameworkMarkoff);

        /// <summary>
        /// Subclasses each ancestor from the direct parent up to, but not including, the attached
        /// form, recording every previous window procedure, so the next hit test on those windows
        /// is answered by _FrameworkMarkoff.
        /// </summary>
        void HookToParentsFrameworkMessages()
        {
            RibbonUtil.ReserveMargin(2);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(2);
                Control p = this.Parent;
                while (p != null && p != ActiveForm)
                {
                    IntPtr hwnd = p.Handle;
                    IntPtr oldProc = Win32.SetWindowLongPtr(hwnd, GWLP_WNDPROC, _hookProcPointer);

                    if (oldProc == IntPtr.Zero)
                    {
                        Win32.SetWindowLongPtr(hwnd, GWLP_WNDPROC, oldProc);
                        break;
                    }

                    oldProcs.Add(hwnd, oldProc);
                    p = p.Parent;
                }
            }
            RibbonUtil.ReservePadding(2);
        }

        protected override void WndProc(ref Message m)
        {
            // Reading Root builds the element tree if it does not exist yet, so every branch below
            // can use it.
            RibbonLayoutPanel root = Root;

            switch (m.Msg)
            {
                // WM_CLOSE never reaches base: capture is released and the attached form's
                // DrawIcon is called instead.
                case WM_CLOSE:
                    m.Result = IntPtr.Zero;
                    if (ActiveForm != null)
                    {
                        Win32.ReleaseCapture();
                        ActiveForm.DrawIcon();
                    }
                    return;

                case WM_ERASEBKGND:
                    // During BeginUpdate the background is reported as already erased (nonzero
                    // result), so nothing is painted while redrawing is off.
                    if (_updating)
                    {
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;

                // A click moves key-tip focus before normal processing.
                case WM_LBUTTONDOWN:
                    _keyTipHandlerHelper.MoveKeyTipFocus();
                    break;

                case WM_CONTEXTMENU:
                    // In the designer the context-menu message is dropped.
                    if (DesignMode)
                        return;
                    break;

                // The title bar gets first chance at non-client mouse messages; a true return
                // consumes the message.
                case WM_NCLBUTTONUP:
                    if (root.TitleBar.ProcessNcLButtonUp(ref m))
                        return;
                    break;

                case WM_NCLBUTTONDOWN:
                    if (root.TitleBar.ProcessNcLButtonDown(ref m))
                        return;
                    break;

                case WM_NCMOUSEMOVE:
                    if (root.TitleBar.ProcessNcMouseMove(ref m))
                        return;
                    break;

                // Only at run time with a managed form: caption space not covered by the caption
                // text, and empty tab-row space, answer -1 after hooking the ancestors; the form
                // icon answers HTSYSMENU; the title bar buttons are tried last.
                case WM_NCHITTEST:
                    if (IsFormManaged && !DesignMode)
                    {
                        int x = Win32.GET_X_LPARAM(m.LParam);
                        int y = Win32.GET_Y_LPARAM(m.LParam);
                        bool backstage = Root.IsBackstageOpen;
                        // While backstage is open there is no caption text to exclude, and the
                        // backstage title bar's caption area is used instead.
                        bool overCaptionText = !backstage
                                && RectangleToScreen(GetBounds(root.QuickAccessPanel.TitlePanel)).Contains(x, y);

                        Element captionArea = root.QuickAccessPanel;
                        if (backstage)
                            captionArea = root.BackstageView.TitleBar.CaptionArea;
                        Rectangle captionRect = RectangleToScreen(GetBounds(captionArea));

                        if (captionRect.Contains(x, y) && !overCaptionText)
                        {
                            HookToParentsFrameworkMessages();
                            m.Result = new IntPtr(-1);
                            return;
                        }

                        if (((IRibbonFormHost)this).IsInTabArea(x, y))
                        {
                            HookToParentsFrameworkMessages();
                            m.Result = new IntPtr(-1);
                            return;
                        }

                        RowPanel iconRow = root.FormIconRow;
                        if (iconRow.Visible && RectangleToScreen(GetBounds(iconRow)).Contains(x, y))
                        {
                            m.Result = new IntPtr(HTSYSMENU);
                            return;
                        }

                        if (root.TitleBar.ProcessNcHitTest(ref m))
                            return;
                    }
                    break;

                case WM_GETOBJECT:
                    // A UI Automation root request creates the provider if needed, initializes it
                    // and returns it; ignored in the designer.
                    if (m.LParam == (IntPtr)AutomationInteropProvider.RootObjectId && !DesignMode)
                    {
                        InitUiaControl();
                        m.Result = AutomationInteropProvider.ReturnRawElementProvider(this.Handle, m.WParam, m.LParam, UiaProvider);
                        return;
                    }
                    break;
            }

            base.WndProc(ref m);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            HandledMouseEventArgs he = e as HandledMouseEventArgs;
            // Wheel switching applies only with the tab row shown, no open drop-down and no
            // C1RibbonForm host, and only if no earlier handler marked the event handled.
            if (!HideTabHeaderRow && DropDownForm.ActiveDropDown == null && !(ActiveForm is C1RibbonForm))
            {
                if (he == null || !he.Handled)
                {
                    Form form = FindForm();
                    if (form != null)
                    {
                        Control active = UiHelper.GetDeepestActiveControl(form);
                        // A focused TextBox directly inside the ribbon keeps the wheel; the event
                        // is marked handled without switching tabs.
                        if (active is TextBox && this == active.Parent)
                        {
                            if (he != null)
                                he.Handled = true;
                            return;
                        }
                    }

                    Rectangle rc = RectangleToScreen(Bounds);
                    if (rc.Contains(Cursor.Position))
                    {
                        _keyTipHandlerHelper.MoveKeyTipFocus();
                        // Wheel down (negative delta) moves to the next tab and wheel up to the
                        // previous one, without wrapping at either end.
                        SelectTab(e.Delta < 0, false);
                        if (he != null)
                            he.Handled = true;
                    }
                }
            }
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // A minimized ribbon unchecks its open tab when focus leaves.
            RibbonLayoutPanel root = _ribbonElemInt;
            if (root != null && root.IsHidden)
                root.UncheckTab(root.SelectedTab);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                // In the designer, a left click on a disabled, unselected tab still clicks it.
                if (e.Button == MouseButtons.Left && DesignMode)
                {
                    XRibbonTab tab = HitTest(e.Location) as XRibbonTab;
                    if (tab != null && !tab.IsEnabled && !tab.Checked)
                        tab.ClickTab();
                }

                base.OnMouseUp(e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            // The root's Enabled is synced before base raises EnabledChanged; a repaint is
            // scheduled afterwards.
            if (_ribbonElemInt != null)
                _ribbonElemInt.Enabled = base.Enabled;

            base.OnEnabledChanged(e);
            UpdateState(false);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // With a form attached only the form's separator is redrawn; otherwise showing the
            // ribbon schedules a restyle and relayout.
            if (ActiveForm != null)
            {
                ApplyVisibility();
            }
            else if (Visible)
            {
                UpdateState(true, true);
            }

            // Hiding the ribbon closes the application menu and the backstage view.
            if (!Visible && _ribbonApplicationMenu != null)
                _ribbonApplicationMenu.DroppedDown = false;
            if (!Visible && _backstageView != null)
                _backstageView.DroppedDown = false;

            // A Minimized value stored while hidden is applied once the ribbon is visible.
            ApplySavedMinimized();
        }

        /// <summary>
        /// The mirrored watermark copy is discarded and the whole style and layout are recomputed.
        /// </summary>
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            DisposeWatermark();
            ReapplyStyleAndRecalcLayout();
        }

        /// <summary>
        /// While IsInvalidateSuppressed is set, base OnInvalidated, and with it the Invalidated
        /// event, is skipped.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            if (!IsInvalidateSuppressed)
                base.OnInvalidated(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            // Moves the Resize and VisibleChanged subscriptions from the previous parent to the
            // new one.
            if (_visibleParent != null)
            {
                _visibleParent.Resize -= new EventHandler(OnParentResized);
                _visibleParent.VisibleChanged -= new EventHandler(VisibleParent_VisibleChanged);
            }

            _visibleParent = Parent;

            if (_visibleParent != null)
            {
                _visibleParent.Resize += new EventHandler(OnParentResized);
                _visibleParent.VisibleChanged += new EventHandler(VisibleParent_VisibleChanged);

                // A ribbon created in code without designer initialization runs BeginInit/EndInit
                // itself when it first gets a parent; otherwise it restyles and relayouts. The
                // minimum-size check follows either way.
                if (!_initialized && !Initializing)
                {
                    ((ISupportInitialize)this).BeginInit();
                    ((ISupportInitialize)this).EndInit();
                }
                else
                    ReapplyStyleAndRecalcLayout();
                XViewUpdateSize();
            }
        }

        void OnParentResized(object sender, EventArgs e)
        {
            Form form = this.FindForm();

            // When the owning form is minimized, the open drop-down is dismissed and a mouse leave
            // is raised.
            if (form != null && form.WindowState == FormWindowState.Minimized)
            {
                if (DropDownForm.ActiveDropDown != null)
                    DropDownForm.ActiveDropDown.DismissOnUiThread();
                OnMouseLeave(EventArgs.Empty);
            }

            // Then the minimum-size check, a relayout, the backstage handle visibility update and
            // a popup close follow on every resize.
            XViewUpdateSize();
            UpdateState(false, true);
            _backstageView?.UpdateHandleVisibility();
            CloseAllPopups();
        }

        void VisibleParent_VisibleChanged(object sender, EventArgs e)
        {
            UpdateState(true, true);
            XViewUpdateSize();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Old bounds are captured before base applies the new ones, so SizeBoundsChanged
            // receives both.
            Rectangle oldBounds = this.Bounds;
            base.SetBoundsCore(x, y, width, height, specified);

            if (SizeBoundsChanged != null)
                SizeBoundsChanged(this, new BoundsChangedEventArgs(oldBounds, this.Bounds));
        }

        void tooltip_LinkClicked(object sender, C1SuperLabelLinkClickedEventArgs eventArgs)
        {
            RaiseTooltipLinkClick(sender, eventArgs);
        }

        /// <summary>
        /// Handle recreation in any of the three image lists schedules a full restyle and relayout.
        /// </summary>
        void imageList_RecreateHandle(object sender, EventArgs e)
        {
            UpdateState(true, true);
        }

        /// <summary>
        /// A disposed small image list is unsubscribed and forgotten, so the ribbon no longer reads
        /// from it; the medium and large handlers do the same. No relayout is requested here.
        /// </summary>
        void sml_Disposed(object sender, EventArgs e)
        {
            if (_smIms != null)
            {
                _smIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                _smIms.Disposed -= new EventHandler(sml_Disposed);
                _smIms = null;
            }
        }

        void mdl_Disposed(object sender, EventArgs e)
        {
            if (_mdIms != null)
            {
                _mdIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                _mdIms.Disposed -= new EventHandler(mdl_Disposed);
                _mdIms = null;
            }
        }

        void lgl_Disposed(object sender, EventArgs e)
        {
            if (_lgIms != null)
            {
                _lgIms.RecreateHandle -= new EventHandler(imageList_RecreateHandle);
                _lgIms.Disposed -= new EventHandler(lgl_Disposed);
                _lgIms = null;
            }
        }

        internal void RaiseMouseEnter()
        {
            this.OnMouseEnter(EventArgs.Empty);
        }

        /// <summary>
        /// Every access builds the element tree on demand, which also creates any missing singleton
        /// part.
        /// </summary>
        internal RibbonLayoutPanel Root
        {
            get
            {
                EnsureRibbonElement();
                return _ribbonElemInt;
            }
        }

        /// <summary>
        /// Unsubscribes, disposes and forgets the owned style; the next RibbonStyle read creates a
        /// default one.
        /// </summary>
        void DisposeRibbonStyle()
        {
            if (_ribbonStyle != null)
            {
                _ribbonStyle.StyleChanged -= new EventHandler(RibbonStyle_StyleChanged);
                _ribbonStyle.Dispose();
                _ribbonStyle = null;
            }
        }

        internal bool IsStyleDirty { get; set; }

        internal bool IsInForm
        {
            get { return ActiveForm != null; }
        }

        internal PlainRowPanel PopupLayer
        {
            get { return _popupLayer; }
        }

        internal RibbonTabAreaPanel KeyTipOverlay
        {
            get { return _keyTipOverlay; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal bool Initializing { get; private set; }

        internal bool IsDeserializing { get; private set; }

        internal bool IsInvalidateSuppressed { get; set; }

        internal bool IsSelectionDeferred { get; set; }

        internal bool IsMeasuringTabs { get; private set; }

        internal bool IsAdjustingGroupSizing { get; private set; }

        /// <summary>
        /// Host form set by IRibbonFormHost.Attach and cleared by Detach; many paths behave
        /// differently when it is null.
        /// </summary>
        internal IRibbonPainter ActiveForm { get; private set; }

        /// <summary>
        /// Reports true before the root exists. Otherwise true if any regular tab is visible, or
        /// any visible tab of a visible contextual group.
        /// </summary>
        internal bool HasVisibleTabs
        {
            get
            {
                if (_ribbonElemInt == null)
                    return true;

                foreach (RibbonTab tab in Tabs)
                    if (tab.Visible)
                        return true;

                foreach (RibbonContextualTabGroup group in ContextualTabGroups)
                    if (group.Visible)
                        foreach (RibbonTab tab in group.Tabs)
                            if (tab.Visible)
                                return true;

                return false;
            }
        }

        /// <summary>
        /// Like HasVisibleTabs, but a visible application menu, or a visible item in a visible
        /// config toolbar, also counts.
        /// </summary>
        internal bool HasVisibleItems
        {
            get
            {
                if (_ribbonElemInt == null || _ribbonApplicationMenu.Visible)
                    return true;

                foreach (RibbonTab tab in Tabs)
                    if (tab.Visible)
                        return true;

                foreach (RibbonContextualTabGroup group in ContextualTabGroups)
                    if (group.Visible)
                        foreach (RibbonTab tab in group.Tabs)
                            if (tab.Visible)
                                return true;

                if (_ribbonConfigToolBar.Visible)
                    foreach (RibbonItem item in _ribbonConfigToolBar.Items)
                        if (item.Visible)
                            return true;
                return false;
            }
        }

        /// <summary>
        /// True only when a form is attached and reports IsPressed; hit testing in WndProc and
        /// layout enabling in the host callbacks depend on it.
        /// </summary>
        internal bool IsFormManaged
        {
            get { return ActiveForm != null && ActiveForm.IsPressed; }
        }

        /// <summary>
        /// Outside a managed form, with the QAT hidden or placed below, the top toolbar is inline
        /// exactly when it is not docked.
        /// </summary>
        internal bool IsTopBarInline
        {
            get
            {
                if (!IsFormManaged)
                {
                    if (!_ribbonQat.Visible || _ribbonQat.BelowRibbon)
                        return !_ribbonTopToolBar.IsDocked;
                }
                return false;
            }
        }

        /// <summary>
        /// Gap around each tab header in device pixels; RecalculateTabsLayout resets it to 12
        /// logical units on every pass and may shrink it down to 4.
        /// </summary>
        internal int TabGap { get; private set; } = 12;

        /// <summary>
        /// Set when even the minimum gap cannot make the tab headers fit.
        /// </summary>
        internal bool TabsCompressed { get; private set; }

        /// <summary>
        /// Right-to-left only when RightToLeft is Yes and any attached form also reports Rtl.
        /// </summary>
        internal bool IsRightToLeftLayout
        {
            get
            {
                return RightToLeft == RightToLeft.Yes && (ActiveForm == null || ActiveForm.Rtl);
            }
        }

        /// <summary>
        /// Disposes only the derived copy; the caller's HeaderWatermark image is left alone.
        /// </summary>
        void DisposeWatermark()
        {
            if (_imgWatermark != null)
            {
                _imgWatermark.Dispose();
                _imgWatermark = null;
            }
        }

        /// <summary>
        /// Returns the header watermark at an opacity given in percent, mirrored for right-to-left.
        /// At 100 or more in left-to-right the original image is returned uncached; below 1 the
        /// result is null. Otherwise a 32-bit ARGB copy is cached with its alpha and reused while
        /// the alpha matches.
        /// </summary>
        internal Image GetWatermark(int alpha)
        {
            Image cur = _imgWatermark;

            if (cur == null || alpha != _cachedWatermarkAlpha)
            {
                DisposeWatermark();

                if (alpha >= 100 && !IsRightToLeftLayout)
                    return m_watermarkImage;

                if (alpha < 1)
                    return null;

                ColorMatrix cmx = null;

                if (alpha < 100)
                {
                    // The matrix scales only the alpha channel. Example: alpha 40 puts 0.4 in the
                    // alpha cell, so a pixel with alpha 255 is drawn at about 102.
                    cmx = new ColorMatrix(
                        new float[][] {
                        new float[] {1, 0, 0, 0, 0},
                        new float[] {0, 1, 0, 0, 0},
                        new float[] {0, 0, 1, 0, 0},
                        new float[] {0, 0, 0, alpha / 100f, 0},
                        new float[] {0, 0, 0, 0, 1}
                    });
                }

                int cx = m_watermarkImage.Width;
                int cy = m_watermarkImage.Height;

                cur = new Bitmap(cx, cy, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(cur))
                {
                    ImageAttributes ia = new ImageAttributes();

                    if (cmx != null)
                        ia.SetColorMatrix(cmx);

                    g.DrawImage(m_watermarkImage,
                                new Rectangle(0, 0, cx, cy),
                                0, 0, cx, cy, GraphicsUnit.Pixel, ia);

                    ia.Dispose();
                }

                // Right-to-left copies, including those at full opacity, are flipped horizontally
                // after drawing.
                if (IsRightToLeftLayout)
                    cur.RotateFlip(RotateFlipType.RotateNoneFlipX);

                _imgWatermark = cur;
                _cachedWatermarkAlpha = alpha;
            }
            return cur;
        }

        /// <summary>
        /// Does nothing until the root and a live application menu exist. The ribbon area hides
        /// with the header row, and the application menu switches to its alternate area only when
        /// the row is hidden, the menu is visible and HideAppMenuWithTHR is false.
        /// </summary>
        internal void ApplyHideTabHeaderRow()
        {
            if (_ribbonElemInt != null && _ribbonApplicationMenu != null && !_ribbonApplicationMenu.IsDisposed)
            {
                bool hide = HideTabHeaderRow;
                _ribbonElemInt.RibbonArea.Visible = !hide;
                _ribbonElemInt.SwitchAppMenuArea(hide && _ribbonApplicationMenu.Visible && !HideAppMenuWithTHR);
            }
        }

        internal bool IsRootCreated()
        {
            return _ribbonElemInt != null;
        }

        internal void EnsureRibbonElement()
        {
            if (_ribbonElemInt == null)
                ForceCreateRibbonElement();
        }

        /// <summary>
        /// Creates any missing singleton part before building the layout panel, then pushes QAT
        /// visibility and shared properties, applies the header-row setting and the enabled state,
        /// and hands the root to the base view last.
        /// </summary>
        void ForceCreateRibbonElement()
        {
            if (_ribbonApplicationMenu == null)
                SetApplicationMenu(new RibbonApplicationMenu());
            if (_ribbonQat == null)
                SetQat(new RibbonQat());
            if (_ribbonConfigToolBar == null)
                SetConfigToolBar(new RibbonConfigToolBar());
            if (_ribbonTopToolBar == null)
                SetTopToolBar(new RibbonTopToolBar());
            if (_ribbonBottomToolBar == null)
                SetBottomToolBar(new RibbonBottomToolBar());

            _ribbonElemInt = new RibbonLayoutPanel(this);

            _ribbonQat.UpdateQatItemsVisibility(true);
            _ribbonQat.OnSharedPropertiesChanged();

            ApplyHideTabHeaderRow();

            _ribbonElemInt.Enabled = Enabled;
            base.Element = _ribbonElemInt;
        }

        /// <summary>
        /// Detaches the five parts, the tab pages, the popup layer and the key-tip overlay from the
        /// old tree before disposing its controls; the parts, popup layer and overlay survive for
        /// the next root.
        /// </summary>
        void DisposeRibbonElement()
        {
            if (_ribbonElemInt != null)
            {
                DisposeApplicationMenu();
                DisposeRibbonQat();
                DisposeRibbonConfigToolBar();
                DisposeRibbonTopToolBar();
                DisposeRibbonBottomToolBar();
                _ribbonElemInt.TabPagesArea.Children.Clear();

                Element parent = PopupLayer.Parent;
                if (parent != null)
                    parent.Children.Remove(PopupLayer);

                parent = KeyTipOverlay.Parent;
                if (parent != null)
                    parent.Children.Remove(KeyTipOverlay);

                _ribbonElemInt.DisposeControls();
                _ribbonElemInt = null;
                base.Element = null;
            }
        }

        /// <summary>
        /// In the designer, adds each unsited part to the ribbon's container so it receives a site.
        /// </summary>
        internal void PerformContainerEvents()
        {
            if (DesignMode)
            {
                IContainer container = this.Container;

                if (_ribbonApplicationMenu.Site == null)
                    container.Add(_ribbonApplicationMenu);
                if (_ribbonQat.Site == null)
                    container.Add(_ribbonQat);
                if (_ribbonConfigToolBar.Site == null)
                    container.Add(_ribbonConfigToolBar);
                if (_ribbonTopToolBar.Site == null)
                    container.Add(_ribbonTopToolBar);
                if (_ribbonBottomToolBar.Site == null)
                    container.Add(_ribbonBottomToolBar);
            }
        }

        /// <summary>
        /// Each Set method stores the part and registers this ribbon as its owner.
        /// </summary>
        void SetApplicationMenu(RibbonApplicationMenu menu)
        {
            _ribbonApplicationMenu = menu;
            ((IRibbonItem)_ribbonApplicationMenu).SetOwner(this, null);
        }

        void SetQat(RibbonQat qat)
        {
            _ribbonQat = qat;
            ((IRibbonItem)_ribbonQat).SetOwner(this, null);
        }

        void SetConfigToolBar(RibbonConfigToolBar configToolBar)
        {
            _ribbonConfigToolBar = configToolBar;
            ((IRibbonItem)_ribbonConfigToolBar).SetOwner(this, null);
        }

        void SetTopToolBar(RibbonTopToolBar topToolBar)
        {
            _ribbonTopToolBar = topToolBar;
            ((IRibbonItem)_ribbonTopToolBar).SetOwner(this, null);
        }

        void SetBottomToolBar(RibbonBottomToolBar bottomToolBar)
        {
            _ribbonBottomToolBar = bottomToolBar;
            ((IRibbonItem)_ribbonBottomToolBar).SetOwner(this, null);
        }

        /// <summary>
        /// Forwards to the designer when one is active; at run time nothing happens.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetGlyphs()
        {
            IRibbonClientDesigner rd = ((IRibbonControl)this).ClientDesigner;
            if (rd != null)
                rd.ResetGlyphsIfNotHovered();
        }

        /// <summary>
        /// Only a managed form is asked to redraw its separator.
        /// </summary>
        internal void ApplyVisibility()
        {
            if (IsFormManaged)
                ActiveForm.DrawSeparator();
        }

        /// <summary>
        /// Refreshes the element state of every item collection, including the groups of regular
        /// and contextual tabs; EndInit calls it once all items are loaded.
        /// </summary>
        void UpdateContentVisibility()
        {
            _backstageView?.Items.RefreshItemElements();
            _ribbonApplicationMenu.Items.RefreshItemElements();
            _ribbonQat.Items.RefreshItemElements();
            _ribbonQat.MenuItems.RefreshItemElements();
            QatItemsHolder.RefreshItemElements();
            ContextMenuItems.RefreshItemElements();
            _ribbonConfigToolBar.Items.RefreshItemElements();
            _ribbonTopToolBar.Items.RefreshItemElements();
            _ribbonBottomToolBar.Items.RefreshItemElements();

            foreach (RibbonTab tab in Tabs)
                foreach (RibbonGroup grp in tab.Groups)
                    grp.Items.RefreshItemElements();

            foreach (RibbonContextualTabGroup contextualGrp in ContextualTabGroups)
                foreach (RibbonTab tab in contextualGrp.Tabs)
                    foreach (RibbonGroup grp in tab.Groups)
                        grp.Items.RefreshItemElements();
        }

        /// <summary>
        /// Called with the form's new size and can only hide the ribbon, never show it. Example:
        /// MinimumWidth 500 and a width of 480 hide a visible ribbon and reset the form's state.
        /// </summary>
        void ProcessNormalWindowSize(int cx, int cy)
        {
            if (cx < _minimumWidth || cy < _minimumHeight)
            {
                if (!_hiddenBecauseMinimumNotMet && Visible)
                {
                    if (ActiveForm != null)
                        ActiveForm.Invalidate();
                    _hiddenBecauseMinimumNotMet = true;
                    Visible = false;
                    if (ActiveForm != null)
                        ActiveForm.ResetState();
                }
            }
        }

        /// <summary>
        /// Compares the parent's client size minus padding with the minimums. Example: MinimumWidth
        /// 400 and a 420-pixel client with 15 pixels of padding on each side gives 390 and hides
        /// the ribbon; growing to 430 gives 400, which shows it again and commits the form. Nothing
        /// happens while the form is minimized.
        /// </summary>
        void XViewUpdateSize()
        {
            if (_visibleParent != null && _visibleParent.Visible && !IsDisposed)
            {
                if (_hiddenBecauseMinimumNotMet || Visible)
                {
                    Size clientSize = _visibleParent.ClientSize;
                    clientSize.Width = clientSize.Width - _visibleParent.Padding.Horizontal;
                    clientSize.Height = clientSize.Height - _visibleParent.Padding.Vertical;

                    Form topForm = FindForm();
                    bool topFormMinimized = topForm != null && topForm.WindowState == FormWindowState.Minimized;

                    if (!topFormMinimized)
                        if (clientSize.Width < _minimumWidth || clientSize.Height < _minimumHeight)
                        {
                            if (!_hiddenBecauseMinimumNotMet && Visible)
                            {
                                if (ActiveForm != null)
                                    ActiveForm.Invalidate();
                                _hiddenBecauseMinimumNotMet = true;
                                Visible = false;
                                if (ActiveForm != null)
                                    ActiveForm.ResetState();
                            }
                        }
                        else if (_hiddenBecauseMinimumNotMet)
                        {
                            _hiddenBecauseMinimumNotMet = false;
                            Visible = true;
                            if (ActiveForm != null)
                                ActiveForm.Commit();
                        }
                }
            }
        }

        /// <summary>
        /// Only records that the theme must be reapplied and invalidates, so the work happens in
        /// the next OnPaint; false does nothing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateState(bool forceReapplyTheme)
        {
            if (forceReapplyTheme)
            {
                _needReapplyTheme = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Records the requested flags and tries to apply them at once; inside BeginUpdate, or
        /// without a root or parent, they stay pending.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateState(bool updateAppearance, bool updateLayout)
        {
            if (updateAppearance)
                _needReapplyTheme = true;
            if (updateLayout)
                _needRecalcLayout = true;
            DoRedoLayout();
        }

        /// <summary>
        /// Requests all three steps, including recalculating style values.
        /// </summary>
        internal void ReapplyStyleAndRecalcLayout()
        {
            _needUpdateRibbonStyle = true;
            _needReapplyTheme = true;
            _needRecalcLayout = true;
            DoRedoLayout();
        }

        // The group sizes are computed again at the next layout (another tab is being selected).
        internal void UpdateResizing()
        {
            _needRecalcLayout = true;
        }

        // Lays the ribbon out again, repaints it and tells that another tab was selected.
        internal void ShowChanges()
        {
            _needRecalcLayout = true;
            DoRedoLayout();
            Invalidate();
            RaiseSelectedTabChanged();
        }

        /// <summary>
        /// Pending work runs here only when not updating and both the root and a parent exist;
        /// otherwise the flags wait for EndUpdate, a paint or a later call.
        /// </summary>
        void DoRedoLayout()
        {
            if (!_updating && _ribbonElemInt != null && _visibleParent != null)
            {
                RibbonUtil.ReserveMargin(3);
                lock (RibbonUtil.SyncRoot)
                {
                    RibbonUtil.ReserveGutter(3);
                    if (!_applyThemePaintFlag)
                        ApplyThemeOnTheFly();
                }
                RibbonUtil.ReservePadding(3);
            }
        }

        /// <summary>
        /// Consumes the pending flags in a fixed order: style values and right-to-left, current
        /// style, view reset (which raises ViewChanged and forces a relayout), then layout. The
        /// view and layout steps need Visible; while hidden their flags stay set.
        /// </summary>
        void ApplyThemeOnTheFly()
        {
            _applyThemePaintFlag = true;

            if (_needUpdateRibbonStyle)
            {
                _needUpdateRibbonStyle = false;
                RecalculateRibbonStyleValues();
                _ribbonElemInt.RightToLeft = IsRightToLeftLayout;
            }

            if (_needReapplyTheme)
            {
                _needReapplyTheme = false;
                _ribbonElemInt.ApplyCurrentStyle();
            }

            if (_updateViewModeFlag && Visible)
            {
                _updateViewModeFlag = false;
                _ribbonElemInt.ResetLayout();
                RaiseViewChanged();
                _needRecalcLayout = true;
            }

            if (_needRecalcLayout && Visible)
            {
                _needRecalcLayout = false;
                RecalculateLayout();
            }

            _applyThemePaintFlag = false;
        }

        /// <summary>
        /// Copies the tooltip entries of the current style into the built-in tooltip settings,
        /// making the background color opaque first.
        /// </summary>
        void RecalculateRibbonStyleValues()
        {
            ToolTipSettings ts = ToolTipSettings;
            RibbonStyle style = RibbonStyle;

            ts.InternalBackgroundGradient = (ToolTipGradient)style.ConstSet[StyleConst.TooltipGradient];
            ts.InternalFont = style.FontSet[StyleFont.Tooltip].GetFont(Font);
            ts.InternalBackColor = UiHelper.EnsureOpaque(style.ColorSet[StyleColor.TooltipBackground]);
            ts.InternalForeColor = style.ColorSet[StyleColor.TooltipText];
            ts.InternalBorderColor = style.ColorSet[StyleColor.TooltipBorder];
            ts.InternalBorder = style.FlagSet[StyleFlag.TooltipBorder];
            ts.InternalShadow = style.FlagSet[StyleFlag.TooltipShadow];
            ts.InternalRoundedCorners = style.FlagSet[StyleFlag.TooltipRoundedCorners];
            ts.InternalUseFading = style.FlagSet[StyleFlag.TooltipUseFading];
        }

        /// <summary>
        /// Fits tabs and groups into the parent's client width minus padding, then sizes the
        /// control to that width and the root's resulting height.
        /// </summary>
        void RecalculateLayout()
        {
            if (_visibleParent != null)
            {
                Size clientSize = _visibleParent.ClientSize;
                clientSize.Width = clientSize.Width - _visibleParent.Padding.Horizontal;
                clientSize.Height = clientSize.Height - _visibleParent.Padding.Vertical;
                RecalculateTabsLayout(clientSize.Width);
                clientSize.Height = Root.Height;
                if (ClientSize == clientSize)
                    PerformLayout(); // no resize lays the tree out in place of the measuring (the contextual group headers)
                ClientSize = clientSize;
            }
        }

        /// <summary>
        /// Resets measured widths: the caption title panel goes to 0 and, with the header row
        /// hidden, so does the popup layer. Otherwise the popup layer returns to auto width, each
        /// contextual group and its tab border are set to -1, and each contextual tab gets 20
        /// logical pixels of padding.
        /// </summary>
        internal void UpdateGroupLayoutOfTabs()
        {
            Root.QuickAccessPanel.TitlePanel.Width = 0;

            if (HideTabHeaderRow)
            {
                PopupLayer.Width = 0;
                return;
            }

            PopupLayer.SetFlags(Element.ElementFlags.AutoWidth, true);

            foreach (RibbonContextualTabGroup group in ContextualTabGroups)
            {
                XRibbonContextualTabGroup groupElem = group.XTabGroup;
                groupElem.Width = -1;
                groupElem.TabBorder.Width = -1;

                for (int i = 0; i < group.Tabs.Count; i++)
                    group.Tabs[i].XRibbonTab.ApplyPadding(LogicalToDeviceUnits(20));
            }
        }

        /// <summary>
        /// Two stages: the selected tab's groups are measured at each sizing and shrunk until they
        /// fit, then the tab-header gap is narrowed if the headers exceed the space the root
        /// offers.
        /// </summary>
        void RecalculateTabsLayout(int widthOfParent)
        {
            RibbonLayoutPanel root = Root;
            XRibbonTab selectedTab = root.SelectedTab;

            // The width reserved for the tab host is taken off before anything is fitted.
            widthOfParent -= root.TabHostWidth;

            if (selectedTab != null)
            {
                // An open hidden-groups drop-down is closed, and a deferred selection unchecks the
                // tab; either way the tab counts as unselected for this pass.
                if (selectedTab.HiddenGroups != null && selectedTab.HiddenGroups.IsDroppedDown)
                {
                    CloseAllPopups();
                    selectedTab = null;
                }
                else if (IsSelectionDeferred)
                {
                    root.UncheckTab(selectedTab);
                    selectedTab = null;
                }
            }

            IEnumerable<XRibbonTab> tabs = root.TabElementList.Cast<XRibbonTab>();

            root.CloseQatDropDown();
            root.UpdateQatIndent();

            // The header gap starts from the default on every pass, so earlier narrowing does not
            // persist.
            int defaultTabGap = LogicalToDeviceUnits(12);
            TabGap = defaultTabGap;
            TabsCompressed = false;

            foreach (XRibbonTab tab in tabs)
                tab.ApplyTextLayout(TabGap, TabsCompressed);

            using (Graphics graphics = CreateGraphics())
            {
                // With no selected tab, or one without groups, the root takes the full width and
                // is laid out once.
                if (selectedTab == null || selectedTab.Groups.Count == 0)
                {
                    root.Width = widthOfParent;
                    root.Height = -1;
                    if (selectedTab != null)
                        selectedTab.RefreshGroups();
                    root.Layout(graphics);
                }
                else
                {
                    int availableWidth = widthOfParent;

                    // When minimized the groups open in a popup, so ComputeMaxWidthOfPopup limits
                    // the width; in either case 2 more pixels are then kept free.
                    if (root.IsHidden)
                        availableWidth = ComputeMaxWidthOfPopup(availableWidth);

                    availableWidth -= 2;

                    List<XRibbonGroup> allGroups = selectedTab.Groups;
                    int count = allGroups.Count;

                    // Every group starts at Full sizing, with visibility taken from its item and
                    // its galleries reset.
                    for (int j = 0; j < count; j++)
                    {
                        allGroups[j].Sizing = GroupSizing.Full;
                        allGroups[j].Visible = allGroups[j].RibbonItem.Visible;
                        allGroups[j].ResetGalleries();
                    }

                    // groups whose widths per sizing have not been measured yet
                    List<XRibbonGroup> restGroups = allGroups.Where(x => !x.HasSizeCache).ToList();

                    int tabWidth;

                    // Measuring is repeated when the tab or any group is dirty, any group has no
                    // cache, or a group's cached Full width differs from its current width;
                    // otherwise the width is the sum of the visible groups' widths.
                    if (selectedTab.IsDirty ||
                        allGroups.Any(x => x.IsDirty) || restGroups.Count != 0 ||
                        allGroups.Count(grp => grp.SizeCounts[grp.Sizing] != grp.Width) > 0)
                    {
                        selectedTab.RefreshGroups();
                        tabWidth = ComputeWidthOfSelectedTab(graphics, selectedTab);

                        // New groups get their Full width cached, then each further sizing is
                        // applied, measured and cached in turn; afterwards all groups return to
                        // Full and the tab is measured once more with IsAdjustingGroupSizing set.
                        if (restGroups.Count > 0)
                        {
                            foreach (XRibbonGroup g in restGroups)
                                g.SizeCounts.Add(g.Sizing, g.Width);

                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.TrimGroupCaption);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.ExtendedGallery);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.Medium);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.Small);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.ExtendedCollapsedGallery);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.CollapsedGalleries);
                            ResizeToCompressToPreferred(selectedTab, graphics, restGroups, GroupSizing.Collapsed);

                            for (int j = 0; j < count; j++)
                                allGroups[j].Sizing = GroupSizing.Full;

                            selectedTab.RefreshGroups();

                            IsAdjustingGroupSizing = true;
                            ComputeWidthOfSelectedTab(graphics, selectedTab);
                            IsAdjustingGroupSizing = false;
                        }
                    }
                    else
                        tabWidth = allGroups.Where(x => x.Visible).Sum(x => x.Width);

                    // Shrinking works on arrays of per-group sizings and cached widths, starting
                    // from Full with hidden groups counted as 0, and only writes the chosen
                    // sizings to the groups at the end.
                    if (tabWidth > availableWidth)
                    {
                        bool needRefreshGroups = false;
                        GroupSizing[] sizings = new GroupSizing[count];
                        int[] widths = new int[count];

                        for (int j = 0; j < count; j++)
                        {
                            sizings[j] = GroupSizing.Full;
                            widths[j] = allGroups[j].SizeCounts[GroupSizing.Full];

                            if (!allGroups[j].Visible)
                                widths[j] = 0;
                        }

                        int r = widths.Sum();

                        // Unless RestrictedGroupSizing is set, smaller sizings are tried in turn,
                        // each stage stopping once the total drops below the available width:
                        // trimmed captions, narrowed galleries, extended collapsed galleries,
                        // medium, small, then collapsed galleries.
                        if (!RestrictedGroupSizing)
                        {
                            r = ResizeUpToMinimizeWidth(availableWidth, allGroups, sizings, widths, GroupSizing.TrimGroupCaption);
                            if (r > availableWidth)
                                r = ResizeToCollapsedGalleries(availableWidth, allGroups, sizings, widths);
                            if (r > availableWidth)
                                r = ResizeUpToMinimizeWidth(availableWidth, allGroups, sizings, widths, GroupSizing.ExtendedCollapsedGallery);
                            if (r > availableWidth)
                                r = ResizeUpToMinimizeWidth(availableWidth, allGroups, sizings, widths, GroupSizing.Medium);
                            if (r > availableWidth)
                                r = ResizeUpToMinimizeWidth(availableWidth, allGroups, sizings, widths, GroupSizing.Small);
                            if (r > availableWidth)
                                r = ResizeUpToMinimizeWidth(availableWidth, allGroups, sizings, widths, GroupSizing.CollapsedGalleries);
                        }

                        // If still too wide, simplified view hides groups from the end while the
                        // classic view collapses groups; either way the tab's groups are refreshed
                        // afterwards.
                        if (r > availableWidth)
                        {
                            needRefreshGroups = true;

                            if (Root.IsSimplifiedView)
                                r = ResizeToThreeColumnLayout(selectedTab, graphics, availableWidth, allGroups, widths);
                            else
                                r = ResizeToCollapsed(availableWidth, allGroups, sizings, widths);
                        }

                        for (int j = 0; j < count; j++)
                            allGroups[j].Sizing = sizings[j];

                        if (needRefreshGroups)
                            selectedTab.RefreshGroups();
                    }

                    // When a hidden-groups drop-down exists, the root is laid out again at natural
                    // size.
                    if (selectedTab.HiddenGroups != null)
                    {
                        root.Width = -1;
                        root.Height = -1;
                        root.Layout(graphics);
                    }
                }
            }

            // Stage two: each visible regular tab adds two gap slots and its width, and visible
            // contextual tabs add width only. The excess over the root's AvailableWidth is what
            // must be removed.
            int sumOfTabWidths = 0;
            int tabSlots = 0;

            foreach (XRibbonTab tab in tabs.Where(t => t.Visible))
            {
                tabSlots += 2;
                sumOfTabWidths += tab.Width;
            }

            foreach (RibbonContextualTabGroup group in ContextualTabGroups)
                if (group.Visible)
                    for (int i = 0; i < group.Tabs.Count; i++)
                    {
                        XRibbonTab tab = group.Tabs[i].XRibbonTab;
                        if (tab.Visible)
                            sumOfTabWidths += tab.Width;
                    }

            sumOfTabWidths -= root.AvailableWidth;

            // Example at 96 DPI (default gap 12, minimum 4) with 5 regular tabs, so 10 slots: an
            // excess of 23 fits within 8*10, the gap drops by 23/10=2 to 10, and since 23 still
            // exceeds (12-10)*10=20 it drops to 9. An excess of 100 exceeds 80, so the gap becomes
            // 4 and tabs are compressed.
            if (sumOfTabWidths > 0)
            {
                root.CloseQatDropDown();

                int minTabGap = LogicalToDeviceUnits(4);
                if (sumOfTabWidths <= (defaultTabGap - minTabGap) * tabSlots)
                {
                    TabGap -= sumOfTabWidths / tabSlots;

                    if (sumOfTabWidths > (defaultTabGap - TabGap) * tabSlots)
                        TabGap -= 1;
                }
                else
                {
                    TabGap = minTabGap;
                    TabsCompressed = true;
                }

                // The new gap and compression state are applied to every tab header.
                foreach (XRibbonTab tab in tabs)
                    tab.ApplyTextLayout(TabGap, TabsCompressed);
            }
        }

        /// <summary>
        /// Clamps the popup width to the screen's working area, measured from the parent's content
        /// edge (the right edge in right-to-left), caps it by TabPopupWidth, and keeps each clamp
        /// from going below 100 logical pixels.
        /// </summary>
        int ComputeMaxWidthOfPopup(int widthOfParent)
        {
            bool rtl = IsRightToLeftLayout;
            Control parent = _visibleParent;
            Point loc = new Point(rtl ? parent.ClientRectangle.Width - parent.Padding.Right : parent.Padding.Left, 0);

            // For a form mirrored with RightToLeftLayout the x coordinate is mirrored again before
            // conversion to screen coordinates.
            if (parent is Form && ((Form)parent).RightToLeftLayout)
                loc.X = parent.ClientRectangle.Width - loc.X;
            loc = parent.PointToScreen(loc);

            Rectangle workingArea = Screen.FromControl(this).WorkingArea;

            int min = LogicalToDeviceUnits(100);

            if (!rtl)
            {
                if (loc.X < workingArea.Left)
                {
                    widthOfParent += loc.X - workingArea.Left;
                    loc.X = workingArea.Left;
                    if (widthOfParent < min)
                        widthOfParent = min;
                }
                if (_deviceTabPopupWidth > 0 && LogicalToDeviceUnits(_deviceTabPopupWidth) < widthOfParent)
                    widthOfParent = LogicalToDeviceUnits(_deviceTabPopupWidth);
                // Example: content starting at x=1800 with width 300 on a working area ending at
                // 1920 overflows by 180, so the width becomes 120; a larger overflow would stop at
                // the 100-pixel minimum.
                if (loc.X + widthOfParent > workingArea.Right)
                {
                    widthOfParent += workingArea.Right - loc.X - widthOfParent;
                    if (widthOfParent < min)
                        widthOfParent = min;
                }
            }
            else
            {
                // Right-to-left mirrors the same checks: overflow past the right edge first, then
                // past the left edge.
                if (loc.X > workingArea.Right)
                {
                    widthOfParent += workingArea.Right - loc.X;
                    loc.X = workingArea.Right;
                    if (widthOfParent < min)
                        widthOfParent = min;
                }
                if (_deviceTabPopupWidth > 0 && LogicalToDeviceUnits(_deviceTabPopupWidth) < widthOfParent)
                    widthOfParent = LogicalToDeviceUnits(_deviceTabPopupWidth);
                if (loc.X - widthOfParent < workingArea.Left)
                {
                    widthOfParent += loc.X - widthOfParent - workingArea.Left;
                    if (widthOfParent < min)
                        widthOfParent = min;
                }
            }
            return widthOfParent;
        }

        /// <summary>
        /// Visits groups ordered by GroupWidth, largest first, and collapses a group when its
        /// collapsed width is below its current width, or when it sits at its CollapsedGalleries
        /// width and that is smaller than the collapsed width. Stops once the total is below the
        /// limit and returns the total.
        /// </summary>
        static int ResizeToCollapsed(int widthOfParent, List<XRibbonGroup> allGroups, GroupSizing[] sizings, int[] widths)
        {
            int r = 0;

            foreach (GroupIndexPair<XRibbonGroup, int> x in allGroups.Select((group, index) => new GroupIndexPair<XRibbonGroup, int>(group, index)).OrderByDescending(x => x.Group.GroupWidth).ToList())
            {
                int i = x.Index;
                XRibbonGroup group = x.Group;

                if (group.SizeCounts[GroupSizing.Collapsed] < widths[i] ||
                    group.SizeCounts[GroupSizing.Collapsed] > group.SizeCounts[GroupSizing.CollapsedGalleries] &&
                    widths[i] == group.SizeCounts[GroupSizing.CollapsedGalleries])
                {
                    sizings[i] = GroupSizing.Collapsed;
                    widths[i] = group.SizeCounts[sizings[i]];
                }
                if (!group.Visible)
                    widths[i] = 0;

                r = widths.Sum();
                if (r < widthOfParent)
                    break;
            }

            return r;
        }

        /// <summary>
        /// Used in simplified view: all groups switch to Small; while the total exceeds the limit,
        /// the last visible group is hidden whole if the rest still exceeds it, otherwise
        /// RestoreLastElement is called on it and it is hidden when no elements remain or
        /// re-measured. The total includes the tab's group layout width.
        /// </summary>
        int ResizeToThreeColumnLayout(XRibbonTab tab, Graphics gr, int widthOfGallery, List<XRibbonGroup> allGroups, int[] widths)
        {
            int r = widths.Sum();
            foreach (XRibbonGroup g in tab.Groups)
            {
                g.Sizing = GroupSizing.Small;
            }
            while (r > widthOfGallery && tab.HasVisibleGroups)
            {
                XRibbonGroup g = tab.LastVisibleGroup;
                int j = allGroups.IndexOf(g);

                if (r - g.Width > widthOfGallery)
                {
                    g.HideElements();
                    g.Visible = false;
                    widths[j] = 0;
                }
                else
                {
                    g.RestoreLastElement();
                    if (!g.HasElements)
                    {
                        g.Visible = false;
                        widths[j] = 0;
                    }
                    else
                    {
                        ComputeWidthOfSelectedTab(gr, tab);
                        widths[j] = g.Width;
                    }
                }

                r = widths.Sum() + tab.GetGroupLayoutWidth();
            }
            return r;
        }

        /// <summary>
        /// Moves groups to groupSizing one at a time, largest GroupWidth first, using cached
        /// widths, and stops once the total is strictly below the limit. Example: cached widths
        /// 300, 200, 150, limit 560, Medium widths 220 and 150: the first drop gives 570, the
        /// second 520, and the loop stops.
        /// </summary>
        static int ResizeUpToMinimizeWidth(int widthOfParent, List<XRibbonGroup> allGroups, GroupSizing[] sizings, int[] widths, GroupSizing groupSizing)
        {
            int r = widths.Sum();

            foreach (GroupIndexPair<XRibbonGroup, int> x in allGroups.Select((group, index) => new GroupIndexPair<XRibbonGroup, int>(group, index)).OrderByDescending(x => x.Group.GroupWidth).ToList())
            {
                int i = x.Index;
                XRibbonGroup group = x.Group;

                if (groupSizing == GroupSizing.ExtendedCollapsedGallery && group.GetGalleries().Count == 0)
                    continue;

                sizings[i] = groupSizing;
                widths[i] = group.SizeCounts[sizings[i]];

                if (!group.Visible)
                    widths[i] = 0;
                r = widths.Sum();

                if (r < widthOfParent)
                    break;
            }

            return r;
        }

        /// <summary>
        /// Switches groups, largest first, to ExtendedGallery; while the total still exceeds the
        /// limit, each gallery in the group loses one preferred width per step as long as its count
        /// stays above GalleryIndex and the group width stays positive. The new counts are applied
        /// at the end with DoTemporalResizing set.
        /// </summary>
        static int ResizeToCollapsedGalleries(int widthOfParent, List<XRibbonGroup> allGroups, GroupSizing[] sizings, int[] widths)
        {
            int r = widths.Sum();
            Dictionary<XRibbonGallery, int> galleries = new Dictionary<XRibbonGallery, int>();

            foreach (GroupIndexPair<XRibbonGroup, int> x in allGroups.Select((group, index) => new GroupIndexPair<XRibbonGroup, int>(group, index)).OrderByDescending(x => x.Group.GroupWidth).ToList())
            {
                int i = x.Index;
                XRibbonGroup group = x.Group;

                sizings[i] = GroupSizing.ExtendedGallery;
                widths[i] = group.SizeCounts[GroupSizing.ExtendedGallery];
                if (!group.Visible)
                    widths[i] = 0;

                r = widths.Sum();
                if (r < widthOfParent)
                    break;

                foreach (XRibbonGallery gallery in group.GetGalleries())
                {
                    galleries.Add(gallery, gallery.VisibleCount);

                    while (galleries[gallery] > gallery.GalleryIndex && r > widthOfParent)
                    {
                        if (widths[i] - gallery.GetPreferredWidth() <= 0)
                            break;

                        widths[i] -= gallery.GetPreferredWidth();
                        galleries[gallery] -= 1;
                        r = widths.Sum();
                    }

                    if (r < widthOfParent)
                        break;
                }
            }

            foreach (XRibbonGallery gallery in galleries.Keys)
            {
                gallery.LayoutState.DoTemporalResizing = true;
                gallery.SetVisibleCount(galleries[gallery], false);
                gallery.LayoutState.DoTemporalResizing = false;
            }

            return r;
        }

        /// <summary>
        /// Measures new groups at one sizing and caches each width. The three collapsed-type
        /// sizings refresh the tab's groups before measuring; for Collapsed, a group that allows
        /// collapsing caches its group button's width, otherwise its own width.
        /// </summary>
        void ResizeToCompressToPreferred(XRibbonTab tab, Graphics gr, List<XRibbonGroup> restGroups, GroupSizing groupSizing)
        {
            foreach (XRibbonGroup g in restGroups)
            {
                g.Sizing = groupSizing;
            }
            if (groupSizing == GroupSizing.Collapsed || groupSizing == GroupSizing.CollapsedGalleries || groupSizing == GroupSizing.ExtendedCollapsedGallery)
            {
                tab.RefreshGroups();
            }
            ComputeWidthOfSelectedTab(gr, tab);

            foreach (XRibbonGroup g in restGroups)
            {
                if (groupSizing == GroupSizing.Collapsed)
                    g.SizeCounts.Add(groupSizing, g.AllowCollapse ? g.GroupButton.Width : g.Width);
                else
                    g.SizeCounts.Add(g.Sizing, g.Width);
            }
        }

        /// <summary>
        /// Lays the tree out at natural size and reads the content width. With a hidden-groups
        /// drop-down, its pane is laid out instead at the style's content-area height (simplified
        /// or classic) plus tab-page margins, twice with SetDirty between, and the pane's width is
        /// returned.
        /// </summary>
        int ComputeWidthOfSelectedTab(Graphics gr, XRibbonTab selectedTab)
        {
            IsMeasuringTabs = true;
            int width;
            RibbonLayoutPanel root = Root;

            if (selectedTab.HiddenGroups == null)
            {
                root.Width = -1;
                root.Height = -1;
                root.Layout(gr);

                width = selectedTab.ContentElement.Width;
            }
            else
            {
                XRibbonDropDownPane tabpage = selectedTab.HiddenGroups.DropDownPane;
                tabpage.Width = -1;
                if (root.IsSimplifiedView)
                {
                    tabpage.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
                }
                else
                {
                    tabpage.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.ContentAreaHeight]);
                }
                tabpage.Height += root.RibbonStyleSet[XRibbonStyles.TabPagesArea].Margins.Height;
                tabpage.Layout(gr);

                tabpage.SetDirty();
                tabpage.Layout(gr);

                width = tabpage.Width;
            }

            IsMeasuringTabs = false;
            return width;
        }

        /// <summary>
        /// Recomputes group visibility modes for regular tabs and for every contextual group's
        /// tabs.
        /// </summary>
        void UpdateVisibilityModes()
        {
            UpdateAllVisibilityModes(Tabs);
            ContextualTabGroups.Cast<RibbonContextualTabGroup>().ToList().ForEach(group => UpdateAllVisibilityModes(group.Tabs));
        }

        /// <summary>
        /// The flag is cleared before the assignment, so the Minimized setter decides whether to
        /// toggle now or store the value again.
        /// </summary>
        void ApplySavedMinimized()
        {
            if (Visible && _needApplySavedMinimized)
            {
                _needApplySavedMinimized = false;
                Minimized = _minimized;
            }
        }

        internal static void UpdateAllVisibilityModes(RibbonTabCollection tabs)
        {
            tabs.Cast<RibbonTab>().ToList().ForEach(tab => tab.Groups.UpdateVisibilityMode());
        }
        #endregion

        #region KeyTips

        /// <summary>
        /// Negative indexes are not stored, so the previous value survives when nothing is
        /// selected.
        /// </summary>
        internal void StoreSelectedTabIndex()
        {
            int undoData = Root.SelectedTabIndex;
            if (undoData >= 0)
                _prevSelectedTabIndex = undoData;
        }

        /// <summary>
        /// Example with 3 regular tabs and two contextual groups of 2 tabs each: index 5 skips the
        /// regular tabs (5-3=2) and the first group (2-2=0), then selects the second group's first
        /// tab. A hidden or unclickable target, or an index past the end, falls back to
        /// SelectFirstVisibleTab.
        /// </summary>
        internal void RestoreSelectedTabIndex()
        {
            int index = _prevSelectedTabIndex;

            if (index >= 0)
            {
                if (index < Tabs.Count)
                {
                    RibbonTab tab = Tabs[index];
                    if (tab.Visible && tab.Clickable)
                    {
                        SelectedTab = tab;
                        return;
                    }
                }
                else
                {
                    index -= Tabs.Count;

                    for (int i = 0; i < ContextualTabGroups.Count; i++)
                    {
                        RibbonContextualTabGroup group = ContextualTabGroups[i];
                        RibbonTabCollection tabs = group.Tabs;

                        if (index < tabs.Count)
                        {
                            if (!group.Visible)
                                break;

                            RibbonTab tab = tabs[index];

                            if (!tab.Visible || !tab.Clickable)
                                break;

                            SelectedTab = tab;
                            return;
                        }

                        index -= tabs.Count;
                    }
                }
            }

            SelectFirstVisibleTab(null);
        }

        /// <summary>
        /// Skipped during initialization. Activates the first visible, clickable tab other than
        /// excludedTab, looking at regular tabs and then tabs of visible contextual groups; if none
        /// qualifies, the current tab is deactivated and its layout refreshed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SelectFirstVisibleTab(RibbonTab excludedTab)
        {
            if (Initializing)
                return;

            RibbonLayoutPanel root = Root;
            XRibbonTab selectedTab = root.SelectedTab;

            for (int i = 0; i < Tabs.Count; i++)
            {
                RibbonTab tab = Tabs[i];
                if (tab != excludedTab && tab.Visible && tab.Clickable)
                {
                    root.SetActiveTab(tab.XRibbonTab, selectedTab);
                    return;
                }
            }

            for (int i = 0; i < ContextualTabGroups.Count; i++)
            {
                RibbonContextualTabGroup group = ContextualTabGroups[i];

                if (group.Visible)
                    for (int j = 0; j < group.Tabs.Count; j++)
                    {
                        RibbonTab tab = group.Tabs[j];

                        if (tab != excludedTab && tab.Visible && tab.Clickable)
                        {
                            root.SetActiveTab(tab.XRibbonTab, selectedTab);
                            return;
                        }
                    }
            }

            if (selectedTab != null)
            {
                root.SetActiveTab(null, selectedTab);
                selectedTab.RefreshRibbonLayout();
            }
        }

        /// <summary>
        /// Returns false when minimized or when no tab is checked. The list holds only visible,
        /// clickable tabs, and selectedIndex is where the checked tab sits in it. Example: A, B, C
        /// visible with B checked gives 1; next moves to C, and next from C wraps to A only when
        /// loop is true.
        /// </summary>
        internal bool SelectTab(bool next, bool loop)
        {
            CloseAllPopups();

            if (Minimized)
                return false;

            ArrayList tabs = new ArrayList(Tabs.Count + ContextualTabGroups.Count);

            int selectedIndex = -1;
            bool goToSelected = false;

            for (int i = 0; i < Tabs.Count; i++)
            {
                RibbonTab tab = Tabs[i];

                bool isTabSelected = false;

                if (tab.XRibbonTab.Checked)
                {
                    selectedIndex = tabs.Count;
                    isTabSelected = true;
                }

                if (tab.Visible && tab.Clickable)
                {
                    if (isTabSelected)
                        goToSelected = true;
                    tabs.Add(tab);
                }
            }

            for (int i = 0; i < ContextualTabGroups.Count; i++)
            {
                RibbonContextualTabGroup group = ContextualTabGroups[i];
                for (int j = 0; j < group.Tabs.Count; j++)
                {
                    RibbonTab tab = group.Tabs[j];
                    bool isTabSelected = false;

                    if (tab.XRibbonTab.Checked)
                    {
                        selectedIndex = tabs.Count;
                        isTabSelected = true;
                    }

                    if (group.Visible && tab.Visible && tab.Clickable)
                    {
                        if (isTabSelected)
                            goToSelected = true;
                        tabs.Add(tab);
                    }
                }
            }

            if (selectedIndex < 0 || tabs.Count == 0)
                return false;

            if (!goToSelected)
                if (next)
                    selectedIndex -= 1;
                else if (selectedIndex < tabs.Count)
                    selectedIndex += 1;

            if (next)
            {
                selectedIndex += 1;

                if (selectedIndex == tabs.Count)
                {
                    if (!loop)
                        return false;

                    selectedIndex = 0;
                }
            }
            else
            {
                selectedIndex -= 1;

                if (selectedIndex < 0)
                {
                    if (!loop)
                        return false;

                    selectedIndex = tabs.Count - 1;
                }
            }

            SelectedTab = (RibbonTab)tabs[selectedIndex];
            return true;
        }

        IKeyInputHandler IRibbonKeyboardHost.KeyHandler
        {
            get { return _keyTipHandlerHelper; }
        }

        IRibbonPainter IRibbonKeyboardHost.Renderer
        {
            get { return _renderer; }
        }

        Form IRibbonKeyboardHost.ParentForm()
        {
            return FindForm();
        }

        /// <summary>
        /// Collects the key-tip targets currently reachable. With backstage open, only visible left
        /// and left-bottom pane items count. Otherwise the backstage, application menu, QAT items
        /// and overflow, and top and bottom toolbars come first, followed by the selected tab's own
        /// targets when the tab row is hidden, or else by visible tabs, contextual tabs and
        /// config-toolbar items.
        /// </summary>
        void IPopupManager.RegisterPopups(List<IPopupLocator> popups)
        {
            RibbonLayoutPanel root = Root;

            if (_backstageView != null && _backstageView.DroppedDown)
            {
                foreach (RibbonItem item in _backstageView.LeftPaneItems)
                {
                    XRibbonElement elem = item.XRibbonElement;
                    if (elem.Visible)
                    {
                        IPopupLocator locator = elem as IPopupLocator;
                        if (locator != null)
                            popups.Add(locator);
                    }
                }
                foreach (RibbonItem item in _backstageView.LeftBottomPaneItems)
                {
                    XRibbonElement elem = item.XRibbonElement;
                    if (elem.Visible)
                    {
                        IPopupLocator locator = elem as IPopupLocator;
                        if (locator != null)
                            popups.Add(locator);
                    }
                }
                return;
            }

            if (_backstageView != null && _backstageView.Visible)
                popups.Add(root.BackstageView);
            if (_ribbonApplicationMenu.Visible)
                popups.Add(root.AppMenuControl);
            if (_ribbonQat.Visible)
            {
                RibbonUtil.CollectVisibleItems(popups, root.QuickAccessToolbar.Children);
                if (root.IsQatOverflowed)
                    popups.Add(root.QatDropDown);
            }
            if (_ribbonTopToolBar.Visible)
                RibbonUtil.CollectVisibleItems(popups, root.TopToolBar.Children);
            if (_ribbonBottomToolBar.Visible)
                RibbonUtil.CollectVisibleItems(popups, root.BottomToolBar.Children);

            if (HideTabHeaderRow)
            {
                if (!Minimized)
                {
                    XRibbonTab selectedTab = Root.SelectedTab;
                    if (selectedTab != null)
                        ((IPopupManager)selectedTab).RegisterPopups(popups);
                }
                return;
            }

            for (int i = 0; i < Tabs.Count; i++)
            {
                XRibbonTab tab = Tabs[i].XRibbonTab;
                if (tab.Visible)
                    popups.Add(tab);
            }

            for (int i = 0; i < ContextualTabGroups.Count; i++)
            {
                RibbonContextualTabGroup group = ContextualTabGroups[i];
                if (group.Visible)
                {
                    RibbonTabCollection groupTabs = group.Tabs;
                    for (int j = 0; j < groupTabs.Count; j++)
                    {
                        XRibbonTab tab = groupTabs[j].XRibbonTab;
                        if (tab.Visible)
                            popups.Add(tab);
                    }
                }
            }

            if (_ribbonConfigToolBar.Visible)
                RibbonUtil.CollectVisibleItems(popups, root.ConfigToolBar.Children);
        }

        void IPopupManager.ClosePopups()
        {
        }

        /// <summary>
        /// A mnemonic character is claimed only when the key-tip handler recognizes it.
        /// </summary>
        protected override bool ProcessMnemonic(char charCode)
        {
            return _keyTipHandlerHelper.IsKeyTipChar(charCode);
        }

        /// <summary>
        /// True when F10 is bound to an item that has an element placed in a tree and enabled, or
        /// that is a visible, enabled context-menu item; &amp;&amp; binds tighter than || in this
        /// test.
        /// </summary>
        internal bool HasActiveF10Shortcut()
        {
            for (int i = 0; i < _shortcuts.Count; i++)
            {
                if (_shortcuts[i] == Keys.F10)
                {
                    foreach (XRibbonElement elem in _shortcutItems[i].SyncElements)
                    {
                        RibbonItem item = elem.RibbonItem as RibbonItem;
                        if (elem.Parent != null && elem.IsEnabled || ContextMenuItems.Contains(item) && item.Visible && item.Enabled)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Bindings are scanned in list order. For a matching key the target is the first
        /// synchronized element that is placed and enabled, or a visible enabled context-menu item.
        /// A button or split button runs its default action, and any found target consumes the key
        /// even if it is neither.
        /// </summary>
        internal bool ProcessShortcut(ref Message msg, Keys keyData)
        {
            for (int i = 0; i < _shortcuts.Count; i++)
            {
                if (_shortcuts[i] == keyData)
                {
                    SharedItem sharedItem = _shortcutItems[i];
                    XRibbonElement target = null;

                    foreach (XRibbonElement elem in sharedItem.SyncElements)
                    {
                        RibbonItem item = elem.RibbonItem as RibbonItem;
                        if (elem.Parent != null && elem.IsEnabled || ContextMenuItems.Contains(item) && item.Visible && item.Enabled)
                        {
                            target = elem;
                            break;
                        }
                    }

                    if (target != null)
                    {
                        XRibbonButton button = target as XRibbonButton;
                        if (button != null)
                        {
                            _keyTipHandlerHelper.MoveKeyTipFocus();
                            button.ExecuteDefaultAction();
                        }
                        else
                        {
                            XRibbonSplitButton splitButton = target as XRibbonSplitButton;
                            if (splitButton != null)
                            {
                                _keyTipHandlerHelper.MoveKeyTipFocus();
                                splitButton.ExecuteDefaultAction();
                            }
                        }
                        return true;
                    }
                }
            }

            // With the tab row shown, Ctrl+Tab and Ctrl+Shift+Tab cycle forward and backward
            // through tabs with wrap-around; the key is consumed only when a tab was selected.
            if (!HideTabHeaderRow)
            {
                if (keyData == (Keys.Control | Keys.Tab))
                {
                    _keyTipHandlerHelper.MoveKeyTipFocus();
                    if (SelectTab(true, true))
                        return true;
                }
                else if (keyData == (Keys.Control | Keys.Shift | Keys.Tab))
                {
                    _keyTipHandlerHelper.MoveKeyTipFocus();
                    if (SelectTab(false, true))
                        return true;
                }
            }

            return false;
        }

        internal void ClearShortcuts()
        {
            _shortcutItems.Clear();
            _shortcuts.Clear();
        }

        /// <summary>
        /// Keys.None removes the binding. An item already bound gets its key replaced, otherwise
        /// the pair is appended. Several items may share one key; ProcessShortcut then prefers the
        /// earliest entry with a usable element.
        /// </summary>
        internal void AddShortcut(SharedItem item, Keys shortcut)
        {
            if (shortcut == Keys.None)
            {
                RemoveShortcut(item);
                return;
            }

            bool found = false;
            for (int i = 0; i < _shortcutItems.Count; i++)
            {
                if (_shortcutItems[i] == item)
                {
                    _shortcuts[i] = shortcut;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                _shortcutItems.Add(item);
                _shortcuts.Add(shortcut);
            }
        }

        /// <summary>
        /// Removes by moving the last pair into the freed slot, so order changes: removing a from
        /// [a, b, c] leaves [c, b]. An unknown item is ignored.
        /// </summary>
        internal void RemoveShortcut(SharedItem item)
        {
            int last = _shortcutItems.Count - 1;
            for (int i = 0; i <= last; i++)
            {
                if (_shortcutItems[i] == item)
                {
                    if (i < last)
                    {
                        _shortcutItems[i] = _shortcutItems[last];
                        _shortcuts[i] = _shortcuts[last];
                    }
                    _shortcutItems.RemoveAt(last);
                    _shortcuts.RemoveAt(last);
                    return;
                }
            }
        }

        /// <summary>
        /// Repositions tooltips of this ribbon's elements, and of hosted controls whose Tag element
        /// belongs to this ribbon, and lets PopupToolTip adjust them; balloon tooltips and foreign
        /// controls are left as they are.
        /// </summary>
        void InnerTooltip_Popup(object sender, C1.Win.SuperTooltip.PopupEventArgs e)
        {
            if (ToolTipSettings.IsBalloon)
                return;

            bool foreignControl = e.Control != this;
            if (foreignControl)
            {
                Element tagElement = e.Control.Tag as Element;
                if (tagElement != null)
                {
                    XRibbonElement owner = (XRibbonElement)tagElement.GetParentOfType(typeof(XRibbonElement));
                    if (owner != null && owner.RibbonItem.RibbonControl == this)
                        foreignControl = false;
                }
            }

            if (foreignControl)
                return;

            Component item;
            // The tooltip location arrives in screen coordinates, while hit testing uses client
            // coordinates.
            Point location = PointToClient(e.Location);
            Element elem = HitTest(location);

            while (elem != null && !(elem is IRibbonElement))
                elem = elem.Parent;

            if (elem == null)
                return;

            Rectangle bounds;
            // The anchor depends on what was hit: a group uses its label, a group button one pixel
            // inside its left edge, the overflow button its left edge with the selected tab as
            // item, a tab-hosted item its own element, and a group with a launcher two pixels left
            // of that part; anything else returns unchanged.
            XRibbonGroup group = elem as XRibbonGroup;
            if (group != null)
            {
                bounds = GetBounds(group.LabelElement);
                location.X = bounds.X;
                item = group.GroupItem;
            }
            else
            {
                XRibbonGroupButton groupButton = elem as XRibbonGroupButton;
                if (groupButton != null)
                {
                    bounds = GetBounds(elem);
                    location.X = bounds.X + 1;
                    item = groupButton.Group.GroupItem;
                }
                else if (elem is RibbonOverflowButton)
                {
                    bounds = GetBounds(elem);
                    location.X = bounds.X;
                    item = SelectedTab;
                }
                else
                {
                    IRibbonItem ribbonItem = ((IRibbonElement)elem).RibbonItem;
                    RibbonItem tabItem = ribbonItem as RibbonItem;
                    if (tabItem != null && tabItem.TabDirect != null)
                    {
                        bounds = GetBounds(tabItem.XRibbonElement);
                        location.X = bounds.X;
                        item = tabItem;
                    }
                    else
                    {
                        RibbonGroup ribbonGroup = ribbonItem as RibbonGroup;
                        item = ribbonGroup;
                        if (ribbonGroup != null && ribbonGroup.TabDirect != null && ribbonGroup.HasLauncherButton)
                        {
                            bounds = GetBounds(ribbonGroup.XRibbonGroup.GroupButtonPart);
                            location.X = bounds.X - 2;
                        }
                        else
                            return;
                    }
                }
            }

            // Bottom puts the tooltip one pixel below the anchor, Right one pixel to its right and
            // top-aligned, MousePoint at the original location, and Default one pixel below the
            // whole ribbon.
            switch (ToolTipSettings.PlacementMode)
            {
                case PlacementMode.Bottom:
                    location.Y = bounds.Bottom + 1;
                    break;
                case PlacementMode.Right:
                    location.X = location.X + bounds.Width + 1;
                    location.Y = bounds.Y + 1;
                    break;
                case PlacementMode.MousePoint:
                    location = PointToClient(e.Location);
                    break;
                case PlacementMode.Default:
                    location.Y = Height + 1;
                    break;
            }

            // Bounds and location are converted back to screen coordinates for the event, and the
            // handler's location and text are written back to the tooltip.
            ToolTipPositionEventArgs args = new ToolTipPositionEventArgs(new Rectangle(PointToScreen(bounds.Location), bounds.Size), PointToScreen(location), e.Text, item);
            OnPopupToolTip(args);
            e.Location = args.Location;
            e.Text = args.Text;
        }
        #endregion

        #region ISupportDpi

        /// <summary>
        /// These members forward to the control's own DPI helpers.
        /// </summary>
        int ISupportDpi.LogicalToDeviceUnits(int logicalValue)
        {
            return LogicalToDeviceUnits(logicalValue);
        }
        Size ISupportDpi.LogicalToDeviceUnits(Size logicalValue)
        {
            return LogicalToDeviceUnits(logicalValue);
        }
        Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
        {
            return LogicalToDeviceUnits(left, top, right, bottom);
        }
        Thickness ISupportDpi.LogicalToDeviceThickness(Thickness logicalThickness)
        {
            return LogicalToDeviceThickness(logicalThickness);
        }
        void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
        {
            ScaleBitmapLogicalToDevice(ref bitmap);
        }

        #endregion

        #region UIA

        bool ISupportUia.Visible
        {
            get
            {
                return Visible;
            }
        }

        bool ISupportUia.Enabled
        {
            get
            {
                return Enabled;
            }
        }

        ISupportUia ISupportUia.Parent
        {
            get
            {
                return null;
            }
        }

        Point ISupportUia.Location
        {
            get
            {
                return this.Location;
            }
        }

        Size ISupportUia.Size
        {
            get
            {
                return this.Size;
            }
        }

        /// <summary>
        /// Fixed automation name.
        /// </summary>
        string ISupportUia.UiaName
        {
            get
            {
                return "Ribbon";
            }
        }

        event EventHandler ISupportUia.VisibleChanged
        {
            add
            {
                this.VisibleChanged += value;
            }
            remove
            {
                this.VisibleChanged -= value;
            }
        }

        event EventHandler ISupportUia.EnabledChanged
        {
            add
            {
                this.EnabledChanged += value;
            }
            remove
            {
                this.EnabledChanged -= value;
            }
        }

        /// <summary>
        /// BoundsChanged is backed by SizeBoundsChanged from SetBoundsCore.
        /// </summary>
        event EventHandler<BoundsChangedEventArgs> ISupportUia.BoundsChanged
        {
            add
            {
                this.SizeBoundsChanged += value;
            }
            remove
            {
                this.SizeBoundsChanged -= value;
            }
        }

        event EventHandler ISupportUia.GotFocus
        {
            add
            {
                this.GotFocus += value;
            }
            remove
            {
                this.GotFocus -= value;
            }
        }

        event EventHandler ISupportUia.LostFocus
        {
            add
            {
                this.LostFocus += value;
            }
            remove
            {
                this.LostFocus -= value;
            }
        }

        /// <summary>
        /// Focus is taken only when Selectable is true.
        /// </summary>
        void ISupportUia.SetFocus()
        {
            if (Selectable)
                this.Focus();
        }

        /// <summary>
        /// Builds fresh automation peers on every read: one tab item per regular tab, then panes
        /// for the bottom toolbar, top toolbar, QAT and config toolbar, each stored on its owner in
        /// place of the previous peer. Reading it creates any missing toolbar through the lazy
        /// properties.
        /// </summary>
        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
        {
            get
            {
                List<UiaItem> res = new List<UiaItem>();
                UiaPane pane;
                foreach (RibbonTab tab in Tabs)
                {
                    UiaTabItem tabPage = new UiaTabItem(UiaProvider, tab.XRibbonTab, tab, tab, null, null);
                    tab.uiaTab = tabPage;
                    res.Add(tabPage);
                }
                pane = new UiaPane(UiaProvider, BottomToolBar.XRibbonElement, BottomToolBar, null, null, null, null, null);
                BottomToolBar._uiaPane = pane;
                res.Add(pane);
                pane = new UiaPane(UiaProvider, TopToolBar.XRibbonElement, TopToolBar, null, null, null, null, null);
                TopToolBar._uiaPane = pane;
                res.Add(pane);
                pane = new UiaPane(UiaProvider, Qat.XRibbonElement, Qat, null, null, null, null, null);
                Qat._uiaPane = pane;
                res.Add(pane);
                pane = new UiaPane(UiaProvider, ConfigToolBar.XRibbonElement, ConfigToolBar, null, null, null, null, null);
                ConfigToolBar._uiaPane = pane;
                res.Add(pane);
                return res;
            }
        }

        internal RibbonUiaPeer UiaProvider
        {
            get { return _uiaRibbonPeer; }
            set { _uiaRibbonPeer = value; }
        }

        /// <summary>
        /// Creates the provider once and initializes it again on every call.
        /// </summary>
        internal void InitUiaControl()
        {
            if (UiaProvider == null)
                UiaProvider = new RibbonUiaPeer(this);
            UiaProvider?.Initialize();
        }

        /// <summary>
        /// Always reported as on screen.
        /// </summary>
        bool ISupportUia.IsOffscreen
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Applies a theme object, or the default light and dark styles when it is null, to the
        /// ribbon style. An existing style is updated in place; a missing one is created and then
        /// assigned through RibbonStyle, which subscribes to it and runs the restyle.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void ThemeChanged(object newTheme)
        {
            RibbonThemeAdapter theme = null;
            if (newTheme != null)
                theme = new RibbonThemeAdapter(newTheme);

            RibbonStyle style = _ribbonStyle;
            bool isNewStyle = false;
            if (style == null)
            {
                style = new RibbonStyle();
                isNewStyle = true;
            }

            Image watermarkImage = null;
            if (theme == null)
                style.Refresh(this.RibbonStyle._defaultLightStyle, this.RibbonStyle._defaultDarkStyle, false);
            else
            {
                style.BeginUpdate();
                RibbonThemeApplier.Apply(style, theme);
                // Theme values are rescaled from the system DPI to the control's device DPI.
                style.RescaleValues(DpiHelper.SystemDpi, GetDeviceDpi(), this);
                style.EndUpdate();

                // The watermark comes from the theme when it defines this key; otherwise, and
                // always without a theme, HeaderWatermark is cleared.
                string key = "C1Ribbon365\\Form\\Miscellaneous\\WatermarkImage";
                if (theme.HasValue(key))
                    watermarkImage = theme.GetImage(key);
            }

            if (isNewStyle)
                RibbonStyle = style;

            HeaderWatermark = watermarkImage;
        }
    }
}
