/*
 * Hosts a status bar whose look and layout live in an XStatusBar element tree, with two
 * RibbonItemCollections feeding its left and right panes. Layout work is deferred: RequestRedraw,
 * RequestLayout and RequestFullUpdate only set the _needAdjustFont, _needAdjustLayout and
 * _needAdjustBounds flags and invalidate, and OnPaint then applies them in a fixed order. The
 * _updating counter kept by BeginUpdate and EndUpdate blocks those requests and stops repainting
 * through WM_SETREDRAW, so bulk changes such as Load happen between one balanced pair of calls.
 * Load and Save write the bar's settings and every pane item to a "statusBar" XML element and read
 * them back. A host form attached through IPopupLayer.AttachRenderer affects hit testing, tooltips
 * and right-to-left layout. Keyboard shortcuts, Alt mnemonics and UI Automation requests are
 * handled in WndProc, ProcessMnemonic and TryProcessShortcut.
 */
using System;
using System.Collections.Generic;
using System.Windows.Automation.Provider;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;
using ToolTipGradient = C1.Win.SuperTooltip.ToolTipGradient;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The C1StatusBar control provides a status bar which is compliant with the ribbon user-interface specification introduced in Microsoft Office 2007.
    /// The ribbon status bar consists of left and right panes and can work standalone or be accommodated in <see cref="C1Ribbon"/>.
    /// </summary>
    [Designer("C1.Win.Ribbon.Design.C1StatusBarDesigner")]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1.Win.Ribbon.C1StatusBar), "C1StatusBar.png")]
    [C1Description("C1StatusBar", "Used with C1Ribbon control to display various types of status information.")]
    [ComVisible(true)]
    public class C1StatusBar : C1.Framework.XView, IPopupLayer, IRibbonControl, ISupportDpi, ISupportDeserialization, IRibbonItem, ISupportInitialize, ISupportUiaContainer, C1.Win.Themes.Shared.IC1ThemeControl
    {
        /// <summary>
        /// Sent by BeginUpdate with wParam 0 to stop repainting, and by EndUpdate with wParam 1 to
        /// turn it back on.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        /// <summary>
        /// While _updating is nonzero, WndProc answers this message without erasing, so the bar
        /// does not flicker during bulk changes.
        /// </summary>
        private const int WM_ERASEBKGND = 0x0014;
        /// <summary>
        /// A left button press clears the hot state of the host ribbon's keyboard handler through
        /// HideMouseEffect before normal processing goes on.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Hit testing is intercepted so that the sizing grip and a strip along the host form's
        /// bottom edge report their own results.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        /// <summary>
        /// WndProc answers this message with the UI Automation provider when its lParam equals
        /// UiaRootObjectId.
        /// </summary>
        private const int WM_GETOBJECT = 0x003D;
        /// <summary>
        /// Returned from the hit test so that the point is passed on to the window underneath
        /// instead of this control.
        /// </summary>
        private const int HTTRANSPARENT = -1;
        /// <summary>
        /// Returned for the sizing grip in right-to-left layout, where the grip sits at the
        /// bottom-left corner.
        /// </summary>
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;
        /// <summary>
        /// The object id that UI Automation clients pass in lParam of WM_GETOBJECT to ask for the
        /// root provider.
        /// </summary>
        private const int UiaRootObjectId = -25;

        /// <summary>
        /// Set by RequestFullUpdate, even while updates are suppressed, and by EndInit. OnPaint
        /// clears it, then copies tooltip styling from RibbonStyle and pushes the right-to-left
        /// setting to XStatusBar.
        /// </summary>
        private bool _needAdjustFont;
        /// <summary>
        /// Backing field of SizingGrip. It is true from the constructor onward.
        /// </summary>
        private bool _sizingGrip;
        /// <summary>
        /// When set, the next OnPaint updates the sizing grip's visibility and recomputes the
        /// height and the right pane width through AdjustBounds.
        /// </summary>
        private bool _needAdjustBounds;
        /// <summary>
        /// When set, the next OnPaint calls XStatusBar.RefreshStyles before painting.
        /// </summary>
        private bool _needAdjustLayout;
        /// <summary>
        /// True during the constructor, between BeginInit and EndInit, and again once Dispose
        /// begins. Collections and items read it through IRibbonControl.Initializing and
        /// IRibbonItem.Initializing.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Set only by EndInit. OnParentChanged uses it to decide whether it must run an init pair
        /// itself, and EnsureAccessibilityPane initializes the pane only after it is set.
        /// </summary>
        private bool _wasEndInitCalled;
        /// <summary>
        /// The host that attached itself through IPopupLayer.AttachRenderer; it is null while the
        /// bar stands alone. Tooltips, hit testing, right-to-left layout and Visible all depend on
        /// it.
        /// </summary>
        private IRibbonPainter _parentWindow;
        /// <summary>
        /// The parent whose Resize and VisibleChanged events are subscribed. While it is null,
        /// every layout request is dropped.
        /// </summary>
        private Control _parentControl;
        private RibbonStyle _localRibbonStyle;
        private ImageList _smallImageList;
        private ImageList _largeImageList;
        /// <summary>
        /// -1 means the right pane sizes itself to its items. Any value of 0 or more is a fixed
        /// width, limited by XStatusBar.FreeWidth.
        /// </summary>
        private int _rightPaneWidth;
        private Control _previousFocus;
        /// <summary>
        /// Cached list of matches for the last mnemonic character, so that repeated presses of the
        /// same key step through the matches.
        /// </summary>
        private IEnumerator<IMnemonicElement> _mnemonicEnumerator;
        private char _mnemonicCharCode;
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Any nonzero value suppresses painting and layout
        /// requests.
        /// </summary>
        private int _updating;
        private bool _viewAreaDirty;
        private bool _mnemonicMode;
        /// <summary>
        /// Parallel to _sharedItemShortcuts: the entry at index i of one list belongs to the entry
        /// at the same index of the other. The two lists must always be changed together.
        /// </summary>
        private List<SharedItem> _sharedItems = new List<SharedItem>();
        private List<Keys> _sharedItemShortcuts = new List<Keys>();

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1StatusBar"/> class.
        /// </summary>
        public C1StatusBar()
        {
            C1.Util.Licensing.ProviderInfo.b(typeof(C1StatusBar), this);

            // The bar does not take focus by default; the Selectable property changes this style.
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Opaque means WinForms paints no background of its own, so OnPaint through the
            // element tree is responsible for every pixel.
            SetStyle(ControlStyles.Opaque, true);
            // The collections created below read Initializing through IRibbonControl, so it stays
            // true until construction has finished.
            _initializing = true;
            ViewAreaDirty = true;
            ShowDropDownsOnTop = true;
            _sizingGrip = true;
            ScrollBars = ScrollBars.None;
            base.BorderStyle = BorderStyle.None;
            // Together with AutoSize, only the element's height drives the control's size; the
            // width comes from docking.
            base.AutoSizeElement = AutoSizeElement.Height;
            base.AutoSize = true;
            base.Dock = DockStyle.Bottom;
            // The default height of 22 logical units is scaled to the current DPI, for example 33
            // device pixels at 144 DPI.
            base.Size = new Size(100, LogicalToDeviceUnits(22));
            base.TabStop = false;
            base.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            ShowToolTips = true;
            // The settings object wraps the built-in tooltip, which is why it is created before
            // the link handler is hooked up.
            ToolTipSettings = new ToolTipSettings(InnerTooltip, Font);
            InnerTooltip.LinkClicked += new C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventHandler(OnInnerTooltipLinkClicked);
            XStatusBar = new XStatusBar(this);
            // XStatusBar becomes the root element that the base view lays out and paints.
            base.Element = XStatusBar;
            // The ItemListType argument tells each collection which pane it fills, and GetItems
            // and GetElements map it back.
            LeftPaneItems = new RibbonItemCollection(this, ItemListType.Items);
            RightPaneItems = new RibbonItemCollection(this, ItemListType.RightPaneItems);
            // The -1 default keeps the right pane in auto-size mode.
            _rightPaneWidth = -1;
            _initializing = false;
        }

        /// <summary>
        /// Stop listening to events and/or remove event handlers of the older tooltip and subscribe them to the new tooltip.
        /// </summary>
        /// <param name="oldTooltip">Old <see cref="C1SuperTooltip"/>.</param>
        /// <param name="newTooltip">New <see cref="C1SuperTooltip"/>.</param>
        protected override void ResubscribeTooltip(C1.Win.SuperTooltip.C1SuperTooltipBase oldTooltip, C1.Win.SuperTooltip.C1SuperTooltipBase newTooltip)
        {
            // A newly built delegate still unsubscribes the old handler, because delegates compare
            // equal by target and method.
            oldTooltip.LinkClicked -= new C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventHandler(OnInnerTooltipLinkClicked);
            newTooltip.LinkClicked += new C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventHandler(OnInnerTooltipLinkClicked);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether we are disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Setting a huge update depth makes UpdatingSuppressed true and turns every later
            // redraw or layout request into a no-op while items are torn down; a balanced
            // BeginUpdate/EndUpdate pair cannot bring it back to zero.
            _updating = 1000000;

            if (!IsDisposed)
            {
                // Items disposed below see the bar as initializing.
                _initializing = true;

                if (disposing)
                {
                    // LeftPaneItems and RightPaneItems collections dispose the child items by itself
                    LeftPaneItems.ClearAndDisposeItemsDirect();
                    RightPaneItems.ClearAndDisposeItemsDirect();
                    // The local RibbonStyle is owned by this control: its handler is unhooked and
                    // the style is disposed with the bar.
                    DestroyLocalRibbonStyle();
                }
            }
            base.Dispose(disposing);
        }

        void ISupportInitialize.BeginInit() // ISupportInitialize
        {
            // The update depth is raised before the flag is set, so nothing is repainted while the
            // designer or the generated code fills the collections.
            BeginUpdate();
            _initializing = true;
        }

        void ISupportInitialize.EndInit() // ISupportInitialize
        {
            // At design time the client designer registers both pane floatie owners, the left one
            // first and then the right one, once initialization is done.
            IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
            if (clientDesigner != null)
            {
                clientDesigner.AddStatusBarPaneFloatieOwner(false);
                clientDesigner.AddStatusBarPaneFloatieOwner(true);
            }

            _initializing = false;
            // Item elements are refreshed only after _initializing is cleared, because the
            // collections skip this work while it is set.
            LeftPaneItems.RefreshItemElements();
            RightPaneItems.RefreshItemElements();
            // EndUpdate requests a relayout, and the _needAdjustFont flag set just after it is
            // applied at the next paint.
            EndUpdate();
            _needAdjustFont = true;
            // From now on OnParentChanged no longer triggers its own BeginInit/EndInit pair.
            _wasEndInitCalled = true;
        }

        void IPopupLayer.AttachRenderer(IRibbonPainter parentWindow) // IPopupLayer
        {
            _parentWindow = parentWindow;
        }

        void IPopupLayer.DetachRenderer() // IPopupLayer
        {
            _parentWindow = null;
        }

        bool IPopupLayer.Visible // IPopupLayer
        {
            get { return Visible; }
        }

        Rectangle IPopupLayer.Bounds // IPopupLayer
        {
            get
            {
                // Non-empty only in right-to-left layout with a visible sizing grip; it then gives
                // the grip's rectangle in screen coordinates.
                if (IsRightToLeftLayout && XStatusBar.SizingGripVisible)
                    return RectangleToScreen(GetBounds(XStatusBar.SizingGrip));
                else
                    return Rectangle.Empty;
            }
        }

        void IPopupLayer.ApplyLayoutStyle(RibbonStyle ribbonStyle) // IPopupLayer
        {
            RibbonStyle = ribbonStyle;
        }

        bool IRibbonControl.Initializing // IRibbonControl
        {
            get { return _initializing; }
        }

        /// <summary>
        /// True for any nesting depth above zero, including the large value set by Dispose.
        /// </summary>
        bool IRibbonControl.UpdatingSuppressed // IRibbonControl
        {
            get { return _updating != 0; }
        }

        bool IRibbonControl.DesignMode // IRibbonControl
        {
            get { return DesignMode; }
        }

        bool IRibbonControl.Rtl // IRibbonControl
        {
            get { return IsRightToLeftLayout; }
        }

        Font IRibbonControl.Font // IRibbonControl
        {
            get { return Font; }
        }

        RibbonStyle IRibbonControl.RibbonStyle // IRibbonControl
        {
            get { return RibbonStyle; }
        }

        XStyleSet IRibbonControl.XStyleSet // IRibbonControl
        {
            get { return XStatusBar.Styles; }
        }

        ImageList IRibbonControl.SmallImageList // IRibbonControl
        {
            get { return _smallImageList; }
        }

        ImageList IRibbonControl.MediumImageList // IRibbonControl
        {
            get { return null; }
        }

        ImageList IRibbonControl.LargeImageList // IRibbonControl
        {
            get { return _largeImageList; }
        }

        IRibbonClientDesigner IRibbonControl.ClientDesigner // IRibbonControl
        {
            get
            {
                // A designer is returned only when the control is sited in design mode, the host
                // has a designer of the right type, and that designer reports itself initialized;
                // in every other case the result is null.
                ISite site = Site;
                if (site != null)
                {
                    if (site.DesignMode)
                    {
                        IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                        if (host != null)
                        {
                            IRibbonClientDesigner clientDesigner = host.GetDesigner(this) as IRibbonClientDesigner;
                            if (clientDesigner != null && clientDesigner.Initialized)
                                return clientDesigner;
                        }
                    }
                }
                return null;
            }
        }

        bool IRibbonControl.IsExternalTooltip // IRibbonControl
        {
            // The tooltip counts as external as soon as a SuperTooltip component is assigned.
            get { return SuperTooltip != null; }
        }

        C1.Win.SuperTooltip.C1SuperTooltipBase IRibbonControl.EffectiveTooltip // IRibbonControl
        {
            get { return EffectiveTooltip; }
        }

        ToolTipSettings IRibbonControl.ToolTipSettings // IRibbonControl
        {
            get { return ToolTipSettings; }
        }

        bool IRibbonControl.PermanentIDs // IRibbonControl
        {
            get { return PermanentIDs; }
        }

        Control IRibbonControl.PreviousFocus // IRibbonControl
        {
            get { return _previousFocus; }
            set { _previousFocus = value; }
        }

        void IRibbonControl.AddShortcut(SharedItem sharedItem, Keys key) // IRibbonControl
        {
            RegisterShortcut(sharedItem, key);
        }

        void IRibbonControl.RemoveShortcut(SharedItem sharedItem) // IRibbonControl
        {
            UnregisterShortcut(sharedItem);
        }

        void IRibbonControl.Update(bool updatePanes) // IRibbonControl
        {
            RequestRedraw(updatePanes);
        }

        void IRibbonControl.Update(bool updateElement, bool updateDisplay) // IRibbonControl
        {
            RequestLayout(updateElement, updateDisplay);
        }

        void IRibbonControl.UpdateState() // IRibbonControl
        {
            RequestFullUpdate();
        }

        void IRibbonControl.RaiseRibbonEvent(IRibbonItem ribbonItem, RibbonEventType eventType) // IRibbonControl
        {
            OnRibbonEvent(new RibbonEventArgs((Component)ribbonItem, eventType));
        }

        void IRibbonControl.RaiseLinkClickedEvent(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e) // IRibbonControl
        {
            ProcessLinkClicked(sender, e);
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
        }

        void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
        {
        }

        void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
        {
        }

        void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e) // IRibbonControl
        {
            OnUpdatingItemStyle(e);
        }

        void IRibbonControl.RaiseUpdatingItemFont(UpdatingItemFontEventArgs e) // IRibbonControl
        {
            // Handlers receive a clone of the font, and the using block disposes that clone when
            // the call ends, so handlers must not keep it.
            using (Font newFont = (Font)e.Font.Clone())
            {
                e.Font = newFont;
                OnUpdatingItemFont(e);
                // The handler's FontPadding is copied back whether or not it changed the font.
                e.SourceElement.Style.FontPadding = e.FontPadding;
                // A replacement font is applied to a cloned style that is then assigned back as a
                // whole, so the element's existing style object is never changed in place.
                if (e.NewFont != null)
                {
                    var style = e.SourceElement.Style.Clone();
                    style.Font = e.NewFont;
                    e.SourceElement.Style = style;
                }
            }
        }

        void IRibbonControl.EnsureMouseEntered() // IRibbonControl
        {
            OnMouseEnter(EventArgs.Empty);
        }

        void IRibbonControl.EnsureMouseLeaved() // IRibbonControl
        {
            OnMouseLeave(EventArgs.Empty);
        }

        /// <summary>
        /// This method is called when the value of the DPI property of the control has been changed.
        /// </summary>
        /// <param name="deviceDpiOld">The old DPI value.</param>
        /// <param name="deviceDpiNew">The new DPI value.</param>
        ///
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            // Rescale all the constants in RibbonStyle, as they are in design-time units
            RibbonStyle.RescaleValues(deviceDpiOld, deviceDpiNew, this);
            // The ribbon style is rescaled before the base class rescales its own values.
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
        }

        bool IRibbonItem.Initializing // IRibbonItem
        {
            get { return _initializing; }
        }

        string IRibbonItem.Name // IRibbonItem
        {
            get { return Name; }
        }

        IRibbonControl IRibbonItem.RibbonControl // IRibbonItem
        {
            get { return this; }
            // Assignments are ignored: the bar is always its own ribbon control.
            set { }
        }

        bool IRibbonItem.ParentVisible // IRibbonItem
        {
            // The bar has no owner item, so it always reports its parent as visible.
            get { return true; }
        }

        void IRibbonItem.OnParentVisibleUpdated() // IRibbonItem
        {
        }

        IRibbonItem IRibbonItem.Owner // IRibbonItem
        {
            get { return null; }
        }

        void IRibbonItem.SetOwner(IRibbonItem owner, System.Collections.CollectionBase coll) // IRibbonItem
        {
        }

        RibbonItemTypeCode IRibbonItem.TypeCode // IRibbonItem
        {
            get { return RibbonItemTypeCode.StatusBar; }
        }

        Element IRibbonItem.ThisElement // IRibbonItem
        {
            get { return XStatusBar; }
        }

        string IRibbonItem.TextLabel // IRibbonItem
        {
            get { return Text; }
        }

        RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType itemListType) // IRibbonItem
        {
            // Items maps to the left pane and RightPaneItems to the right pane; any other list
            // type returns null.
            switch (itemListType)
            {
                case ItemListType.Items: return LeftPaneItems;
                case ItemListType.RightPaneItems: return RightPaneItems;
            }
            return null;
        }

        ElementList IRibbonItem.GetElements(ItemListType itemListType) // IRibbonItem
        {
            switch (itemListType)
            {
                case ItemListType.Items: return XStatusBar.LeftPaneArea.Children;
                case ItemListType.RightPaneItems: return XStatusBar.RightPaneArea.Children;
            }
            return null;
        }

        Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType itemListType) // IRibbonItem
        {
            // Both panes offer the same list of item types in the collection editor; any other
            // list type gets null.
            Type[] retVal = null;
            switch (itemListType)
            {
                case ItemListType.Items:
                case ItemListType.RightPaneItems:
                    retVal = new Type[]
                    {
                        typeof(RibbonButton),
                        typeof(RibbonColorPicker),
                        typeof(RibbonComboBox),
                        typeof(RibbonDatePicker),
                        typeof(RibbonFontComboBox),
                        typeof(RibbonGallery),
                        typeof(RibbonLabel),
                        typeof(RibbonMenu),
                        typeof(RibbonNumericBox),
                        typeof(RibbonProgressBar),
                        typeof(RibbonSeparator),
                        typeof(RibbonSplitButton),
                        typeof(RibbonTextBox),
                        typeof(RibbonTimePicker),
                        typeof(RibbonToggleButton),
                        typeof(RibbonTrackBar),
                        typeof(RibbonControlHost),
                    };
                    break;
            }
            return retVal;
        }

        bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType itemListType) // IRibbonItem
        {
            switch (itemListType)
            {
                case ItemListType.Items:
                case ItemListType.RightPaneItems:
                    // Only the type codes listed below may be placed in either pane; any other
                    // item type, or any other list type, returns false.
                    switch (item.TypeCode)
                    {
                        case RibbonItemTypeCode.Button:
                        case RibbonItemTypeCode.ColorPicker:
                        case RibbonItemTypeCode.ComboBox:
                        case RibbonItemTypeCode.ControlHost:
                        case RibbonItemTypeCode.DatePicker:
                        case RibbonItemTypeCode.FontComboBox:
                        case RibbonItemTypeCode.Gallery:
                        case RibbonItemTypeCode.Label:
                        case RibbonItemTypeCode.Menu:
                        case RibbonItemTypeCode.NumericBox:
                        case RibbonItemTypeCode.ProgressBar:
                        case RibbonItemTypeCode.Separator:
                        case RibbonItemTypeCode.SplitButton:
                        case RibbonItemTypeCode.TextBox:
                        case RibbonItemTypeCode.TimePicker:
                        case RibbonItemTypeCode.ToggleButton:
                        case RibbonItemTypeCode.ToggleGroup:
                        case RibbonItemTypeCode.TrackBar:
                            return true;
                    }
                    break;
            }
            return false;
        }

        string IRibbonItem.GetEditorCaption(ItemListType itemListType) // IRibbonItem
        {
            switch (itemListType)
            {
                case ItemListType.Items:
                    // Captions come from the localized string tables, one for each pane.
                    return Localization.Strings.MiscStrings.SbLeftPaneItemsCE;
                case ItemListType.RightPaneItems:
                    return Localization.Strings.MiscStrings.SbRightPaneItemsCE;
            }
            return null;
        }
        #endregion

        #region Load/Save
        /// <summary>
        /// Loads user settings from an XML file.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <returns>True when the settings were loaded successfully, false otherwise.</returns>
        public bool Load(string fileName)
        {
            // XmlDocument.Load throws if the file is missing or is not well-formed XML, and that
            // exception reaches the caller.
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(fileName);
            return Load(doc);
        }

        /// <summary>
        /// Loads user settings from a stream containing valid XML.
        /// </summary>
        /// <param name="stream">A Stream object containing user settings data.</param>
        /// <returns>True when the settings were loaded successfully, false otherwise.</returns>
        public bool Load(System.IO.Stream stream)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(stream);
            return Load(doc);
        }

        /// <summary>
        /// Loads user settings from an XML document.
        /// </summary>
        /// <param name="doc">An XmlDocument that contains the XML file.</param>
        /// <returns>True when the settings were loaded successfully, false otherwise.</returns>
        public bool Load(System.Xml.XmlDocument doc)
        {
            // The document element must be named "statusBar"; otherwise nothing is changed and the
            // method returns false.
            System.Xml.XmlNode statusBarRoot = doc.SelectSingleNode("statusBar");
            if (statusBarRoot == null)
                return false;

            // In the designer the whole load runs inside one designer transaction.
            IRibbonClientDesigner clientDesigner = ((IRibbonControl)this).ClientDesigner;
            DesignerTransaction transaction = null;
            if (clientDesigner != null)
                transaction = clientDesigner.DesignerHost.CreateTransaction(DesignStrings.MiscStrings.LoadSbTemplate);

            // Every change below happens at a single update depth, so layout and repaint run once
            // in EndUpdate.
            BeginUpdate();
            try
            {
                // The old shortcut registrations are dropped because both panes are emptied and
                // reloaded below.
                ClearShortcuts();
                if (clientDesigner != null)
                    clientDesigner.ClearFloatieOwners();
                // A missing attribute falls back to the default value, so an empty statusBar
                // element resets these properties.
                RightPaneWidth = XmlUtil.Read(statusBarRoot, "rightPaneWidth", -1);
                ShowDropDownsOnTop = XmlUtil.Read(statusBarRoot, "showDropDownsOnTop", true);
                SizingGrip = XmlUtil.Read(statusBarRoot, "sizingGrip", true);

                // The font uses the invariant culture, the same format Save writes; an empty or
                // missing attribute resets the font to its default.
                string fontStr = XmlUtil.Read(statusBarRoot, "font", string.Empty);
                if (fontStr.Length > 0)
                {
                    System.Drawing.Font font = (System.Drawing.Font)System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertFromString(null, System.Globalization.CultureInfo.InvariantCulture, fontStr);
                    Font = font;
                }
                else
                    ResetFont();
                // Without a toolTipSettings child, only the tooltip's maximum width is read, from
                // an attribute that defaults to 0.
                System.Xml.XmlNode toolTipSettings = statusBarRoot.SelectSingleNode("toolTipSettings");
                if (toolTipSettings == null)
                {
                    InnerTooltip.MaximumWidth = XmlUtil.Read(statusBarRoot, "toolTipMaxWidth", 0);
                }
                else
                {
                    ToolTipSettings.Load(toolTipSettings);
                }
                // Existing items are cleared and disposed even when the XML has no leftPane node,
                // which leaves that pane empty.
                LeftPaneItems.ClearAndDisposeItems();

                System.Xml.XmlNode statusBarNode = statusBarRoot.SelectSingleNode("leftPane");
                if (statusBarNode != null)
                    LoadPaneXml(LeftPaneItems, statusBarNode);

                RightPaneItems.ClearAndDisposeItems();
                statusBarNode = statusBarRoot.SelectSingleNode("rightPane");
                if (statusBarNode != null)
                    LoadPaneXml(RightPaneItems, statusBarNode);

                // Raised once, after both panes have been loaded and before the designer floatie
                // owners are registered again.
                OnStatusBarDeserialized(EventArgs.Empty);

                if (clientDesigner != null)
                {
                    clientDesigner.AddStatusBarPaneFloatieOwner(false);
                    clientDesigner.AddStatusBarPaneFloatieOwner(true);
                }

                // The transaction is committed and then set to null so that the finally block does
                // not cancel it.
                if (transaction != null) { transaction.Commit(); transaction = null; }
            }
            finally
            {
                // A transaction that is still open here means an exception was thrown, so the
                // designer change is cancelled.
                if (transaction != null)
                {
                    transaction.Cancel();
                }
                // EndUpdate runs on every path, so the update depth always returns to where it was
                // before the load.
                EndUpdate();
            }
            // True is returned for any document with a statusBar root, even when both pane nodes
            // are missing.
            return true;
        }

        private void LoadPaneXml(RibbonItemCollection items, System.Xml.XmlNode statusBarNode)
        {
            // Only element nodes become items; text, comment and whitespace nodes are skipped.
            foreach (System.Xml.XmlNode node in statusBarNode.ChildNodes)
            {
                if (node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    RibbonItem ribbonItem = RibbonItem.Create(node, this);
                    // Each item is added to the pane before it loads itself, so it already has its
                    // owner while its attributes are read; the event is raised once per item.
                    items.Add(ribbonItem);
                    ribbonItem.Load(node, this);
                    OnItemDeserialized(new ItemDeserializedEventArgs(ribbonItem));
                }
            }
        }

        /// <summary>
        /// Saves user settings to an XML file.
        /// </summary>
        /// <param name="fileName">The name of the output file.</param>
        public void Save(string fileName)
        {
            // The writer is UTF-8 with indented output and is disposed when the save ends.
            using (System.Xml.XmlTextWriter xml = new System.Xml.XmlTextWriter(fileName, System.Text.Encoding.UTF8))
            {
                xml.Formatting = System.Xml.Formatting.Indented; // just for readability
                Save(xml);
            }
        }

        /// <summary>
        /// Saves user settings to a stream.
        /// </summary>
        /// <param name="stream">The Stream object that will receive data.</param>
        public void Save(System.IO.Stream stream)
        {
            using (System.Xml.XmlTextWriter xml = new System.Xml.XmlTextWriter(stream, System.Text.Encoding.UTF8))
            {
                xml.Formatting = System.Xml.Formatting.Indented; // just for readability
                Save(xml);
            }
        }

        /// <summary>
        /// Saves user settings to an XML writer.
        /// </summary>
        /// <param name="writer">An XmlTextWriter object.</param>
        public void Save(System.Xml.XmlTextWriter writer)
        {
            // Only the statusBar element is written, so the caller owns the document around it.
            writer.WriteStartElement("statusBar");

            {
                // The default values given here are the same ones Load falls back to.
                XmlUtil.Write(writer, "rightPaneWidth", RightPaneWidth, -1);
                XmlUtil.Write(writer, "showDropDownsOnTop", ShowDropDownsOnTop, true);
                XmlUtil.Write(writer, "sizingGrip", SizingGrip, true);
                // The font is written only when the non-public ShouldSerializeFont reports a
                // non-default font; if that method cannot be found, no font attribute is written.
                var mi = this.GetType().GetMethod("ShouldSerializeFont", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (mi != null && (bool)mi.Invoke(this, null))
                {
                    // Invariant culture keeps the saved font string readable by Load on any
                    // machine.
                    string fontStr = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Drawing.Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, this.Font);
                    writer.WriteAttributeString("font", fontStr);
                }

                // Tooltip settings are written before the panes, and the left pane before the
                // right, with items in collection order.
                ToolTipSettings.Save(writer);
                writer.WriteStartElement("leftPane");
                foreach (RibbonItem item in LeftPaneItems)
                    item.Save(writer);
                writer.WriteEndElement(); // leftPane
                writer.WriteStartElement("rightPane");
                foreach (RibbonItem item in RightPaneItems)
                    item.Save(writer);
                writer.WriteEndElement(); // rightPane
            }
            writer.WriteEndElement(); // statusBar
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the collection of the ribbon items on the left status bar pane.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1StatusBar.LeftPaneItems", "Collection of status bar items on the left pane.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection LeftPaneItems { get; }

        /// <summary>
        /// Indicates whether <see cref="LeftPaneItems"/> should be persisted.
        /// </summary>
        /// <returns>True if the collection needs to be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeLeftPaneItems()
        {
            return LeftPaneItems.Count > 0;
        }

        /// <summary>
        /// Gets the collection of the ribbon items on the right status bar pane.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1StatusBar.RightPaneItems", "Collection of status bar items on the right pane.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection RightPaneItems { get; }

        /// <summary>
        /// Indicates whether <see cref="RightPaneItems"/> should be persisted.
        /// </summary>
        /// <returns>True if the collection needs to be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeRightPaneItems()
        {
            return RightPaneItems.Count > 0;
        }

        /// <summary>
        /// Gets or sets the ImageList to get the small images to display on the status bar.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.SmallImageList", "The ImageList to get the small images to display on the status bar.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList SmallImageList
        {
            get { return _smallImageList; }
            set
            {
                // Reassigning the same list does nothing. Handlers for a new list are built fresh,
                // and unsubscribing still works because delegates compare by target and method.
                if (_smallImageList != value)
                {
                    EventHandler smallImageListRecreateHandle = new EventHandler(OnImageListRecreateHandle);
                    EventHandler smallImageListDisposed = new EventHandler(OnSmallImageListDisposed);
                    if (_smallImageList != null)
                    {
                        _smallImageList.RecreateHandle -= smallImageListRecreateHandle;
                        _smallImageList.Disposed -= smallImageListDisposed;
                    }
                    _smallImageList = value;
                    if (value != null)
                    {
                        value.RecreateHandle += smallImageListRecreateHandle;
                        value.Disposed += smallImageListDisposed;
                    }
                    // A different list can change item sizes, so both layout and bounds are
                    // requested.
                    RequestLayout(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ImageList to get the large images to display on the status bar.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.LargeImageList", "The ImageList to get the large images to display on the status bar.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [DefaultValue(null)]
        public ImageList LargeImageList
        {
            get { return _largeImageList; }
            set
            {
                if (_largeImageList != value)
                {
                    EventHandler largeImageListRecreateHandle = new EventHandler(OnImageListRecreateHandle);
                    EventHandler largeImageListDisposed = new EventHandler(OnLargeImageListDisposed);
                    if (_largeImageList != null)
                    {
                        _largeImageList.RecreateHandle -= largeImageListRecreateHandle;
                        _largeImageList.Disposed -= largeImageListDisposed;
                    }
                    _largeImageList = value;
                    if (value != null)
                    {
                        value.RecreateHandle += largeImageListRecreateHandle;
                        value.Disposed += largeImageListDisposed;
                    }
                    RequestLayout(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the object which contains all settings for C1Ribbon.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonStyle RibbonStyle
        {
            get
            {
                // The default style is created lazily, filled from the built-in light and dark
                // styles, and scaled at the current device DPI in both arguments.
                if (_localRibbonStyle == null)
                {
                    _localRibbonStyle = new RibbonStyle();
                    _localRibbonStyle.BeginUpdate();
                    _localRibbonStyle.Refresh(RibbonStyle._defaultLightStyle, RibbonStyle._defaultDarkStyle, false);
                    _localRibbonStyle.RescaleValues(GetDeviceDpi(), GetDeviceDpi(), this);
                    _localRibbonStyle.EndUpdate();
                    // The change handler is hooked only after setup is finished.
                    _localRibbonStyle.StyleChanged += new EventHandler(OnLocalRibbonStyleStyleChanged);
                }
                return _localRibbonStyle;
            }
            set
            {
                if (_localRibbonStyle != value)
                {
                    // The previous style is always disposed, so a style assigned here becomes
                    // owned by the bar; after null is assigned, the next get builds a fresh
                    // default.
                    DestroyLocalRibbonStyle();
                    _localRibbonStyle = value;
                    if (value != null)
                        _localRibbonStyle.StyleChanged += new EventHandler(OnLocalRibbonStyleStyleChanged);
                    // The handler runs right away so the new style's height and colors take effect
                    // without waiting for a change event.
                    OnLocalRibbonStyleStyleChanged(this, EventArgs.Empty);
                }
            }
        }

        private void OnLocalRibbonStyleStyleChanged(object sender, EventArgs e)
        {
            // The height comes from the style's StatusBarHeight constant scaled to device units,
            // for example 22 becomes 33 at 144 DPI.
            ViewAreaDirty = true;
            Size sz = ClientSize;
            sz.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            ClientSize = sz;
            RequestFullUpdate();
        }

        /// <summary>
        /// Gets the properties of the built-in tooltip.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1StatusBar.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ToolTipSettings ToolTipSettings { get; }

        /// <summary>
        /// Indicates whether <see cref="ToolTipSettings"/> should be persisted.
        /// </summary>
        /// <returns>True if the property needs to be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeToolTipSettings()
        {
            // Tooltip settings are persisted only when at least one property needs serialization.
            return UiHelper.HasSerializableProperties(ToolTipSettings);
        }

        /// <summary>
        /// Indicates whether the StatusBar can receive the input focus.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1StatusBar.Selectable", "Indicates whether the StatusBar can receive the input focus.")]
        [DefaultValue(false)]
        public bool Selectable
        {
            get { return GetStyle(ControlStyles.Selectable); }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// Gets or sets the width of the right pane of the status bar.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.RightPaneWidth", "Width of the right pane of the status bar.")]
        [Localizable(true)]
        public int RightPaneWidth
        {
            get
            {
                // At run time the actual laid-out width of the right pane is returned; in design
                // mode the stored value is returned, which is -1 in auto mode.
                if (!DesignMode)
                    return XStatusBar.RightPaneArea.Width;
                else
                    return _rightPaneWidth;
            }
            set
            {
                // Any value below -1 is treated as -1, the auto-size setting.
                if (value < -1)
                    value = -1;

                if (_rightPaneWidth != value)
                {
                    _rightPaneWidth = value;
                    // Only a real change recomputes the pane width.
                    UpdateViewAreaWidth();
                }
            }
        }

        /// <summary>
        /// Indicates whether <see cref="RightPaneWidth"/> should be persisted.
        /// </summary>
        /// <returns>True if the property needs to be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeRightPaneWidth()
        {
            // Persisted only when a fixed width of 0 or more is set.
            return _rightPaneWidth >= 0;
        }

        /// <summary>
        /// Resets the <see cref="RightPaneWidth"/> property to its default value of -1.
        /// </summary>
        protected void ResetRightPaneWidth()
        {
            RightPaneWidth = -1;
        }
        /// <summary>
        /// Indicates whether the drop-down windows should appear on top of the status bar.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.ShowDropDownsOnTop", "Indicates whether the drop-down windows should appear on top of the status bar.")]
        [DefaultValue(true)]
        public bool ShowDropDownsOnTop { get; set; }

        /// <summary>
        /// Determines whether the status bar has a sizing grip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.SizingGrip", "Determines whether the status bar has a sizing grip.")]
        [DefaultValue(true)]
        public bool SizingGrip
        {
            get { return _sizingGrip; }
            set
            {
                // Turning the grip on or off changes the available width, so layout and bounds are
                // both requested.
                if (SizingGrip != value)
                {
                    _sizingGrip = value;
                    RequestLayout(true, true);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the identifiers of the Ribbon items should remain valid even while items are dynamically added and removed.
        /// </summary>
        /// <remarks>
        /// Do not change this property if already set once. The preferable place is object creation.
        /// </remarks>
        [Browsable(false)]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PermanentIDs { get; set; }

        /// <summary>
        /// Gets or sets the text rendering to use for this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public new System.Drawing.Text.TextRenderingHint TextRenderingHint
        {
            get { return base.TextRenderingHint; }
            set
            {
                base.TextRenderingHint = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the control and all its parent controls are displayed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1StatusBar.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
        [Localizable(true)]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The host form's _updatingMcbVisibility flag is cleared only for the base
                // assignment, and only when the attached renderer is a C1RibbonForm that is also
                // the direct parent; its previous value is then restored.
                C1RibbonForm form = _parentWindow as C1RibbonForm;
                if (form == null || _parentWindow != _parentControl)
                    base.Visible = value;
                else
                {
                    bool updating = form._updatingMcbVisibility;
                    form._updatingMcbVisibility = false;
                    base.Visible = value;
                    form._updatingMcbVisibility = updating;
                }
            }
        }
        #endregion

        #region Hidden Base Properties
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new AutoSizeElement AutoSizeElement
        {
            get { return base.AutoSizeElement; }
            // Assignments are ignored; the value stays Height as set in the constructor.
            set { } // do not allow modification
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

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Localizable(false)]
        public new Padding Padding
        {
            get { return base.Padding; }
            // Assignments are ignored, and the same holds for each of the other setters with an
            // empty body in this region.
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
        public override System.Windows.Forms.Cursor Cursor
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
            // Always reports false regardless of assignment.
            get { return false; }
            set { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(0)]
        public new int TabIndex
        {
            get { return 0; }
            set { }
        }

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
            set
            {
                // The scroll size is passed on only once a window handle exists.
                if (IsHandleCreated)
                    base.ScrollSize = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool ScrollTrack
        {
            get { return base.ScrollTrack; }
            set { }
        }
        #endregion

        #region Public Events
        /// <summary>
        /// Occurs before a font is applied to a RibbonItem.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1Ribbon.UpdatingItemFont", "Occurs before a font is applied to a ribbon item.")]
        public event EventHandler<UpdatingItemFontEventArgs> UpdatingItemFont;
        /// <summary>
        /// Raises the <see cref="UpdatingItemFont"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnUpdatingItemFont(UpdatingItemFontEventArgs e)
        {
            // Any handler may set NewFont or FontPadding; IRibbonControl.RaiseUpdatingItemFont
            // applies them after this call returns.
            if (UpdatingItemFont != null)
                UpdatingItemFont(this, e);
        }

        /// <summary>
        /// Occurs before a style is applied to a status bar item.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1StatusBar.UpdatingItemStyle", "Occurs before a style is applied to a status bar item.")]
        public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;
        /// <summary>
        /// Raises the <see cref="UpdatingItemStyle"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
        {
            if (UpdatingItemStyle != null)
                UpdatingItemStyle(this, e);
        }

        /// <summary>
        /// Occurs when other Ribbon events occur.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1StatusBar.RibbonEvent", "Occurs when other Ribbon events occur.")]
        public event EventHandler<RibbonEventArgs> RibbonEvent;
        /// <summary>
        /// Raises the <see cref="RibbonEvent"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnRibbonEvent(RibbonEventArgs e)
        {
            if (RibbonEvent != null)
                RibbonEvent(this, e);
        }

        /// <summary>
        /// Occurs after the user clicks a hyperlink in the tooltip.
        /// </summary>
        [C1Category("Action")]
        [C1Description("C1StatusBar.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
        public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;
        /// <summary>
        /// Raises the <see cref="ToolTipLinkClicked"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
        {
            if (ToolTipLinkClicked != null)
                ToolTipLinkClicked(this, e);
        }

        internal void ProcessLinkClicked(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e)
        {
            // A click arriving after disposal is ignored.
            if (!IsDisposed)
            {
                // An open drop-down and the tooltip that raised the click are closed before user
                // handlers run.
                if (DropDownForm.ActiveDropDown != null)
                    DropDownForm.ActiveDropDown.DismissOnUiThread();
                UiHelper.DismissTooltip(this, sender as C1.Win.SuperTooltip.C1SuperTooltipBase);
                // Only the button, link target and target frame of the label event are passed on.
                OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
            }
        }

        /// <summary>
        /// Occurs before a RibbonControlHost starts loading from XML.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1StatusBar.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
        public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;
        /// <summary>
        /// Raises the <see cref="ControlHostFromXmlNode"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
        {
            if (ControlHostFromXmlNode != null)
                ControlHostFromXmlNode(this, e);
        }

        /// <summary>
        /// Occurs when the load is complete.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1StatusBar.StatusBarDeserialized", "Occurs when the C1StatusBar control is loaded from XML.")]
        public event EventHandler<EventArgs> StatusBarDeserialized;
        /// <summary>
        /// Raises the <see cref="StatusBarDeserialized"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnStatusBarDeserialized(EventArgs e)
        {
            if (StatusBarDeserialized != null)
                StatusBarDeserialized(this, e);
        }

        /// <summary>
        /// Occurs when a RibbonItem is loaded from XML.
        /// </summary>
        [C1Category("Serialization")]
        [C1Description("C1StatusBar.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
        public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
        /// <summary>
        /// Raises the <see cref="ItemDeserialized"/> event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
        {
            if (ItemDeserialized != null)
                ItemDeserialized(this, e);
        }
        #region Colliding Base events
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackColorChanged
        {
            // Handlers are silently discarded, so subscribing to this event has no effect; the
            // same holds for the other events in this region.
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageChanged
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler BackgroundImageLayoutChanged
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler DockChanged
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event EventHandler ForeColorChanged
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ControlEventHandler ControlAdded
        {
            add { }
            remove { }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new event ControlEventHandler ControlRemoved
        {
            add { }
            remove { }
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// Temporarily suspends the drawing of the C1StatusBar control.
        /// </summary>
        public void BeginUpdate()
        {
            // Nested calls only raise the depth. For example, Begin and Begin give 2, End gives 1,
            // and the second End gives 0 and resumes drawing.
            if (_updating > 0)
            {
                _updating++;
                return;
            }

            _updating = 1;
            // Redrawing can only be switched off once a handle exists; without one the counter
            // alone suppresses painting.
            if (IsHandleCreated)
                Win32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Resumes the normal drawing of the C1StatusBar control.
        /// </summary>
        public void EndUpdate()
        {
            if (_updating > 1)
            {
                _updating--;
                return;
            }
            else if (_updating == 0)
            {
                // An EndUpdate without a matching BeginUpdate is ignored.
                return;
            }

            _updating = 0;
            if (IsHandleCreated)
            {
                Win32.SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);

                // The whole control, children included, is invalidated because nothing was painted
                // while updates were suppressed.
                Invalidate(true);
            }
            // This is called after the depth returns to 0 so the request is not dropped; it still
            // needs a parent control to take effect.
            RequestLayout(true, true);
        }

        /// <summary>
        /// Gets RibbonItem in this C1StatusBar, which does not belong to any group in C1Ribbon, by specified name.
        /// </summary>
        /// <param name="name">The value of Name property of the RibbonItem.</param>
        /// <returns>RibbonItem in the C1Ribbon, which is represented by the name.</returns>
        public Component GetItemByName(string name)
        {
            Component item = null;
            // A null or empty name returns null. The left pane is searched first, so if both panes
            // hold the same name, the left item is returned.
            if (!string.IsNullOrEmpty(name))
            {
                if (RibbonUtil.FindItemByName(name, LeftPaneItems, ref item))
                    return item;
                if (RibbonUtil.FindItemByName(name, RightPaneItems, ref item))
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Gets RibbonItem in the C1Ribbon, which does not belong to any group, by specified ID.
        /// </summary>
        /// <param name="ID">The value of ID property of the RibbonItem.</param>
        /// <returns>RibbonItem in the C1Ribbon, which is represented by the ID.</returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Component GetItemByID(string ID)
        {
            // IDs are looked up as names.
            return GetItemByName(ID);
        }

        /// <summary>
        /// Gets RibbonItem at the location point.
        /// </summary>
        /// <param name="point">Specified location point. It uses screen coordinates, not client/view area coordinates.</param>
        /// <returns>RibbonItem of C1StatusBar which is how under the location given.</returns>
        public Component GetItemAt(Point point)
        {
            // The hit element may be an inner part of an item, so the search walks up its parents
            // to the nearest IRibbonElement.
            var element = HitTest(point);
            while (element != null && !(element is IRibbonElement))
                element = element.Parent;

            Component item = null;
            if (element != null)
            {
                var ribbonItem = ((IRibbonElement)element).RibbonItem;
                // Only RibbonItem instances are returned from a hit; other ribbon item kinds fall
                // through to the check below.
                if (ribbonItem is RibbonItem)
                    item = (Component)ribbonItem;
            }

            if (item == null)
            {
                // When no item matched but the point lies inside ClientRectangle, the bar itself
                // is returned; otherwise the result is null.
                if ((ClientRectangle).Contains(point))
                    item = this;
            }

            return item;
        }

        /// <summary>
        /// Gets RibbonItem at the location point.
        /// </summary>
        /// <param name="x">The x-offset into the virtual drawing surface.</param>
        /// <param name="y">The y-offset into the virtual drawing surface.</param>
        /// <returns>RibbonItem of C1StatusBar which is how under the location given.</returns>
        public Component GetItemAt(int x, int y)
        {
            return GetItemAt(new Point(x, y));
        }

        /// <summary>
        /// Returns the rectangular bounds of the specified RibbonItem.
        /// </summary>
        /// <param name="item">Specified RibbonItem to get the bounds.</param>
        /// <returns>Return rectangle that represents the bounding rectangle of the specified item.  This rectangle is in client coordinate space.</returns>
        public Rectangle GetItemBounds(Component item)
        {
            // A null item throws. An item that is not a RibbonItem, or whose element is hosted by
            // another control, gives Rectangle.Empty.
            if (item == null)
                throw new System.ArgumentNullException("item");

            Element element = null;
            if (item is RibbonItem)
                element = ((RibbonItem)item).XRibbonElement;

            if (element != null && element.HostControl == this)
                return GetBounds(element);
            else
                return Rectangle.Empty;
        }
        #endregion


        #region XControlBase
        /// <inheritdoc />
        protected override bool IsMouseInsideXView()
        {
            return UiHelper.IsMouseOverWindow(Handle);
        }

        /// <inheritdoc />
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The whole element tree is marked dirty because a new font changes text sizes.
            ViewAreaDirty = true;
            // The null check covers calls that arrive before XStatusBar is assigned in the
            // constructor.
            if (XStatusBar != null)
                RibbonUtil.MarkDirty(XStatusBar);
            RequestFullUpdate();
        }

        /// <inheritdoc />
        protected override void CreateHandle()
        {
            // Handle creation runs while holding RibbonUtil.SyncRoot, between the ReserveMargin,
            // ReserveGutter and ReservePadding calls; OnPaint follows the same pattern.
            RibbonUtil.ReserveMargin(4);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(4);
                base.CreateHandle();
            }
            RibbonUtil.ReservePadding(4);
        }

        /// <inheritdoc />
        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is painted while updates are suppressed; pending flags wait for the next
            // paint after EndUpdate.
            if (_updating != 0)
                return;

            RibbonUtil.ReserveMargin(5);
            lock (RibbonUtil.SyncRoot)
            {
                RibbonUtil.ReserveGutter(5);
                // The three deferred steps run in a fixed order: tooltip styling, then style
                // refresh, then bounds, so the bounds use the refreshed styles.
                if (_needAdjustFont)
                {
                    _needAdjustFont = false;
                    UpdateStyleSheetStyles();
                    XStatusBar.RightToLeft = IsRightToLeftLayout;
                }

                if (_needAdjustLayout)
                {
                    _needAdjustLayout = false;
                    XStatusBar.RefreshStyles();
                }

                if (_needAdjustBounds)
                {
                    XStatusBar.UpdateSizingGripVisibility();
                    // The flag is cleared before AdjustBounds runs, so a request raised while the
                    // size changes is kept for the next paint instead of being lost.
                    _needAdjustBounds = false;
                    AdjustBounds();
                }
                base.OnPaint(e);
            }
            RibbonUtil.ReservePadding(5);
        }

        /// <inheritdoc />
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_ERASEBKGND && _updating != 0)
            {
                // A nonzero result tells Windows the background was erased, so nothing is painted
                // during bulk updates.
                m.Result = new IntPtr(1);
                return;
            }
            else if (m.Msg == WM_LBUTTONDOWN)
            {
                HideMouseEffect();
            }
            else if (m.Msg == WM_NCHITTEST)
            {
                // The hit-test point arrives in screen coordinates, so the element rectangles are
                // converted to screen coordinates before comparing.
                int x = Win32.GET_X_LPARAM(m.LParam);
                int y = Win32.GET_Y_LPARAM(m.LParam);
                if (XStatusBar.SizingGripVisible)
                {
                    Rectangle gripRect = GetBounds(XStatusBar.SizingGrip);
                    if (RectangleToScreen(gripRect).Contains(x, y))
                    {
                        // Inside the grip, the hit test reports a bottom-right sizing border, or a
                        // bottom-left one in right-to-left layout.
                        m.Result = new IntPtr(IsRightToLeftLayout ? HTBOTTOMLEFT : HTBOTTOMRIGHT);
                        return;
                    }
                }

                if (_parentWindow != null && _parentWindow.IsPressed)
                {
                    Rectangle resizeRect = ((Form)_parentWindow).Bounds;
                    // The strip is measured up from the host form's bottom edge. For example, a
                    // bottom edge of 800 with Stage 4 gives rows 796 to 799; when IsToggled, the
                    // height is 1 device pixel if IsHot and 0 otherwise, and a height of 0
                    // contains no point.
                    int height = _parentWindow.Stage;
                    if (_parentWindow.IsToggled)
                        height = (_parentWindow.IsHot) ? LogicalToDeviceUnits(1) : 0;
                    resizeRect = new Rectangle(resizeRect.X, resizeRect.Bottom - height, resizeRect.Width, height);
                    if (resizeRect.Contains(x, y))
                    {
                        m.Result = new IntPtr(HTTRANSPARENT);
                        return;
                    }
                }
            }
            else if (m.Msg == WM_GETOBJECT && m.LParam.ToInt64() == UiaRootObjectId && !DesignMode)
            {
                EnsureAccessibilityPane();
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, AccessibilityPane);
                return;
            }
            // Every other message, and the button press handled above, goes on to the base class.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Only to stop excess events during Disposing.
        /// </summary>
        /// <inheritdoc />
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed)
                base.OnMouseUp(e);
        }

        /// <inheritdoc />
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The element's enabled state is updated before the base class raises EnabledChanged.
            XStatusBar.Enabled = Enabled;
            base.OnEnabledChanged(e);
            RequestRedraw(false);
        }

        /// <inheritdoc />
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // A host form that reports IsPressed redraws its separator whenever the bar is shown
            // or hidden.
            if (_parentWindow != null && _parentWindow.IsPressed)
                _parentWindow.DrawSeparator();
        }

        /// <inheritdoc />
        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);
            RequestFullUpdate();
        }

        /// <inheritdoc />
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Handlers on the previous parent are removed first, so the bar never listens to more
            // than one parent.
            if (_parentControl != null)
            {
                _parentControl.Resize -= new EventHandler(OnParentControlResize);
                _parentControl.VisibleChanged -= new EventHandler(OnParentControlVisibleChanged);
            }

            _parentControl = Parent;
            if (_parentControl != null)
            {
                _parentControl.Resize += new EventHandler(OnParentControlResize);
                _parentControl.VisibleChanged += new EventHandler(OnParentControlVisibleChanged);
                // A bar created in code never receives EndInit from a designer, so an init pair is
                // run here the first time it gets a parent. That pair refreshes the item elements
                // and sets _wasEndInitCalled.
                if (!_wasEndInitCalled && !_initializing)
                {
                    ISupportInitialize si = this;
                    si.BeginInit();
                    si.EndInit();
                }
                else
                    RequestFullUpdate();
            }
        }

        private void OnParentControlResize(object sender, EventArgs e)
        {
            Form form = FindForm();
            // When the form is minimized, any open drop-down is closed and a mouse leave is
            // simulated.
            if (form != null && form.WindowState == FormWindowState.Minimized)
            {
                if (DropDownForm.ActiveDropDown != null)
                    DropDownForm.ActiveDropDown.DismissOnUiThread();
                OnMouseLeave(EventArgs.Empty);
            }
            // Only bounds are recalculated on resize; the styles are not refreshed.
            RequestLayout(false, true);
        }

        private void OnParentControlVisibleChanged(object sender, EventArgs e)
        {
            RequestLayout(true, true);
        }

        private void OnInnerTooltipLinkClicked(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e)
        {
            ProcessLinkClicked(sender, e);
        }

        private void OnImageListRecreateHandle(object sender, EventArgs e)
        {
            RequestLayout(true, true);
        }

        private void OnSmallImageListDisposed(object sender, EventArgs e)
        {
            // The list is forgotten when it is disposed elsewhere, without a relayout; the large
            // list is handled the same way below.
            if (_smallImageList != null)
            {
                _smallImageList.RecreateHandle -= new EventHandler(OnImageListRecreateHandle);
                _smallImageList.Disposed -= new EventHandler(OnSmallImageListDisposed);
                _smallImageList = null;
            }
        }

        private void OnLargeImageListDisposed(object sender, EventArgs e)
        {
            if (_largeImageList != null)
            {
                _largeImageList.RecreateHandle -= new EventHandler(OnImageListRecreateHandle);
                _largeImageList.Disposed -= new EventHandler(OnLargeImageListDisposed);
                _largeImageList = null;
            }
        }

        /// <summary>
        /// Gets the XStatusBar.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XStatusBar XStatusBar { get; }

        private void DestroyLocalRibbonStyle()
        {
            // Unhooking before disposal keeps the disposed style from calling back into the bar.
            if (_localRibbonStyle != null)
            {
                _localRibbonStyle.StyleChanged -= new EventHandler(OnLocalRibbonStyleStyleChanged);
                _localRibbonStyle.Dispose();
                _localRibbonStyle = null;
            }
        }

        internal bool ViewAreaDirty
        {
            get { return _viewAreaDirty; }
            set { _viewAreaDirty = value; }
        }

        internal bool HasHostForm
        {
            get { return _parentWindow != null; }
        }

        internal bool MnemonicMode
        {
            get { return _mnemonicMode; }
            set { _mnemonicMode = value; }
        }

        internal bool UseStandaloneTooltip
        {
            get
            {
                // Because && binds tighter than ||, standalone tooltips are used when enabled
                // globally and either there is no host or the host is pressed but not hot.
                return RibbonEnvironment.StandaloneTooltips && (_parentWindow == null || _parentWindow.IsPressed && !_parentWindow.IsHot);
            }
        }

        internal bool IsRightToLeftLayout
        {
            // Only an explicit RightToLeft.Yes counts, and an attached host must also report Rtl.
            get { return RightToLeft == RightToLeft.Yes && (_parentWindow == null || _parentWindow.Rtl); }
        }

        internal void RequestRedraw(bool relayout)
        {
            // Only a relayout request does anything; it marks styles for refresh and nothing else.
            // Like the other requests, it is dropped while updating or without a parent.
            if (relayout && _updating == 0 && _parentControl != null)
            {
                _needAdjustLayout = true;
                Invalidate();
            }
        }

        internal void RequestLayout(bool relayout, bool adjustBounds)
        {
            // Requests are dropped, not queued, while updates are suppressed or the bar has no
            // parent; EndUpdate and OnParentChanged send fresh requests later.
            if (_updating == 0 && _parentControl != null)
            {
                if (relayout)
                    _needAdjustLayout = true;
                if (adjustBounds)
                    _needAdjustBounds = true;
                Invalidate();
            }
        }

        internal void RequestFullUpdate()
        {
            // The font flag is set before the check, so it survives suppressed updates and is
            // applied at the first paint afterwards.
            _needAdjustFont = true;
            if (_updating == 0 && _parentControl != null)
            {
                _needAdjustLayout = true;
                _needAdjustBounds = true;
                Invalidate();
            }
        }

        private void UpdateStyleSheetStyles()
        {
            ToolTipSettings dest = this.ToolTipSettings;
            RibbonStyle src = RibbonStyle;
            // The built-in tooltip's look is taken entirely from the current RibbonStyle, and the
            // tooltip font is derived from the control's font.
            dest.InternalBackgroundGradient = (ToolTipGradient)src.ConstSet[StyleConst.TooltipGradient];
            dest.InternalFont = src.FontSet[StyleFont.Tooltip].GetFont(this.Font);
            // The background color is made opaque before it is applied to the tooltip.
            dest.InternalBackColor = UiHelper.EnsureOpaque(src.ColorSet[StyleColor.TooltipBackground]);
            dest.InternalForeColor = src.ColorSet[StyleColor.TooltipText];
            dest.InternalBorderColor = src.ColorSet[StyleColor.TooltipBorder];
            dest.InternalBorder = src.FlagSet[StyleFlag.TooltipBorder];
            dest.InternalShadow = src.FlagSet[StyleFlag.TooltipShadow];
            dest.InternalRoundedCorners = src.FlagSet[StyleFlag.TooltipRoundedCorners];
            dest.InternalUseFading = src.FlagSet[StyleFlag.TooltipUseFading];
        }

        private void AdjustBounds()
        {
            Size sz = ClientSize;
            // The height always follows the style constant, then the right pane width is
            // recomputed because the free width may have changed.
            sz.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            ClientSize = sz;
            UpdateViewAreaWidth();
        }

        /// <summary>
        /// Adjusts the widths of the StatusBar areas.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateViewAreaWidth()
        {
            // A fixed width is limited by the space left over. For example, a request of 300 with
            // FreeWidth 180 gives 180.
            if (_rightPaneWidth >= 0)
                XStatusBar.RightPaneArea.Width = Math.Min(_rightPaneWidth, XStatusBar.FreeWidth);
            else
            {
                bool onlyEmptyItems = false;
                // In design mode a right pane with no visible, undisposed item, including an empty
                // pane, gets a fixed width of 50 logical units, for example 75 device pixels at
                // 144 DPI.
                if (DesignMode)
                {
                    onlyEmptyItems = true;
                    foreach (RibbonItem item in RightPaneItems)
                    {
                        if (!item.IsDisposed && item.Visible)
                        {
                            onlyEmptyItems = false;
                            break;
                        }
                    }
                }
                if (onlyEmptyItems)
                    XStatusBar.RightPaneArea.Width = LogicalToDeviceUnits(50);
                else
                    XStatusBar.RightPaneArea.SetFlags(Element.ElementFlags.AutoSize, true);
            }
        }

        internal void EnterMnemonicMode()
        {
            // Entering or leaving the mode requests a relayout only when the state actually
            // changes.
            if (!MnemonicMode)
            {
                MnemonicMode = true;
                RequestRedraw(true);
            }
        }

        internal void ExitMnemonicMode()
        {
            if (MnemonicMode)
            {
                MnemonicMode = false;
                RequestRedraw(true);
            }
        }

        /// <inheritdoc />
        protected override bool ProcessMnemonic(char charCode)
        {
            // Mnemonics are ignored unless this control and every parent in its chain are visible.
            if (!RibbonUtil.IsControlChainVisible(this))
                return false;

            if ((Control.ModifierKeys & Keys.Alt) != 0) // accept only when Alt is pressed
            {
                // Only Alt combinations are matched; plain key presses return false.
                IMnemonicElement mne = FindMatchingMnemonic(XStatusBar, charCode);
                if (mne != null)
                {
                    return mne.HandleMnemonic();
                }
            }

            return false;
        }

        private IMnemonicElement FindMatchingMnemonic(Element startingNode, char charCode)
        {
            // The match list is rebuilt when the character changes, so repeated presses of the
            // same key continue from the last match.
            if (_mnemonicCharCode != charCode || _mnemonicEnumerator == null)
            {
                _mnemonicCharCode = charCode;
                _mnemonicEnumerator = GetMatchingElementsForMnemonic(startingNode, charCode);
            }

            while (_mnemonicEnumerator.MoveNext())
            {
                // Hidden elements are skipped.
                if (((Element)_mnemonicEnumerator.Current).IsVisible)
                {
                    return _mnemonicEnumerator.Current;
                }
            }

            // When the list runs out, it is rebuilt and searched from the start. For example, with
            // two visible matches for 'F', presses return the first, the second, then the first
            // again.
            _mnemonicEnumerator = GetMatchingElementsForMnemonic(startingNode, charCode);
            while (_mnemonicEnumerator.MoveNext())
            {
                if (((Element)_mnemonicEnumerator.Current).IsVisible)
                {
                    return _mnemonicEnumerator.Current;
                }
            }
            // Null is returned when no visible element uses the character.
            return null; // not found
        }
        #endregion

        #region Other internal members
        private IEnumerator<IMnemonicElement> GetMatchingElementsForMnemonic(Element startingNode, char charCode)
        {
            // The matches are copied into a list so that the enumerator works on a snapshot taken
            // at this moment.
            List<IMnemonicElement> lRetVal = new List<IMnemonicElement>(
                    RibbonUtil.GetMnemonicElements(startingNode, charCode));

            return lRetVal.GetEnumerator();
        }

        internal bool HasEnabledF10Item()
        {
            // Only an F10 registration with at least one attached and enabled synced element
            // counts.
            for (int i = 0; i < _sharedItemShortcuts.Count; i++)
            {
                if (_sharedItemShortcuts[i] == Keys.F10) // only F10 has default behavior and should be processed
                {
                    foreach (XRibbonElement xElem in _sharedItems[i].SyncElements)
                    {
                        if (xElem.Parent != null && xElem.IsEnabled)
                            return true;
                    }
                }
            }
            return false;
        }
        internal bool TryProcessShortcut(ref Message msg, Keys keyData)
        {
            // Entries are scanned in list order and the first matching key with an enabled element
            // wins; UnregisterShortcut can change that order.
            for (int i = 0; i < _sharedItemShortcuts.Count; i++)
            {
                if (_sharedItemShortcuts[i] == keyData)
                {
                    SharedItem shared = _sharedItems[i];
                    XRibbonElement validElem = null;
                    foreach (XRibbonElement xElem in shared.SyncElements)
                    {
                        // Only the first synced element that has a parent is considered.
                        if (xElem.Parent != null)
                        {
                            validElem = xElem;
                            break;
                        }
                    }

                    // An entry whose element is missing or disabled is skipped and the scan goes
                    // on to other entries with the same key.
                    if (validElem != null && validElem.IsEnabled)
                    {
                        if (validElem is XRibbonButton)
                        {
                            HideMouseEffect();
                            ((XRibbonButton)validElem).ExecuteDefaultAction();
                        }
                        else if (validElem is XRibbonSplitButton)
                        {
                            HideMouseEffect();
                            ((XRibbonSplitButton)validElem).ExecuteDefaultAction();
                        }

                        // True is returned for any enabled element, even one that is neither kind
                        // of button and so runs no action.
                        return true;
                    }
                }
            }

            return false;
        }

        private void HideMouseEffect()
        {
            // The hot state is reset only when the host is a C1RibbonForm whose ribbon is visible.
            if (_parentWindow is C1RibbonForm)
            {
                C1Ribbon ribbon = ((C1RibbonForm)_parentWindow).Ribbon;
                if (ribbon != null && ribbon.Visible)
                {
                    IRibbonKeyboardHost host = ribbon;
                    if (host != null)
                        host.KeyHandler.ResetHotState();
                }
            }
        }

        internal void ClearShortcuts()
        {
            _sharedItems.Clear();
            _sharedItemShortcuts.Clear();
        }

        internal void RegisterShortcut(SharedItem sharedItem, Keys key)
        {
            // Keys.None removes the item's registration.
            if (key == Keys.None)
                UnregisterShortcut(sharedItem);
            else
            {
                bool wasInList = false;
                for (int i = 0; i < _sharedItems.Count; i++)
                {
                    if (_sharedItems[i] == sharedItem)
                    {
                        // An item keeps at most one key, and a new key replaces the old one.
                        // Different items may share the same key.
                        _sharedItemShortcuts[i] = key;
                        wasInList = true;
                        break;
                    }
                }

                if (!wasInList)
                {
                    _sharedItems.Add(sharedItem);
                    _sharedItemShortcuts.Add(key);
                }
            }
        }

        internal void UnregisterShortcut(SharedItem sharedItem)
        {
            // Removal swaps the last entry into the freed slot in both lists, so order is not
            // kept. For example, removing A from A, B, C leaves C, B.
            int lastIdx = _sharedItems.Count - 1;
            for (int i = 0; i <= lastIdx; i++)
            {
                if (_sharedItems[i] == sharedItem)
                {
                    if (i < lastIdx)
                    {
                        _sharedItems[i] = _sharedItems[lastIdx];
                        _sharedItemShortcuts[i] = _sharedItemShortcuts[lastIdx];
                    }

                    _sharedItems.RemoveAt(lastIdx);
                    _sharedItemShortcuts.RemoveAt(lastIdx);

                    return;
                }
            }
        }

        internal UiaPane AccessibilityPane { get; private set; }

        internal void EnsureAccessibilityPane()
        {
            // The pane is created on the first request and initialized again on each request once
            // EndInit has run.
            if (AccessibilityPane == null)
                AccessibilityPane = new UiaPane(null, this, XStatusBar, this);
            if (_wasEndInitCalled)
                AccessibilityPane.Initialize();
        }

        IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
        {
            get
            {
                // Left pane items are collected first, then right pane items are appended to the
                // same list, and the second call's return value is the result.
                List<UiaItem> retVal = new List<UiaItem>();
                RibbonUiaPeer.CollectUiaItems(AccessibilityPane, LeftPaneItems, retVal);
                return RibbonUiaPeer.CollectUiaItems(AccessibilityPane, RightPaneItems, retVal);
            }
        }

        /// <summary>
        /// Receives notification of a theme change and rebuilds element styles.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object newTheme)
        {
            RibbonThemeAdapter theme = null;
            // A null theme means the built-in default light and dark styles.
            if (newTheme != null)
                theme = new RibbonThemeAdapter(newTheme);

            RibbonStyle rs = _localRibbonStyle;
            bool sentToParent = false;
            // Without a local style, a new one is built and assigned through the RibbonStyle
            // setter at the end, which hooks it up and applies it. An existing style is changed in
            // place and not reassigned.
            if (rs == null)
            {
                rs = new RibbonStyle();
                sentToParent = true;
            }

            if (theme == null)
            {
                rs.Refresh(RibbonStyle._defaultLightStyle, RibbonStyle._defaultDarkStyle, false);
            }
            else
            {
                rs.BeginUpdate();
                RibbonThemeApplier.Apply(rs, theme);
                // Theme values are scaled from system DPI to the device DPI. For example, 96 to
                // 144 multiplies them by 1.5.
                rs.RescaleValues(Win.Util.DpiHelper.SystemDpi, GetDeviceDpi(), this);
                rs.EndUpdate();
            }

            if (sentToParent)
                RibbonStyle = rs;
        }
        #endregion

        #region Explicitly implemented interface members
        IContainer IRibbonItem.Container
        {
            get { return this.Container; }
        }

        /// <summary>
        /// The ISupportDpi members below forward to the base class's scaling helpers.
        /// </summary>
        int ISupportDpi.LogicalToDeviceUnits(int value) => base.LogicalToDeviceUnits(value);

        Size ISupportDpi.LogicalToDeviceUnits(Size value) => base.LogicalToDeviceUnits(value);

        C1.Framework.Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom) => base.LogicalToDeviceUnits(left, top, right, bottom);

        C1.Framework.Thickness ISupportDpi.LogicalToDeviceThickness(Framework.Thickness value) => base.LogicalToDeviceThickness(value);

        void ISupportDpi.ScaleBitmapLogicalToDevice(ref System.Drawing.Bitmap bitmap) => base.ScaleBitmapLogicalToDevice(ref bitmap);
        #endregion
    }
}
