using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an entry of a list in the application menu (a recent document, a place): a row of items (buttons,
    /// labels, a pin) that is hot and clicked as a whole.
    /// </summary>
    [DefaultEvent("Click")]
    public class RibbonListItem : RibbonItemContainer
    {
        private RibbonEventRelay _relay;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonListItem"/> class.
        /// </summary>
        public RibbonListItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonListItem"/> class with the specified items.
        /// </summary>
        public RibbonListItem(params RibbonItem[] items)
        {
            foreach (RibbonItem item in items)
                Items.Add(item);
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonListEntryElement(this);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ListItem;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return listType == ItemListType.Items
                ? new[] { typeof(RibbonButton), typeof(RibbonToggleButton), typeof(RibbonLabel), typeof(RibbonSeparator) }
                : null;
        }

        internal override string GetEditorCaption(ItemListType listType)
        {
            return Strings.MiscStrings.ListItemItemsCE;
        }

        // the element raises the click on the ribbon
        internal override void SetRibbonControl(IRibbonControl rc)
        {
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
        /// Saves the list item and its items to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("listItem");
            base.Save(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Occurs when the entry is clicked.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonListItem.Click", "Occurs when the list item is clicked.")]
        public event EventHandler Click;

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        protected virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }
}
