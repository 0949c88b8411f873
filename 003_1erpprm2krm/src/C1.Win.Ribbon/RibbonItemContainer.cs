using System.ComponentModel;
using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The base of the items that hold a row of other items: toolbars and toggle groups.
    /// The elements of the child items are the children of the container's element.
    /// </summary>
    public abstract class RibbonItemContainer : RibbonItem
    {
        private readonly RibbonItemCollection _items;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonItemContainer"/> class.
        /// </summary>
        protected RibbonItemContainer()
        {
            _items = new RibbonItemCollection(this, ItemListType.Items);
        }

        /// <summary>
        /// Gets the child items.
        /// </summary>
        internal RibbonItemCollection RIC
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets the child items.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Gets whether the container belongs to no ribbon yet, or to one that is being set up (nothing to update then).
        /// </summary>
        internal bool _bRibbonSuspended
        {
            get { return Initializing || Ribbon == null; }
        }

        /// <summary>
        /// Disposes the child items with the container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
                _items.ClearAndDisposeItemsDirect();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the child items.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RibbonItemCollectionBase GetItems(ItemListType listType)
        {
            return listType == ItemListType.Items ? _items : null;
        }

        internal override ElementList GetElements(ItemListType listType)
        {
            return listType == ItemListType.Items ? XRibbonElement.Children : null;
        }

        internal override System.Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return listType == ItemListType.Items
                ? new[] { typeof(RibbonButton), typeof(RibbonCheckBox), typeof(RibbonToggleButton), typeof(RibbonSplitButton), typeof(RibbonMenu), typeof(RibbonSeparator) }
                : null;
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType listType)
        {
            if (listType != ItemListType.Items)
                return false;
            switch (item.TypeCode)
            {
                case RibbonItemTypeCode.ToolBar:
                case RibbonItemTypeCode.ToggleGroup:
                case RibbonItemTypeCode.Gallery:
                    return false;
                default:
                    return item is RibbonItem;
            }
        }

        /// <summary>
        /// Reads the settings of the container.
        /// </summary>
        internal virtual void ReadXmlSettings(XmlNode node)
        {
        }

        /// <summary>
        /// Writes the settings of the container.
        /// </summary>
        internal virtual void WriteXmlSettings(XmlWriter writer)
        {
        }

        /// <summary>
        /// Loads the members of the container and its child items.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            ReadXmlSettings(node);
            _items.ClearAndDisposeItems();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                RibbonItem item = Create(child, rc);
                _items.Add(item);
                item.Load(child, rc);
                rc.RaiseItemDeserialized(new ItemDeserializedEventArgs(item));
            }
        }

        /// <summary>
        /// Writes the members of the container and its child items into the element the caller started.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            SaveImpl(writer);
            WriteXmlSettings(writer);
            foreach (RibbonItem item in _items)
                item.Save(writer);
        }
    }
}
