using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a line of text in a ribbon group, a menu or the status bar.
    /// </summary>
    [DefaultProperty("Text")]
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

        /// <summary>
        /// Sets the default text of a label added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = Strings.MiscStrings.Label;
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new SharedComboItem((RibbonItemElement)XRibbonElement);
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Label;
        }

        /// <summary>
        /// Loads the label from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            LoadImpl(node);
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
            get { return Settings.Text; }
            set { Settings.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the least width of the label, in pixels at 96 dpi (0: as wide as its text).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonLabel.MinWidth", "Gets or sets the minimum width of the label.")]
        [DefaultValue(0)]
        public int MinWidth
        {
            get { return Settings.MinWidth; }
            set
            {
                Settings.MinWidth = value;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the most width of the label, in pixels at 96 dpi (0: as wide as its text).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonLabel.MaxWidth", "Gets or sets the maximum width of the label.")]
        [DefaultValue(0)]
        public int MaxWidth
        {
            get { return Settings.MaxWidth; }
            set
            {
                Settings.MaxWidth = value;
                UpdateLayout();
            }
        }

        private SharedComboItem Settings
        {
            get { return (SharedComboItem)SharedItem; }
        }
    }
}
