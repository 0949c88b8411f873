using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents the Quick Access Toolbar: copies of ribbon items and groups shown above or below the ribbon,
    /// and the items listed (checked when shown) in its customize menu.
    /// </summary>
    /// <remarks>
    /// <see cref="ItemLinks"/> and <see cref="HotItemLinks"/> hold the original items and groups;
    /// <see cref="Items"/> and <see cref="MenuItems"/> hold the copies (sharing their settings) the QAT shows.
    /// </remarks>
    [ToolboxItem(false)]
    public class RibbonQat : RibbonItem
    {
        /// <summary>
        /// Originals of the shown items and groups; the copies live in _items.
        /// </summary>
        private readonly RibbonQatItemCollection _items;
        private readonly RibbonQatItemCollection _menuItems;
        private readonly RibbonQatLinkCollection _itemLinks;
        private readonly RibbonQatLinkCollection _hotItemLinks;
        private readonly QatCustomButtonCollection _customButtons;
        private bool _belowRibbon;
        private bool _showBelowItem = true;
        private bool _showMinimizeItem = true;
        private bool _linksSuppressed;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonQat"/> class.
        /// </summary>
        public RibbonQat()
        {
            // The shown copies and the originals share ItemListType.LeftPaneItems, and the menu
            // lists share ExtraItems; GetItems maps RightPaneItems to the custom buttons.
            _items = new RibbonQatItemCollection(this, ItemListType.LeftPaneItems);
            _menuItems = new RibbonQatItemCollection(this, ItemListType.ExtraItems);
            _itemLinks = new RibbonQatLinkCollection(this, ItemListType.LeftPaneItems);
            _hotItemLinks = new RibbonQatLinkCollection(this, ItemListType.ExtraItems);
            _customButtons = new QatCustomButtonCollection(this);
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonQat(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Qat;
        }

        /// <summary>
        /// Disposes the copies and the custom menu buttons with the QAT.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                // Link events are switched off before the copies and buttons are torn down, so
                // those steps run with link events off.
                _itemLinks.SuppressEvents = _hotItemLinks.SuppressEvents = true;
                _items.NotifyParentVisibleUpdated();
                _menuItems.NotifyParentVisibleUpdated();
                _customButtons.ClearAndDisposeItemsDirect();
            }
            base.Dispose(disposing);
        }

        #region Lists

        /// <summary>
        /// Gets the list of the given type: the items shown, the customize menu items or the custom menu buttons.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            switch (listType)
            {
                // Items and LeftPaneItems both name the shown copies; any list type not listed
                // here gets null.
                case ItemListType.Items:
                case ItemListType.LeftPaneItems:
                    return _items;
                case ItemListType.ExtraItems:
                    return _menuItems;
                case ItemListType.RightPaneItems:
                    return _customButtons;
            }
            return null;
        }

        internal override ElementList GetElements(ItemListType listType)
        {
            // Only the shown copies have elements, the children of the QAT element; the menu items
            // and custom buttons get null.
            return listType == ItemListType.Items || listType == ItemListType.LeftPaneItems ? XRibbonElement.Children : null;
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            // The custom menu buttons accept buttons only.
            if (listType == ItemListType.RightPaneItems)
                return item.TypeCode == RibbonItemTypeCode.Button;
            // Tabs, menus, toolbars and another QAT are never accepted; anything else must still
            // be a RibbonItem or a RibbonGroup.
            switch (item.TypeCode)
            {
                case RibbonItemTypeCode.Qat:
                case RibbonItemTypeCode.Tab:
                case RibbonItemTypeCode.ContextualTabGroup:
                case RibbonItemTypeCode.AppMenu:
                case RibbonItemTypeCode.ToolBar:
                case RibbonItemTypeCode.TopToolBar:
                case RibbonItemTypeCode.BottomToolBar:
                case RibbonItemTypeCode.ConfigToolBar:
                    return false;
            }
            return item is RibbonItem || item is RibbonGroup;
        }

        /// <summary>
        /// Gets the copies of the items and groups shown on the QAT.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonQatItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets the copies of the items listed in the customize menu of the QAT.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonQatItemCollection MenuItems
        {
            get { return _menuItems; }
        }

        /// <summary>
        /// Gets the original items and groups shown on the QAT.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.ItemLinks", "Gets the items and groups shown on the Quick Access Toolbar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonQatLinkCollection ItemLinks
        {
            get { return _itemLinks; }
        }

        /// <summary>
        /// Gets the original items and groups listed in the customize menu of the QAT.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.HotItemLinks", "Gets the items and groups listed in the customize menu of the Quick Access Toolbar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonQatLinkCollection HotItemLinks
        {
            get { return _hotItemLinks; }
        }

        /// <summary>
        /// Gets the buttons added at the end of the customize menu.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.CustomMenuButtons", "Gets the buttons added to the customize menu of the Quick Access Toolbar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public QatCustomButtonCollection CustomMenuButtons
        {
            get { return _customButtons; }
        }

        #endregion

        #region Position and menu options

        /// <summary>
        /// Gets or sets whether the QAT is shown below the ribbon (rather than in the caption row).
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonQat.BelowRibbon", "Gets or sets whether the Quick Access Toolbar is shown below the ribbon.")]
        [DefaultValue(false)]
        public bool BelowRibbon
        {
            get { return _belowRibbon; }
            set
            {
                // The ribbon is updated only on a real change.
                if (_belowRibbon != value)
                {
                    _belowRibbon = value;
                    OnSharedPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the customize menu offers to move the QAT above or below the ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.ShowBelowItem", "Gets or sets whether the customize menu shows the item that moves the Quick Access Toolbar.")]
        [DefaultValue(true)]
        public bool ShowBelowItem
        {
            get { return _showBelowItem; }
            set { _showBelowItem = value; }
        }

        /// <summary>
        /// Gets or sets whether the customize menu offers to minimize the ribbon.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.ShowMinimizeItem", "Gets or sets whether the customize menu shows the item that minimizes the ribbon.")]
        [DefaultValue(true)]
        public bool ShowMinimizeItem
        {
            get { return _showMinimizeItem; }
            set { _showMinimizeItem = value; }
        }

        /// <summary>
        /// Gets or sets whether the QAT is visible.
        /// </summary>
        public override bool Visible
        {
            get { return base.Visible; }
            set
            {
                // Compared through the getter, then stored through base, so an unchanged value
                // causes no ribbon update.
                if (Visible != value)
                {
                    base.Visible = value;
                    OnSharedPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Shows the QAT where <see cref="BelowRibbon"/> says (the element moves itself to the area below the ribbon).
        /// </summary>
        internal void OnSharedPropertiesChanged()
        {
            ((XRibbonQat)XRibbonElement).SetQatShown(_belowRibbon && Visible);
            // While initializing, only the element is told; the ribbon update waits. Ribbon may be
            // null when the QAT is not attached yet.
            if (!Initializing)
                Ribbon?.UpdateState(true, true);
        }

        /// <summary>
        /// The element moved the QAT above or below the ribbon.
        /// </summary>
        internal void OnQatPositionChanged()
        {
            PerformRibbonEvent(RibbonEventType.QatPositionChanged);
        }

        #endregion

        #region Items and links

        /// <summary>
        /// Occurs when an item is added to or removed from the QAT.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonQat.ItemsChanged", "Occurs when an item is added to or removed from the Quick Access Toolbar.")]
        public event EventHandler<QatItemsChangedEventArgs> ItemsChanged;

        internal void FireItemsChanged(QatItemsChangedEventArgs e)
        {
            // No events while disposed or still initializing. ItemsChanged handlers run before the
            // ribbon-wide event.
            if (IsDisposed || Initializing)
                return;
            ItemsChanged?.Invoke(this, e);
            PerformRibbonEvent(RibbonEventType.QatItemsChanged);
        }

        /// <summary>
        /// Brings the shown copies up to date (which of them can be shown) and tells the handlers.
        /// </summary>
        internal void UpdateQatItems(QatItemsChangedEventArgs e)
        {
            UpdateQatItemsVisibility(true);
            FireItemsChanged(e);
        }

        /// <summary>
        /// Shows the copies whose originals are on a visible tab or group and hides the others;
        /// returns whether one of them changed.
        /// </summary>
        internal bool UpdateQatItemsVisibility(bool force)
        {
            bool changed = false;
            foreach (RibbonItem item in _items)
            {
                bool available;
                RibbonQatGroupButton gb = item as RibbonQatGroupButton;
                if (gb != null)
                    available = gb.InnerGroup.Tab == null || ((IRibbonItem)gb.InnerGroup.Tab).ParentVisible;
                else
                    available = item.SharedItem.IsAvailable && item.Visible;
                // With force set, every element is reassigned even if unchanged.
                if (force || item.XRibbonElement.Visible != available)
                {
                    // Computed before the assignment below, so changed counts only real
                    // differences, even when forced.
                    changed |= item.XRibbonElement.Visible != available;
                    item.XRibbonElement.Visible = available;
                }
            }
            return changed;
        }

        /// <summary>
        /// Stops the links from making their copies, while the ribbon is loaded.
        /// </summary>
        internal void SuppressUpdateSharedItemLinks()
        {
            _linksSuppressed = true;
        }

        /// <summary>
        /// Orders the links by the indices the loaded items gave (qatIndex, hotIndex) and makes the copies anew.
        /// </summary>
        internal void UpdateSharedItemLinks()
        {
            // Runs only after SuppressUpdateSharedItemLinks; a second call does nothing until
            // links are suppressed again.
            if (!_linksSuppressed)
                return;
            _linksSuppressed = false;
            // The shown list is rebuilt before the menu list.
            RebuildFromLinks(_itemLinks, _items, false);
            RebuildFromLinks(_hotItemLinks, _menuItems, true);
        }

        private static void RebuildFromLinks(RibbonQatLinkCollection links, RibbonQatItemCollection items, bool hot)
        {
            // Sorting first makes the copies appear in the stored index order.
            links.Sort(new LinkComparer(hot));
            // The previous SuppressSync value is kept and restored below, so an outer suppression
            // is not lifted by this method.
            bool wasSyncing = items.SuppressSync;
            items.SuppressSync = true;
            items.NotifyParentVisibleUpdated();
            foreach (Component c in links)
            {
                // A group cannot go on the QAT as it is; it is wrapped in a group button. Other
                // components are added unchanged.
                object item = c is RibbonGroup ? new RibbonQatGroupButton((RibbonGroup)c) : (object)c;
                ((IList)items).Add(item);
            }
            items.SuppressSync = wasSyncing;
        }

        // orders the links by the index a loaded item or group stored: qatIndex in the low word, hotIndex in the high one
        private sealed class LinkComparer : IComparer
        {
            private readonly bool _hot;

            internal LinkComparer(bool hot)
            {
                _hot = hot;
            }

            private int Key(object o)
            {
                int index = o is RibbonGroup ? ((RibbonGroup)o).State.Index : ((RibbonItem)o).SharedItem.Index;
                // The index packs both positions: 196610 = 3 * 65536 + 2 gives 2 for the QAT order
                // (low word) and 3 for the menu order (high word).
                return _hot ? index >> 16 : index & 0xFFFF;
            }

            public int Compare(object x, object y)
            {
                return Key(x).CompareTo(Key(y));
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the options and the custom menu buttons of the QAT (the items tell themselves whether they are on it).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // An element without an id gets an empty Name.
            Name = XmlUtil.Read(node, "id", string.Empty);
            LoadImpl(node);
            BelowRibbon = XmlUtil.Read(node, "belowRibbon", false);
            ShowBelowItem = XmlUtil.Read(node, "showBelowItem", true);
            ShowMinimizeItem = XmlUtil.Read(node, "showMinimizeItem", true);
            // Existing buttons are cleared and disposed, so loading replaces the list rather than
            // appending to it.
            _customButtons.ClearAndDisposeItems();
            foreach (XmlNode child in node.ChildNodes)
            {
                // Text, whitespace and comment nodes are skipped; every element child is read as a
                // custom menu button.
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                RibbonItem item = Create(child, rc);
                // The button is added before its own Load runs, so it loads while already in this
                // collection.
                _customButtons.Add(item);
                item.Load(child, rc);
                // Raised only after the button has read its own settings.
                rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
            }
        }

        /// <summary>
        /// Saves the options and the custom menu buttons of the QAT.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("qat");
            SaveImpl(writer);
            // All attributes are written before any custom button element, since XmlWriter accepts
            // no attribute once child content has started.
            XmlUtil.Write(writer, "belowRibbon", BelowRibbon, false);
            XmlUtil.Write(writer, "showBelowItem", ShowBelowItem, true);
            XmlUtil.Write(writer, "showMinimizeItem", ShowMinimizeItem, true);
            foreach (RibbonItem item in _customButtons)
                item.Save(writer);
            writer.WriteEndElement();
        }

        #endregion
    }
}
