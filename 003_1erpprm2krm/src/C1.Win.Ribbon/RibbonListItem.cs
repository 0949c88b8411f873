using System.ComponentModel;
using System.Xml;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an entry of a list in the application menu (a recent document): a row of items
    /// (a button, a label, a pin) that is hot, clicked and key-tipped as a whole.
    /// </summary>
    public class RibbonListItem : RibbonItemContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonListItem"/> class.
        /// </summary>
        public RibbonListItem()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonListEntryElement(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ListItem;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            return listType == ItemListType.Items ? Strings.MiscStrings.ListItemItemsCE : null;
        }

        /// <summary>
        /// Saves the entry and its items to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("listItem");
            base.Save(writer);
            writer.WriteEndElement();
        }
    }
}
