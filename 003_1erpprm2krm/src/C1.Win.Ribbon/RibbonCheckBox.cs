using System;
using System.ComponentModel;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a check box in a ribbon group, menu, toolbar or status bar. A click changes its check.
    /// </summary>
    [DefaultEvent("CheckedChanged")]
    public class RibbonCheckBox : RibbonButton
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonCheckBox"/> class.
        /// </summary>
        public RibbonCheckBox()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonCheckBox"/> class with the specified text.
        /// </summary>
        public RibbonCheckBox(string text)
            : base(text)
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonCheckBox(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new CheckBoxItem((XRibbonCheckBox)XRibbonElement);
        }

        /// <summary>
        /// Sets the default text of a check box added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = Strings.MiscStrings.CheckBox;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.CheckBox;
        }

        /// <summary>
        /// Loads the check box from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Checked = XmlUtil.Read(node, "checked", false);
        }

        /// <summary>
        /// Saves the check box to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("checkBox");
            ((RibbonItem)this).SaveImpl(writer);
            SaveImpl(writer);
            XmlUtil.Write(writer, "checked", Checked, false);
            WriteXmlAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets whether the check box is checked.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonCheckBox.Checked", "Indicates whether the check box is checked.")]
        [DefaultValue(false)]
        public bool Checked
        {
            get { return CheckItem.MouseLeft; }
            set
            {
                if (CheckItem.MouseLeft != value)
                {
                    CheckItem.MouseLeft = value;
                    if (!IsDisposed)
                    {
                        OnCheckedChanged(EventArgs.Empty);
                        PerformRibbonEvent(RibbonEventType.CheckedChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the Checked property changes.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonCheckBox.CheckedChanged", "Occurs when the Checked property changes.")]
        public event EventHandler CheckedChanged
        {
            add { CheckItem.MouseEntered += value; }
            remove { if (SharedItem != null) CheckItem.MouseEntered -= value; }
        }

        /// <summary>
        /// Raises the CheckedChanged event.
        /// </summary>
        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckItem.GetMouseEntered()?.Invoke(this, e);
        }

        private CheckBoxItem CheckItem
        {
            get { return (CheckBoxItem)SharedItem; }
        }
    }
}
