using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a button of a ribbon group, menu, toolbar, QAT or status bar.
    /// </summary>
    [DefaultEvent("Click")]
    [DefaultProperty("Text")]
    public class RibbonButton : RibbonIconItem, System.Windows.Automation.Provider.IInvokeProvider
    {
        private bool _selectableInListItem = true;
        private bool _ownerDraw;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonButton"/> class.
        /// </summary>
        public RibbonButton()
            : this(string.Empty, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonButton"/> class with the specified text.
        /// </summary>
        public RibbonButton(string text)
            : this(text, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonButton"/> class with the specified text and small image.
        /// </summary>
        public RibbonButton(string text, Image smallImage)
            : this(text, smallImage, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonButton"/> class with the specified text, small and large images.
        /// </summary>
        public RibbonButton(string text, Image smallImage, Image largeImage)
            : base(smallImage, largeImage)
        {
            Text = text;
        }

        #region Instantiation

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new XRibbonButton(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new ButtonItem(XRibbonButton);
        }

        /// <summary>
        /// Sets the default text and icon of a button added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            AddDefaultIcon(collection);
            Text = Strings.MiscStrings.Button;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.Button;
        }

        internal override string GetButtonText()
        {
            return Text;
        }

        internal override bool TryAddShortcut(IRibbonControl control)
        {
            if (!base.TryAddShortcut(control))
                return false;
            if (ShortcutKeys != Keys.None)
                control.AddShortcut(SharedItem, ShortcutKeys);
            return true;
        }

        /// <summary>
        /// Releases the shortcut of the last copy of the button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed && SharedItem.SyncElements.Count == 1 && ShortcutKeys != Keys.None && RibbonControl != null)
                RibbonControl.RemoveShortcut(SharedItem);
            base.Dispose(disposing);
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the button from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            ((RibbonItem)this).LoadImpl(node);
            LoadImpl(node);
            LoadFromXmlNode(node);
        }

        /// <summary>
        /// Saves the button to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("button");
            ((RibbonItem)this).SaveImpl(writer);
            SaveImpl(writer);
            WriteXmlAttributes(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the members of a button.
        /// </summary>
        internal new void LoadImpl(XmlNode node)
        {
            Text = XmlUtil.Read(node, "text", string.Empty);
            KeyTip = XmlUtil.Read(node, "keyTip", string.Empty);
            Description = XmlUtil.Read(node, "description", string.Empty);
            string s = XmlUtil.Read(node, "shortcutKey", string.Empty);
            ShortcutKeys = s.Length > 0 ? UiHelper.StringToKeys(s) : Keys.None;
            ShortcutKeyDisplayString = XmlUtil.Read(node, "shortcutKeyDisplayString", string.Empty);
            RepeatPressDelay = XmlUtil.Read(node, "repeatPressDelay", 0);
            RepeatPressInterval = XmlUtil.Read(node, "repeatPressInterval", 150);
        }

        /// <summary>
        /// Writes the members of a button.
        /// </summary>
        internal new void SaveImpl(XmlWriter writer)
        {
            XmlUtil.Write(writer, "text", Text, string.Empty);
            XmlUtil.Write(writer, "keyTip", KeyTip, string.Empty);
            XmlUtil.Write(writer, "description", Description, string.Empty);
            XmlUtil.Write(writer, "shortcutKey", ShortcutKeys == Keys.None ? string.Empty : UiHelper.KeysToString(ShortcutKeys), string.Empty);
            XmlUtil.Write(writer, "shortcutKeyDisplayString", ShortcutKeyDisplayString, string.Empty);
            XmlUtil.Write(writer, "repeatPressDelay", RepeatPressDelay, 0);
            XmlUtil.Write(writer, "repeatPressInterval", RepeatPressInterval, 150);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of the button.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonButton.Text", "Gets or sets the text of the button.")]
        [Localizable(true)]
        public string Text
        {
            get { return SharedButtonItem.Text; }
            set { SharedButtonItem.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Determines whether to serialize the Text property.
        /// </summary>
        protected virtual bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(Text);
        }

        /// <summary>
        /// Resets the Text property to the default value.
        /// </summary>
        protected virtual void ResetText()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Gets or sets the description shown under the text in the application menu.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonButton.Description", "Gets or sets the description of the button.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Description
        {
            get { return SharedButtonItem.ToolTip; }
            set { SharedButtonItem.ToolTip = value; }
        }

        /// <summary>
        /// Gets or sets the key tip of the button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.KeyTip", "Gets or sets the KeyTip providing keyboard access to the button.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string KeyTip
        {
            get { return XRibbonElement.KeyTipText ?? string.Empty; }
            set
            {
                value = value == null ? string.Empty : value.ToUpper(CultureInfo.CurrentCulture);
                foreach (XRibbonElement el in SharedItem.SyncElements)
                    el.KeyTipText = value;
            }
        }

        /// <summary>
        /// Gets or sets the shortcut keys that click the button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.ShortcutKeys", "Gets or sets the shortcut keys associated with the button.")]
        [DefaultValue(Keys.None)]
        [Localizable(true)]
        public Keys ShortcutKeys
        {
            get { return SharedButtonItem.Visible; }
            set
            {
                if (ShortcutKeys != value)
                {
                    if (value != Keys.None && !ToolStripManager.IsValidShortcut(value))
                        throw new InvalidEnumArgumentException(string.Format(Strings.MiscStrings.KeysNotShortcut, UiHelper.KeysToString(value)));
                    SharedButtonItem.Visible = value;
                    if (RibbonControl != null)
                        RibbonControl.AddShortcut(SharedItem, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text shown for the shortcut keys in menus (the keys themselves when empty).
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonButton.ShortcutKeyDisplayString", "Gets or sets the shortcut key text shown in menus.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string ShortcutKeyDisplayString
        {
            get { return SharedButtonItem.Enabled; }
            set { SharedButtonItem.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the delay in milliseconds before a held button starts repeating its Click (0: no repeat).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.RepeatPressDelay", "Gets or sets the repeat press delay in milliseconds.")]
        [DefaultValue(0)]
        public virtual int RepeatPressDelay
        {
            get { return SharedButtonItem.Index; }
            set { SharedButtonItem.Index = Math.Max(0, value); }
        }

        /// <summary>
        /// Gets or sets the interval in milliseconds between the repeated Clicks of a held button.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.RepeatPressInterval", "Gets or sets the repeat press interval in milliseconds.")]
        [DefaultValue(150)]
        public virtual int RepeatPressInterval
        {
            get { return SharedButtonItem.Checked; }
            set { SharedButtonItem.Checked = Math.Max(1, value); }
        }

        /// <summary>
        /// Gets or sets whether the button, as an item of a list item, is clicked itself (rather than its list item).
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(true)]
        public bool SelectableInListItem
        {
            get { return _selectableInListItem; }
            set { _selectableInListItem = value; }
        }

        /// <summary>
        /// Gets or sets whether the button is measured and drawn by the MeasureItem and DrawItem handlers.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.OwnerDraw", "Gets or sets whether the button is drawn by the MeasureItem and DrawItem event handlers.")]
        [DefaultValue(false)]
        public bool OwnerDraw
        {
            get { return _ownerDraw; }
            set
            {
                _ownerDraw = value;
                foreach (XRibbonButton el in SharedItem.SyncElements)
                    el.SetOwnerDrawn(value);
            }
        }

        /// <summary>
        /// Gets the element of the button.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public XRibbonButton XRibbonButton
        {
            get { return (XRibbonButton)XRibbonElement; }
        }

        internal ButtonItem SharedButtonItem
        {
            get { return (ButtonItem)SharedItem; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the button is clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("RibbonButton.Click", "Occurs when the button is clicked.")]
        public event EventHandler Click
        {
            add { SharedButtonItem.MouseEntered += value; }
            remove { if (SharedItem != null) SharedButtonItem.MouseEntered -= value; }
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        protected virtual void OnClick(EventArgs e)
        {
            SharedButtonItem.GetMouseEntered()?.Invoke(this, e);
        }

        /// <summary>UI Automation's Invoke (the button's UiaButton peer): clicks the button.</summary>
        void System.Windows.Automation.Provider.IInvokeProvider.Invoke()
        {
            PerformClick();
        }

        /// <summary>
        /// Raises Click and the control's RibbonEvent (a click on a toggle button or check box has toggled it
        /// through its element, XRibbonToggleButton.ExecuteDefaultAction, before it calls this).
        /// </summary>
        public void PerformClick()
        {
            if (!IsDisposed)
            {
                Win32.ReleaseCapture();
                OnClick(EventArgs.Empty);
                PerformRibbonEvent(RibbonEventType.Click);
            }
        }

        /// <summary>
        /// Occurs when the button is double clicked.
        /// </summary>
        [C1Category("Action")]
        [C1Description("RibbonButton.DoubleClick", "Occurs when the button is double clicked.")]
        public event EventHandler DoubleClick
        {
            add { SharedButtonItem.MouseLeft += value; }
            remove { if (SharedItem != null) SharedButtonItem.MouseLeft -= value; }
        }

        /// <summary>
        /// Raises the DoubleClick event.
        /// </summary>
        protected virtual void OnDoubleClick(EventArgs e)
        {
            SharedButtonItem.GetMouseLeft()?.Invoke(this, e);
        }

        internal void PerformDoubleClick()
        {
            if (!IsDisposed)
            {
                Win32.ReleaseCapture();
                OnDoubleClick(EventArgs.Empty);
                PerformRibbonEvent(RibbonEventType.DoubleClick);
            }
        }

        /// <summary>
        /// Occurs when an owner-drawn button is measured.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.MeasureItem", "Occurs when an owner-drawn button is measured.")]
        public event EventHandler<MeasureItemEventArgs> MeasureItem
        {
            add { SharedButtonItem.ItemMeasuring += value; }
            remove { if (SharedItem != null) SharedButtonItem.ItemMeasuring -= value; }
        }

        /// <summary>
        /// Raises the MeasureItem event.
        /// </summary>
        protected internal virtual void OnMeasureItem(MeasureItemEventArgs e)
        {
            SharedButtonItem.GetMeasureItemHandler()?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when an owner-drawn button is drawn.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonButton.DrawItem", "Occurs when an owner-drawn button is drawn.")]
        public event EventHandler<DrawItemEventArgs> DrawItem
        {
            add { SharedButtonItem.ItemDrawn += value; }
            remove { if (SharedItem != null) SharedButtonItem.ItemDrawn -= value; }
        }

        /// <summary>
        /// Raises the DrawItem event.
        /// </summary>
        protected internal virtual void OnDrawItem(DrawItemEventArgs e)
        {
            SharedButtonItem.GetDrawItemHandler()?.Invoke(this, e);
        }

        #endregion
    }
}
