using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a text box in a ribbon group, toolbar, menu or status bar, with an optional label.
    /// </summary>
    [DefaultEvent("TextChanged")]
    public class RibbonTextBox : RibbonItem
    {
        private static readonly object EventTextChanged = new object();
        private static readonly object EventChangeCommitted = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();
        private static readonly object EventKeyDown = new object();
        private static readonly object EventKeyPress = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonTextBox"/> class.
        /// </summary>
        public RibbonTextBox()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonTextBoxElement(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new TextBoxSettings((RibbonTextBoxElement)XRibbonElement);
        }

        /// <summary>
        /// Sets the default label of a text box added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.TextBox;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.TextBox;
        }

        internal override string GetButtonText()
        {
            return Label;
        }

        #region Called by the element

        /// <summary>
        /// The user typed in one copy: the others show the same text, then TextChanged is raised.
        /// </summary>
        internal void OnTextTyped(RibbonTextBoxElement source)
        {
            foreach (XRibbonElement el in SharedItem.SyncElements)
            {
                if (el != source)
                    ((RibbonTextBoxElement)el).Text = source.Text;
            }
            OnTextChanged(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.TextChanged);
        }

        /// <summary>
        /// Shows the text in every copy and raises TextChanged (with ChangeCanceled when the user canceled the edit).
        /// </summary>
        internal void SetTextAndRaise(string text, bool canceled)
        {
            foreach (XRibbonElement el in SharedItem.SyncElements)
                ((RibbonTextBoxElement)el).Text = text;
            OnTextChanged(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.TextChanged);
            if (canceled)
                PerformRibbonEvent(RibbonEventType.ChangeCanceled);
        }

        internal void RaiseChangeCommitted()
        {
            ((EventHandler)Handlers[EventChangeCommitted])?.Invoke(this, EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.ChangeCommitted);
        }

        internal void RaiseGotFocus()
        {
            ((EventHandler)Handlers[EventGotFocus])?.Invoke(this, EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.GotFocus);
        }

        internal void RaiseLostFocus()
        {
            ((EventHandler)Handlers[EventLostFocus])?.Invoke(this, EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.LostFocus);
        }

        // the application's key handlers see the keys first and may handle them
        internal void HandleKeyDownForFilter(KeyEventArgs e)
        {
            ((KeyEventHandler)Handlers[EventKeyDown])?.Invoke(this, e);
        }

        internal void HandleKeyPressForFilter(KeyPressEventArgs e)
        {
            ((KeyPressEventHandler)Handlers[EventKeyPress])?.Invoke(this, e);
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the text box from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
            CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);
            MaxLength = XmlUtil.Read(node, "maxLength", 250);
            Text = XmlUtil.Read(node, "text", string.Empty);
        }

        /// <summary>
        /// Saves the text box to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("textBox");
            SaveImpl(writer);
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
            XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            XmlUtil.Write(writer, "maxLength", MaxLength, 250);
            XmlUtil.Write(writer, "text", Text, string.Empty);
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the text of the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTextBox.Text", "Gets or sets the text of the text box.")]
        [DefaultValue("")]
        public string Text
        {
            get { return Element.Text; }
            set
            {
                value = value ?? string.Empty;
                if (value != Text)
                    SetTextAndRaise(value, false);
            }
        }

        /// <summary>
        /// Gets or sets the label shown before the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTextBox.Label", "Gets or sets the label of the text box.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return Settings.Label; }
            set { Settings.Label = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the width of the label in logical pixels (-1: as wide as its text).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonTextBox.LabelWidth", "Gets or sets the width of the label.")]
        [DefaultValue(-1)]
        public int LabelWidth
        {
            get { return Settings.LabelWidth; }
            set { Settings.LabelWidth = value; }
        }

        /// <summary>
        /// Gets or sets the width of the edit box in logical pixels.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonTextBox.TextAreaWidth", "Gets or sets the width of the text area.")]
        [DefaultValue(80)]
        public int TextAreaWidth
        {
            get { return Settings.TextAreaWidth; }
            set { Settings.TextAreaWidth = value; }
        }

        /// <summary>
        /// Gets or sets the hint shown in the empty box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTextBox.CueBanner", "Gets or sets the text shown when the box is empty.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return Settings.CueBanner; }
            set { Settings.CueBanner = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets whether the text cannot be typed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTextBox.ReadOnly", "Gets or sets whether the text is read-only.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return Settings.ReadOnly; }
            set { Settings.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets the most characters that can be typed.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTextBox.MaxLength", "Gets or sets the maximum number of characters that can be typed.")]
        [DefaultValue(250)]
        public int MaxLength
        {
            get { return Settings.MaxLength; }
            set { Settings.MaxLength = value; }
        }

        #endregion

        #region Events

        private EventHandlerList Handlers
        {
            get { return Settings.Handlers; }
        }

        /// <summary>Occurs when the text changes (as the user types, or set by code).</summary>
        public event EventHandler TextChanged { add { Handlers.AddHandler(EventTextChanged, value); } remove { Handlers.RemoveHandler(EventTextChanged, value); } }

        /// <summary>Occurs when a changed text is committed (Enter or leaving the box).</summary>
        public event EventHandler ChangeCommitted { add { Handlers.AddHandler(EventChangeCommitted, value); } remove { Handlers.RemoveHandler(EventChangeCommitted, value); } }

        /// <summary>Occurs when the box gets the keyboard focus.</summary>
        public event EventHandler GotFocus { add { Handlers.AddHandler(EventGotFocus, value); } remove { Handlers.RemoveHandler(EventGotFocus, value); } }

        /// <summary>Occurs when the box loses the keyboard focus.</summary>
        public event EventHandler LostFocus { add { Handlers.AddHandler(EventLostFocus, value); } remove { Handlers.RemoveHandler(EventLostFocus, value); } }

        /// <summary>Occurs when a key is pressed in the box; a handler may set Handled.</summary>
        public event KeyEventHandler KeyDown { add { Handlers.AddHandler(EventKeyDown, value); } remove { Handlers.RemoveHandler(EventKeyDown, value); } }

        /// <summary>Occurs when a character is typed in the box; a handler may set Handled.</summary>
        public event KeyPressEventHandler KeyPress { add { Handlers.AddHandler(EventKeyPress, value); } remove { Handlers.RemoveHandler(EventKeyPress, value); } }

        /// <summary>Raises the TextChanged event.</summary>
        protected virtual void OnTextChanged(EventArgs e)
        {
            ((EventHandler)Handlers[EventTextChanged])?.Invoke(this, e);
        }

        #endregion

        private RibbonTextBoxElement Element
        {
            get { return (RibbonTextBoxElement)XRibbonElement; }
        }

        private TextBoxSettings Settings
        {
            get { return (TextBoxSettings)SharedItem; }
        }

        /// <summary>
        /// The settings that the copies of a text box (in its group, in the QAT) share, with the application's handlers.
        /// </summary>
        private class TextBoxSettings : EditorSettings
        {
            private string _cueBanner = string.Empty;
            private int _maxLength = 250;

            internal TextBoxSettings(RibbonTextBoxElement firstElement)
                : base(firstElement)
            {
            }

            protected override int DefaultTextAreaWidth => 80;

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                RibbonTextBoxElement box = (RibbonTextBoxElement)element;
                box.Label = Label;
                box.LabelWidth = LabelWidth;
                box.EditWidth = TextAreaWidth;
                box.CueText = _cueBanner;
                box.ReadOnly = ReadOnly;
                box.EditBox.MaxLength = _maxLength;
                if (SyncElements.Count > 0 && SyncElements[0] != element)
                    box.Text = ((RibbonTextBoxElement)SyncElements[0]).Text;
            }

            internal string CueBanner { get { return _cueBanner; } set { _cueBanner = value; ApplyAll(); } }

            internal int MaxLength { get { return _maxLength; } set { _maxLength = value; ApplyAll(); } }
        }
    }
}
