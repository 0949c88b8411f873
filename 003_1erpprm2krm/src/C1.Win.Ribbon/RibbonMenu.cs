using System.ComponentModel;
using System.Drawing;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a menu button: a click opens the drop-down of its items.
    /// </summary>
    [DefaultProperty("Items")]
    public class RibbonMenu : RibbonDropDownBase, DropDownHostItem
    {
        private int _largeItemDropDownWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonMenu"/> class.
        /// </summary>
        public RibbonMenu()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonMenu"/> class with the specified text and small image.
        /// </summary>
        public RibbonMenu(string text, Image smallImage)
            : base(smallImage, null)
        {
            // The text is kept in the shared settings, so it is set after the base constructor has
            // created them.
            Text = text;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonMenu(this);
        }

        internal override void CreateSharedItem()
        {
            // The cast relies on CreateXRibbonElement having already made an XRibbonMenu.
            SharedItem = new SharedMenuItem((XRibbonMenu)XRibbonElement);
        }

        /// <summary>
        /// Sets the default text and icon of a menu added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            AddDefaultIcon(collection);
            Text = Strings.MiscStrings.Menu;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Menu;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            return listType == ItemListType.Items ? Strings.MiscStrings.MenuItemsCE : null;
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        internal override void ReadXmlAttributes(XmlNode node)
        {
            // The defaults here must match those in WriteXmlAttributes. An attribute left out on
            // save because it held the default then reads back the same value.
            Text = XmlUtil.Read(node, "text", string.Empty);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            LargeItemDropDownWidth = XmlUtil.Read(node, "largeItemDropDownWidth", 0);
        }

        internal override void WriteXmlAttributes(XmlWriter writer)
        {
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(writer, "largeItemDropDownWidth", LargeItemDropDownWidth, 0);
        }

        internal override void InitializeCopy(RibbonItem source)
        {
            // Only this field is copied. The text and key tip live in the shared menu settings
            // that the copies have in common.
            _largeItemDropDownWidth = ((RibbonMenu)source)._largeItemDropDownWidth;
        }

        /// <summary>
        /// Saves the menu and its items to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            // The base writes the attributes and items inside the "menu" element opened here.
            writer.WriteStartElement("menu");
            base.Save(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the text of the menu button.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonMenu.Text", "Gets or sets the text of the menu button.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return MenuItem.Text; }
            // Null is stored as empty text. A null key tip is turned into empty text by the
            // settings.
            set { MenuItem.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the key tip of the menu button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonMenu.KeyTip", "Gets or sets the KeyTip providing keyboard access to the menu.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return MenuItem.KeyTip; }
            set { MenuItem.KeyTip = value; }
        }

        /// <summary>
        /// Gets or sets the width of the drop-down when its items are large (they show their description);
        /// 100 or less puts the items on one narrow column (0: the default width).
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonMenu.LargeItemDropDownWidth", "Gets or sets the width of the drop-down with large items.")]
        [DefaultValue(0)]
        public int LargeItemDropDownWidth
        {
            get { return _largeItemDropDownWidth; }
            set { _largeItemDropDownWidth = value; }
        }

        private SharedMenuItem MenuItem
        {
            // Valid only after CreateSharedItem, which always stores a SharedMenuItem.
            get { return (SharedMenuItem)SharedItem; }
        }
    }
}
