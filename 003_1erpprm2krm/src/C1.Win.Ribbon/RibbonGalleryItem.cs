using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an item of a <see cref="RibbonGallery"/>: an image with an optional text, listed under its
    /// <see cref="GroupName"/> in the gallery's drop-down. A click selects it in the gallery.
    /// </summary>
    [DefaultEvent("Click")]
    public class RibbonGalleryItem : RibbonIconItem
    {
        /// <summary>
        /// Created once on the first SetRibbonControl call and kept afterwards, so a later ribbon
        /// control only re-points this relay and no second relay is made.
        /// </summary>
        private RibbonEventRelay _relay;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class.
        /// </summary>
        public RibbonGalleryItem()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class with the specified text.
        /// </summary>
        public RibbonGalleryItem(string text)
            : this(text, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryItem"/> class with the specified text and images.
        /// </summary>
        public RibbonGalleryItem(string text, Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
            Text = text;
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonGalleryItem(this);
        }

        /// <summary>
        /// Sets the default text of a gallery item added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = Strings.MiscStrings.GalleryItem;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.GalleryItem;
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        /// <summary>
        /// Gets the button part of the item's element (hot while the mouse is over it).
        /// </summary>
        internal Element ChildPanel
        {
            get { return Element.ContentElement; }
        }

        /// <summary>
        /// Shows the ribbon's context menu for the item (asked by its zoomed copy).
        /// </summary>
        internal void ShowContextMenu(MouseEventArgs e)
        {
            // Replays a right click as a mouse-down followed by a right-button-up on the element,
            // so the menu opens as it would for a real click on the item.
            Element.OnMouseDownRClick(e);
            Element.ProcessRightButtonUp(e);
        }

        // the element raises the click on the ribbon
        internal override void SetRibbonControl(IRibbonControl rc)
        {
            // The relay forwards only Click events from the ribbon control to this item. Every
            // other event type is ignored here.
            if (_relay == null)
                _relay = new RibbonEventRelay(this, type =>
                {
                    if (type == RibbonEventType.Click)
                        OnClick(EventArgs.Empty);
                });
            _relay.SetSource(rc);
            base.SetRibbonControl(rc);
        }

        /// <summary>
        /// Raises Click, then the ItemClicked event of the gallery.
        /// </summary>
        protected virtual void OnClick(EventArgs e)
        {
            // Click handlers run before the gallery's ItemClicked. When the owner is not a
            // RibbonGallery, only Click is raised.
            Click?.Invoke(this, e);
            (Owner as RibbonGallery)?.OnItemClicked(this);
        }

        /// <summary>
        /// Loads the gallery item from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            LoadFromXmlNode(node);
            // A missing attribute reads as an empty string, the same default Save writes against,
            // so an item round-trips unchanged.
            Text = XmlUtil.Read(node, "text", string.Empty);
            GroupName = XmlUtil.Read(node, "groupName", string.Empty);
        }

        /// <summary>
        /// Saves the gallery item to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("galleryItem");
            SaveImpl(writer);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "groupName", GroupName, string.Empty);
            WriteXmlAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the text shown with the image.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonGalleryItem.Text", "Gets or sets the text of the gallery item.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Text
        {
            get { return Element.Text; }
            set
            {
                // Null is stored as an empty string. UpdateLayout runs after every assignment
                // because the text changes the item's size.
                Element.Text = value ?? string.Empty;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets or sets the name of the group the item is listed under in the gallery's drop-down (and filtered by).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGalleryItem.GroupName", "Gets or sets the group name of the gallery item.")]
        [DefaultValue("")]
        public string GroupName
        {
            // The group name is kept in the element's UserData.
            get { return Element.UserData; }
            set
            {
                Element.UserData = value ?? string.Empty;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Gets whether the item is the selected item of its gallery.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            // Read from the element's toggled state. The item has no setter; the gallery decides
            // the selection.
            get { return Element.IsToggled; }
        }

        /// <summary>
        /// Occurs when the item is clicked.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonGalleryItem.Click", "Occurs when the gallery item is clicked.")]
        public event EventHandler Click;

        private XRibbonGalleryItem Element
        {
            // The cast holds because CreateXRibbonElement always creates an XRibbonGalleryItem.
            get { return (XRibbonGalleryItem)XRibbonElement; }
        }
    }
}
