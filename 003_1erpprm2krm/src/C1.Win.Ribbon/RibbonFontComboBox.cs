using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a combo box that lists the font families installed on the system: typing or picking a name
    /// selects that font.
    /// </summary>
    public class RibbonFontComboBox : RibbonComboBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonFontComboBox"/> class, with one item per font family.
        /// </summary>
        public RibbonFontComboBox()
        {
            foreach (FontFamily family in FontFamily.Families)
                if (Items.IndexOf(family.Name) < 0) // Mono lists a family once per style or file
                    Items.Add(new RibbonButton(family.Name));
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.FontComboBox;
        }

        internal override string XmlElementName
        {
            get { return "fontComboBox"; }
        }

        /// <summary>
        /// The font list is the system's: it is not serialized.
        /// </summary>
        protected override bool ShouldSerializeItems()
        {
            return false;
        }

        /// <summary>
        /// Loads the font combo box from XML (its settings and text; the list stays the system's fonts).
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
            ReadXmlAttributes(node);
            Text = XmlUtil.Read(node, "text", string.Empty);
        }

        /// <summary>
        /// Saves the font combo box to XML, without its list.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            SaveImpl(writer);
            WriteXmlAttributes(writer);
            writer.WriteEndElement();
        }
    }
}
