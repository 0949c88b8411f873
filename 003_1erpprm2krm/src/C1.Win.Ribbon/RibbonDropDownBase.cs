using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The base of the items that open a drop-down of other items: menus, split buttons, the application menu.
    /// The elements of the drop-down items live in the drop-down pane of the item's element.
    /// </summary>
    public abstract class RibbonDropDownBase : RibbonIconItem
    {
        /// <summary>The items of the drop-down (a subclass may create them while it creates its element).</summary>
        internal RibbonItemCollection _sharedItems_;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class.
        /// </summary>
        protected RibbonDropDownBase()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDropDownBase"/> class with a small and a large image.
        /// </summary>
        protected RibbonDropDownBase(Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
            InitializeCollections();
        }

        #region Collections

        internal virtual void InitializeCollections()
        {
            if (_sharedItems_ == null)
                _sharedItems_ = new RibbonItemCollection(this, ItemListType.Items);
        }

        internal virtual void DisposeCollections()
        {
            _sharedItems_.ClearAndDisposeItemsDirect();
        }

        /// <summary>
        /// Closes the drop-down and disposes the drop-down items with the item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                XDropDown.CloseDropDown();
                DisposeCollections();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes and disposes the drop-down items (an item whose drop-down is built by code keeps its own).
        /// </summary>
        internal virtual void Reset()
        {
            _sharedItems_.ClearAndDisposeItems();
        }

        /// <summary>
        /// A drop-down item changed: the open drop-down is laid out again.
        /// </summary>
        internal virtual void OnItemChanged(RibbonItem ri)
        {
            if (DroppedDown)
                XDropDown.DropDownPane.SetDirty(true, true);
        }

        /// <summary>
        /// Empties the drop-down items through the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
            foreach (RibbonItem ri in _sharedItems_)
                ri.ClearCollectionsOnDesignSurface(cd);
            PropertyDescriptor pd = TypeDescriptor.GetProperties(this).Find("Items", false);
            cd.Changing(this, pd);
            _sharedItems_.ClearAndDisposeItemsDirect();
            cd.Changed(this, pd);
        }

        /// <summary>
        /// Gets the items of the drop-down.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            return listType == ItemListType.Items ? _sharedItems_ : null;
        }

        internal override ElementList GetElements(ItemListType listType)
        {
            return XDropDown.GetItemList(listType);
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return listType == ItemListType.Items
                ? new[] { typeof(RibbonButton), typeof(RibbonCheckBox), typeof(RibbonToggleButton), typeof(RibbonSplitButton), typeof(RibbonMenu), typeof(RibbonSeparator) }
                : null;
        }

        /// <summary>An item that leaves the ribbon lets its popup go (a menu emptied while its submenu was open).</summary>
        internal override void SetRibbonControl(IRibbonControl rc)
        {
            if (rc == null)
                XDropDown.ClearPopup();
            base.SetRibbonControl(rc);
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            if (listType != ItemListType.Items)
                return false;
            switch (item.TypeCode)
            {
                case RibbonItemTypeCode.Button:
                case RibbonItemTypeCode.CheckBox:
                case RibbonItemTypeCode.ToggleButton:
                case RibbonItemTypeCode.RadioButton:
                case RibbonItemTypeCode.SplitButton:
                case RibbonItemTypeCode.Menu:
                case RibbonItemTypeCode.Separator:
                case RibbonItemTypeCode.ColorPicker:
                case RibbonItemTypeCode.Gallery:
                case RibbonItemTypeCode.Label:
                case RibbonItemTypeCode.ListItem:
                case RibbonItemTypeCode.ToggleGroup:
                case RibbonItemTypeCode.ToolBar:
                case RibbonItemTypeCode.TextBox: // the chart toolbar's axis menu edits its minimum and maximum in one
                    return true;
            }
            return false;
        }

        #endregion

        #region XML

        /// <summary>
        /// Reads the members of the item that its subclass adds (the drop-down item's own attributes).
        /// </summary>
        internal virtual void ReadXmlAttributes(XmlNode node)
        {
        }

        /// <summary>
        /// Writes the members of the item that its subclass adds.
        /// </summary>
        internal new virtual void WriteXmlAttributes(XmlWriter writer)
        {
        }

        /// <summary>
        /// Loads the item and its drop-down items from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            ReadXmlAttributes(node);
            LoadFromXmlNode(node);
            _sharedItems_.ClearAndDisposeItems();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element || child.Name.StartsWith("iconSet", StringComparison.Ordinal))
                    continue;
                RibbonItem item = Create(child, rc);
                _sharedItems_.Add(item);
                item.Load(child, rc);
                rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
            }
        }

        /// <summary>
        /// Writes the item and its drop-down items into the element the caller started.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            SaveImpl(writer);
            WriteXmlAttributes(writer);
            ((RibbonIconItem)this).WriteXmlAttributes(writer);
            foreach (RibbonItem item in _sharedItems_)
                item.Save(writer);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the items of the drop-down.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Category("Behavior")]
        [C1.Win.Ribbon.Localization.C1Description("RibbonDropDownBase.Items", "Gets the collection of the drop-down items.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RibbonItemCollection Items
        {
            get { return _sharedItems_; }
        }

        /// <summary>
        /// Determines whether to serialize the Items collection.
        /// </summary>
        protected virtual bool ShouldSerializeItems()
        {
            return _sharedItems_.Count > 0;
        }

        /// <summary>
        /// Gets or sets whether the drop-down is open.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get { return XDropDown.IsDroppedDown; }
            set { XDropDown.IsDroppedDown = value; }
        }

        /// <summary>
        /// Gets or sets where the drop-down opens relative to the item.
        /// </summary>
        [C1.Win.Ribbon.Localization.C1Category("Behavior")]
        [C1.Win.Ribbon.Localization.C1Description("RibbonDropDownBase.DropDownAlign", "Gets or sets where the drop-down opens relative to the item.")]
        [DefaultValue(DropDownAlignment.Default)]
        public DropDownAlignment DropDownAlign
        {
            get { return XDropDown.DropDownAlignment; }
            set
            {
                foreach (XRibbonElement el in SharedItem.SyncElements)
                    ((XRibbonDropDownBase)el).DropDownAlignment = value;
            }
        }

        /// <summary>
        /// Gets the element of the item.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonDropDownBase XDropDown
        {
            get { return (XRibbonDropDownBase)XRibbonElement; }
        }

        #endregion
    }
}
