using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a text label in a ribbon group, menu, toolbar or status bar; its width can be kept between a
    /// minimum and a maximum.
    /// </summary>
    public class RibbonLabel : RibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonLabel"/> class.
        /// </summary>
        public RibbonLabel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonLabel"/> class with the specified text.
        /// </summary>
        public RibbonLabel(string text)
        {
            Text = text;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonItemElement(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new SharedComboItem((RibbonItemElement)XRibbonElement);
        }

        /// <summary>
        /// Sets the default text of a label added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = Strings.MiscStrings.Label;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Label;
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        /// <summary>
        /// Loads the label from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Text = XmlUtil.Read(node, "text", string.Empty);
            MinWidth = XmlUtil.Read(node, "minWidth", 0);
            MaxWidth = XmlUtil.Read(node, "maxWidth", 0);
        }

        /// <summary>
        /// Saves the label to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("label");
            SaveImpl(writer);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "minWidth", MinWidth, 0);
            XmlUtil.Write(writer, "maxWidth", MaxWidth, 0);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the text of the label.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonLabel.Text", "Gets or sets the text of the label.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return LabelItem.Text; }
            set
            {
                LabelItem.Text = value ?? string.Empty;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the least width of the label, in pixels (0: none).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonLabel.MinWidth", "Gets or sets the minimum width of the label.")]
        [DefaultValue(0)]
        public int MinWidth
        {
            get { return LabelItem.MinWidth; }
            set { LabelItem.MinWidth = value; }
        }

        /// <summary>
        /// Gets or sets the most width of the label, in pixels (0: none); a longer text is cut with an ellipsis.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonLabel.MaxWidth", "Gets or sets the maximum width of the label.")]
        [DefaultValue(0)]
        public int MaxWidth
        {
            get { return LabelItem.MaxWidth; }
            set { LabelItem.MaxWidth = value; }
        }

        private SharedComboItem LabelItem
        {
            get { return (SharedComboItem)SharedItem; }
        }
    }
}
