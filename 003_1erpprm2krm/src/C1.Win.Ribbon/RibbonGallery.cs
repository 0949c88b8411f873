using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a gallery: a scrolling row of <see cref="RibbonGalleryItem"/> in a ribbon group that drops down
    /// into the full list of items (grouped and filtered by their group names) with menu items under it. A click
    /// on an item selects it.
    /// </summary>
    [DefaultEvent("ItemClicked")]
    public class RibbonGallery : RibbonDropDownBase
    {
        private RibbonGalleryItemCollection _galleryItems;
        private string _selectedGroupName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGallery"/> class.
        /// </summary>
        public RibbonGallery()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGallery"/> class with the specified text and images.
        /// </summary>
        public RibbonGallery(string text, Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
            Text = text;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonGallery(this);
        }

        internal override void CreateSharedItem()
        {
            // This casts the element, so CreateXRibbonElement must have run first.
            SharedItem = new GallerySettings((XRibbonGallery)XRibbonElement);
        }

        // the menu items under the gallery are the drop-down's extra items
        internal override void InitializeCollections()
        {
            // Each collection is created only when missing, so a repeated call keeps the items
            // that are already there.
            if (_sharedItems_ == null)
                _sharedItems_ = new RibbonItemCollection(this, ItemListType.ExtraItems);
            if (_galleryItems == null)
                _galleryItems = new RibbonGalleryItemCollection(this, ItemListType.Items);
        }

        internal override void DisposeCollections()
        {
            _galleryItems.ClearAndDisposeItemsDirect();
            base.DisposeCollections();
        }

        internal override void Reset()
        {
            _galleryItems.ClearAndDisposeItems();
            base.Reset();
        }

        /// <summary>
        /// Sets the default text of a gallery added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = Strings.MiscStrings.Gallery;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Gallery;
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        /// <summary>
        /// Gets the list of the given type: the gallery items or the menu items.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            // List types other than the gallery items and the menu items have no collection here.
            return listType == ItemListType.Items ? _galleryItems : listType == ItemListType.ExtraItems ? _sharedItems_ : null;
        }

        internal override ElementList GetElements(ItemListType listType)
        {
            return listType == ItemListType.Items ? XRibbonGallery.ItemList : XRibbonGallery.GetItemList(listType);
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            return listType == ItemListType.Items ? Strings.MiscStrings.GalleryItemsCE : Strings.MiscStrings.GalleryMenuCE;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            // The menu list offers the same new item types that the base offers for its Items
            // list.
            return listType == ItemListType.Items ? new[] { typeof(RibbonGalleryItem) } : base.GetEditorNewItemTypes(ItemListType.Items);
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            if (listType == ItemListType.Items)
                return item.TypeCode == RibbonItemTypeCode.GalleryItem;
            // The menu accepts whatever the base accepts for its Items list. Any other list type
            // accepts nothing.
            return listType == ItemListType.ExtraItems && base.IsValidItem(item, ItemListType.Items);
        }

        #region Called by the elements

        /// <summary>
        /// The gallery element: its item row and drop-down.
        /// </summary>
        internal XRibbonGallery XRibbonGallery
        {
            get { return (XRibbonGallery)XRibbonElement; }
        }

        /// <summary>
        /// The settings and the selection that the copies of the gallery share.
        /// </summary>
        internal GallerySettings SharedSettings
        {
            get { return (GallerySettings)SharedItem; }
        }

        /// <summary>
        /// The mouse moved onto another item (null: off the items).
        /// </summary>
        internal void OnHoveredGalleryItemChanged(RibbonGalleryItem item)
        {
            // The item is null when the mouse leaves the items.
            ItemHighlighted?.Invoke(this, new GalleryEventArgs(item));
        }

        /// <summary>
        /// An item was clicked (the element selected it): the copies show the selection, then the events are raised.
        /// </summary>
        internal void OnItemClicked(RibbonGalleryItem item)
        {
            // The element has already selected the clicked item, so this reads the new index.
            // Comparing it with the shared index tells whether the selection changed. Writing it
            // to the shared index makes the other copies show it.
            int index = SelectedIndex;
            if (index != SharedSettings.SelectedIndex)
            {
                SharedSettings.SelectedIndex = index;
                OnSelectedIndexChanged(EventArgs.Empty);
            }
            // ItemClicked is raised after SelectedIndexChanged, and it is raised even when the
            // clicked item was already selected.
            ItemClicked?.Invoke(this, new GalleryEventArgs(item));
        }

        /// <summary>
        /// Gives the scroll and drop-down buttons the gallery's tooltip unless the application set theirs.
        /// </summary>
        internal void GetGalleryToolTipText(ElementToolTipEventArgs e)
        {
            // A tooltip the application set is kept. Only null or empty text is replaced.
            if (string.IsNullOrEmpty(e.Text))
                e.Text = ToolTip;
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the gallery, its items and its menu items from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            LoadFromXmlNode(node);
            Text = XmlUtil.Read(node, "text", string.Empty);
            // The lists are emptied first, so loading into a gallery that already has items
            // replaces them instead of adding to them.
            _galleryItems.ClearAndDisposeItems();
            _sharedItems_.ClearAndDisposeItems();
            foreach (XmlNode child in node.ChildNodes)
            {
                // Children whose names start with iconSet are not items, so they are skipped here.
                if (child.NodeType != XmlNodeType.Element || child.Name.StartsWith("iconSet", StringComparison.Ordinal))
                    continue;
                bool menu = child.Name == "menuItems";
                // The children of menuItems are the menu items. Any other element child is itself
                // a gallery item.
                foreach (XmlNode itemNode in menu ? (System.Collections.IEnumerable)child.ChildNodes : new[] { child })
                {
                    if (itemNode.NodeType != XmlNodeType.Element)
                        continue;
                    RibbonItem item = Create(itemNode, rc);
                    // The item joins its list before it loads itself, and the deserialized event
                    // is raised only once it has loaded.
                    if (menu)
                        _sharedItems_.Add(item);
                    else
                        _galleryItems.Add(item);
                    item.Load(itemNode, rc);
                    rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
                }
            }
            // The setter checks the value against the count of gallery items, so it has to run
            // after the items are loaded. Set earlier, any stored index of 0 or more would throw.
            SelectedIndex = XmlUtil.Read(node, "selectedIndex", -1);
        }

        /// <summary>
        /// Saves the gallery, its items and its menu items to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("gallery");
            SaveImpl(writer);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            // The index -1 is left out, and Load reads a missing value back as -1.
            XmlUtil.Write(writer, "selectedIndex", SelectedIndex, -1);
            // All attributes have to be written before the first item element, because XmlWriter
            // cannot write attributes once content has started.
            WriteXmlAttributes(writer);
            foreach (RibbonItem item in _galleryItems)
                item.Save(writer);
            // The menuItems element is written only when there are menu items. Load treats a
            // missing element as an empty list.
            if (_sharedItems_.Count > 0)
            {
                writer.WriteStartElement("menuItems");
                foreach (RibbonItem item in _sharedItems_)
                    item.Save(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties and events

        /// <summary>
        /// Gets the items of the gallery.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.Items", "Gets the collection of the gallery items.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RibbonGalleryItemCollection Items
        {
            get { return _galleryItems; }
        }

        /// <summary>
        /// Gets the menu items shown under the items in the drop-down.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.MenuItems", "Gets the collection of the menu items of the drop-down.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection MenuItems
        {
            get { return _sharedItems_; }
        }

        /// <summary>
        /// Gets or sets the text of the gallery (shown when its group is collapsed).
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonGallery.Text", "Gets or sets the text of the gallery.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return SharedSettings.Text; }
            // Null is stored as empty, so Text never returns null and matches the "" default.
            set { SharedSettings.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the index of the selected item (-1: none).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get
            {
                XRibbonGalleryItem selected = XRibbonGallery.SelectedItem;
                // This index is into the element's list. SelectedItem uses it on _galleryItems, so
                // both lists must keep the same order.
                return selected == null ? -1 : XRibbonGallery.ItemList.IndexOf(selected);
            }
            set
            {
                // The valid range is -1 to Count - 1, so an empty gallery accepts only -1.
                if (value < -1 || value >= _galleryItems.Count)
                    throw new ArgumentOutOfRangeException("value");
                // Nothing is stored and no event is raised when the index is already selected.
                if (value != SelectedIndex)
                {
                    SharedSettings.SelectedIndex = value;
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected item (null: none).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonGalleryItem SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                return index < 0 ? null : _galleryItems[index];
            }
            set { SelectedIndex = value == null ? -1 : _galleryItems.IndexOf(value); }
        }

        /// <summary>
        /// Gets or sets the group name whose items the drop-down shows (empty: all).
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        public string SelectedGroupName
        {
            get { return _selectedGroupName; }
            set
            {
                // Null is stored as empty, which means all groups are shown.
                _selectedGroupName = value ?? string.Empty;
                // Every copy gets the group name. It is kept on this object, not in the shared
                // settings, so ApplyTo does not pass it on.
                foreach (XRibbonElement el in SharedItem.SyncElements)
                    ((XRibbonGallery)el).SelectedGroup = _selectedGroupName;
            }
        }

        /// <summary>Occurs when an item is clicked.</summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.ItemClicked", "Occurs when a gallery item is clicked.")]
        public event EventHandler<GalleryEventArgs> ItemClicked;

        /// <summary>Occurs when the mouse moves onto another item (GalleryItem is null off the items).</summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.ItemHighlighted", "Occurs when a gallery item is highlighted.")]
        public event EventHandler<GalleryEventArgs> ItemHighlighted;

        /// <summary>Occurs when the selected item changes.</summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGallery.SelectedIndexChanged", "Occurs when the selected item changes.")]
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Raises the SelectedIndexChanged event.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            SelectedIndexChanged?.Invoke(this, e);
            // Handlers of SelectedIndexChanged run before the ribbon event.
            PerformRibbonEvent(RibbonEventType.SelectedIndexChanged);
        }

        #endregion

        /// <summary>
        /// The text and the selected index (<see cref="p"/>) that the copies of a gallery share.
        /// </summary>
        internal class GallerySettings : RibbonItemSettings
        {
            private int _selectedIndex = -1;
            private string _text = string.Empty;

            internal GallerySettings(XRibbonGallery firstElement)
                : base(firstElement)
            {
            }

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                XRibbonGallery gallery = (XRibbonGallery)element;
                gallery.Text = _text;
                // A value of -1 always passes this check, so it reaches SelectItemAt. A copy with
                // fewer items than the index keeps its own selection.
                if (_selectedIndex < gallery.ItemList.Count)
                    gallery.SelectItemAt(_selectedIndex);
            }

            /// <summary>
            /// The selected index: every copy selects that item.
            /// </summary>
            internal int SelectedIndex
            {
                get { return _selectedIndex; }
                set
                {
                    // The index is stored even when no copy has that many items yet, so ApplyTo
                    // can select it later in a copy that has them.
                    _selectedIndex = value;
                    foreach (XRibbonElement el in SyncElements)
                    {
                        XRibbonGallery gallery = (XRibbonGallery)el;
                        if (value < gallery.ItemList.Count)
                            gallery.SelectItemAt(value);
                    }
                }
            }

            internal string Text
            {
                get { return _text; }
                set
                {
                    _text = value;
                    foreach (XRibbonElement el in SyncElements)
                        ((XRibbonGallery)el).Text = value;
                }
            }
        }
    }
}
