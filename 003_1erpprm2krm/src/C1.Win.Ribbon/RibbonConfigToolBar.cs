using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents the toolbar in the row of the tab headers, at the right.
    /// </summary>
    public class RibbonConfigToolBar : RibbonItemContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonConfigToolBar"/> class.
        /// </summary>
        public RibbonConfigToolBar()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonToolBarElement(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ConfigToolBar;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            return listType == ItemListType.Items ? Strings.MiscStrings.ConfigToolBarItemsCE : null;
        }

        /// <summary>
        /// Loads the toolbar and its items from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            Name = XmlUtil.Read(node, "id", string.Empty);
            base.Load(node, rc);
        }

        /// <summary>
        /// Saves the toolbar and its items to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("configToolBar");
            base.Save(writer);
            writer.WriteEndElement();
        }
    }
}
