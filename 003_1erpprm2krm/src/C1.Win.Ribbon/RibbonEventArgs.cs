using System;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Provides data for RibbonEventHandler events.
    /// </summary>
    public class RibbonEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Ribbon.RibbonEventArgs"/> class with supplied parameters.
        /// </summary>
        /// <param name="item">The item the event occured on.</param>
        /// <param name="eventType">The event type.</param>
        public RibbonEventArgs(Component item, RibbonEventType eventType)
        {
            // Both values are set once here and exposed through getter-only properties, so every
            // handler sees the same item and type and none can replace them. The item is stored as
            // given, null included.
            EventType = eventType;
            Item = item;
        }
        /// <summary>
        /// Gets event type.
        /// </summary>
        /// <value>a 
        /// <see cref="T:C1.Win.Ribbon.RibbonEventType"/></value>
        public RibbonEventType EventType { get; }
        /// <summary>
        /// Gets the item the event occured on.
        /// </summary>
        public Component Item { get; }
    }

    #region event argument classes
    /// <summary>
    /// Provides data for the RibbonControlHost.LoadControlFromXmlNode event.
    /// </summary>
    /// <remarks>
    /// If a C1.Win.Ribbon.RibbonControlHost is dynamically created during ribbon deserialization this event is raised.
    /// The event argument contains information about the node that is deserialized.
    /// </remarks>
    public class ControlHostFromXmlNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs new ControlHostFromXmlNodeEventArgs from given XmlNode.
        /// </summary>
        /// <param name="node">The XmlNode from which to construct a ControlHost</param>
        public ControlHostFromXmlNodeEventArgs(System.Xml.XmlNode node)
        {
            // The node is stored without a check. A null node is accepted here and only fails when
            // NodeName reads XmlNode.Name. ControlHost starts null and is the only settable
            // member, so it is how a handler hands a created control back to the code that raised
            // the event.
            this.XmlNode = node;
        }
        /// <summary>
        /// XmlNode from which a RibbonControlHost instance will be created and for which RibbonControlHost.LoadControlFromXmlNode event occurred.
        /// </summary>
        public System.Xml.XmlNode XmlNode { get; }
        /// <summary>
        /// Gets the name of the node being deserialized.
        /// </summary>
        public string NodeName { get { return XmlNode.Name; } }
        /// <summary>
        /// RibbonControlHost instance instantiated from the last deserialized XmlNode.
        /// </summary>
        public RibbonControlHost ControlHost { get; set; }
    }
    /// <summary>
    /// Provides data for the RibbonItem.Deserialized event.
    /// </summary>
    public class ItemDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs new ItemDeserializedEventArgs from given RibbonItem.
        /// </summary>
        /// <param name="item">RibbonItem that was deserialized.</param>
        public ItemDeserializedEventArgs(RibbonItem item)
        {
            // As with the other deserialized-event arguments below, the object is stored as given,
            // null included, and a handler cannot swap it for another.
            Item = item;
        }
        /// <summary>
        /// Gets the RibbonItem that was deserialized.
        /// </summary>
        public RibbonItem Item { get; }
    }
    /// <summary>
    /// Provides data for the RibbonGroup.Deserialized event.
    /// </summary>
    public class GroupDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs new GroupDeserializedEventArgs from given RibbonGroup.
        /// </summary>
        /// <param name="group">RibbonGroup that was deserialized.</param>
        public GroupDeserializedEventArgs(RibbonGroup group)
        {
            Group = group;
        }
        /// <summary>
        /// Gets the RibbonGroup that was deserialized.
        /// </summary>
        public RibbonGroup Group { get; }
    }
    /// <summary>
    /// Provides data for the RibbonTab.Deserialized event.
    /// </summary>
    public class TabDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs new TabDeserializedEventArgs from given RibbonTab.
        /// </summary>
        /// <param name="tab">RibbonTab that was deserialized.</param>
        public TabDeserializedEventArgs(RibbonTab tab)
        {
            Tab = tab;
        }
        /// <summary>
        /// Gets the RibbonTab that was deserialized.
        /// </summary>
        public RibbonTab Tab { get; }
    }
    /// <summary>
    /// Provides data for the RibbonContextualTabGroup.Deserialized event.
    /// </summary>
    public class TabGroupDeserializedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs new TabGroupDeserializedEventArgs from given RibbonContextualTabGroup.
        /// </summary>
        /// <param name="tabGroup">RibbonContextualTabGroup that was deserialized.</param>
        public TabGroupDeserializedEventArgs(RibbonContextualTabGroup tabGroup)
        {
            TabGroup = tabGroup;
        }
        /// <summary>
        /// Gets the RibbonContextualTabGroup that was deserialized.
        /// </summary>
        public RibbonContextualTabGroup TabGroup { get; }
    }
    /// <summary>
    /// Provides data for the RibbonGallery.ItemClicked and RibbonGallery.ItemHighlighted events.
    /// </summary>
    public class GalleryEventArgs : EventArgs
    {
        /// <summary>
        /// The internal constructor means only this assembly creates these arguments. Other code
        /// can read GalleryItem but never build the object.
        /// </summary>
        internal GalleryEventArgs(RibbonGalleryItem galleryItem)
        {
            GalleryItem = galleryItem;
        }

        /// <summary>
        /// Gets the RibbonGalleryItem that the event occurred on.
        /// </summary>
        public RibbonGalleryItem GalleryItem { get; }
    }
    #endregion event argument classes
}
