using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a combo box in a ribbon group, toolbar, menu or status bar: a text box with a drop-down list of
    /// buttons (<see cref="RibbonDropDownBase.Items"/>); picking an item puts its text into the box.
    /// </summary>
    [DefaultEvent("SelectedIndexChanged")]
    public class RibbonComboBox : RibbonDropDownBase
    {
        private static readonly object EventTextChanged = new object();
        private static readonly object EventSelectedIndexChanged = new object();
        private static readonly object EventHighlightedIndexChanged = new object();
        private static readonly object EventChangeCommitted = new object();
        private static readonly object EventChangeCanceled = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();
        private static readonly object EventDropDown = new object();
        private static readonly object EventDropDownClosed = new object();
        private static readonly object EventKeyDown = new object();
        private static readonly object EventKeyPress = new object();
        private static readonly object EventKeyUp = new object();

        private RibbonEventRelay _relay;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonComboBox"/> class.
        /// </summary>
        public RibbonComboBox()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new RibbonComboBoxElement(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new ComboSettings((RibbonComboBoxElement)XRibbonElement);
        }

        /// <summary>
        /// Sets the default label of a combo box added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.ComboBox;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ComboBox;
        }

        internal override string GetButtonText()
        {
            return Label;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType listType)
        {
            return listType == ItemListType.Items ? new[] { typeof(RibbonButton), typeof(RibbonSeparator) } : null;
        }

        /// <summary>
        /// The element of this copy of the combo box (its list, edit box and selection).
        /// </summary>
        internal RibbonComboBoxElement _comboListHost
        {
            get { return (RibbonComboBoxElement)XRibbonElement; }
        }

        /// <summary>
        /// The selected and highlighted indexes shared by the copies of the combo box.
        /// </summary>
        internal ComboSettings ListState
        {
            get { return (ComboSettings)SharedItem; }
        }

        // the DropDown and DropDownClosed events come through the control's RibbonEvent
        internal override void SetRibbonControl(IRibbonControl rc)
        {
            if (_relay == null)
                _relay = new RibbonEventRelay(this, OnRibbonEvent);
            _relay.SetSource(rc);
            base.SetRibbonControl(rc);
        }

        private void OnRibbonEvent(RibbonEventType type)
        {
            if (type == RibbonEventType.DropDown)
                OnDropDown(EventArgs.Empty);
            else if (type == RibbonEventType.DropDownClosed)
                OnDropDownClosed(EventArgs.Empty);
        }

        #region Raised by the element

        internal void RaiseTextChanged()
        {
            OnTextChanged(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.TextChanged);
        }

        internal void RaiseSelectedIndexChanged()
        {
            OnSelectedIndexChanged(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.SelectedIndexChanged);
        }

        internal void RaiseHighlightedIndexChanged()
        {
            OnHighlightedIndexChanged(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.HighlightedIndexChanged);
        }

        internal void RaiseEditCommitted()
        {
            OnChangeCommitted(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.ChangeCommitted);
        }

        internal void RaiseEditEnded()
        {
            OnChangeCanceled(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.ChangeCanceled);
        }

        internal void RaiseGotFocus()
        {
            OnGotFocus(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.GotFocus);
        }

        internal void RaiseLostFocus()
        {
            OnLostFocus(EventArgs.Empty);
            PerformRibbonEvent(RibbonEventType.LostFocus);
        }

        // the application's key handlers see the keys first and may handle them
        internal void HandleKeyDownForFilter(KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        internal void HandleKeyPressForFilter(KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        internal void HandleKeyUpForFilter(KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        #endregion

        #region XML

        internal virtual string XmlElementName
        {
            get { return "comboBox"; }
        }

        /// <summary>
        /// Loads the combo box and its list from XML; the text is set last, so it selects its item.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Text = XmlUtil.Read(node, "text", string.Empty);
        }

        /// <summary>
        /// Saves the combo box and its list to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            base.Save(writer);
            writer.WriteEndElement();
        }

        internal override void ReadXmlAttributes(XmlNode node)
        {
            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", -1);
            CueBanner = XmlUtil.Read(node, "cueBanner", string.Empty);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);
            MaxDropDownItems = XmlUtil.Read(node, "maxDropDownItems", 8);
            string style = XmlUtil.Read(node, "dropDownStyle", string.Empty);
            if (style.Length > 0)
                DropDownStyle = (RibbonComboBoxStyle)Enum.Parse(typeof(RibbonComboBoxStyle), style);
        }

        internal override void WriteXmlAttributes(XmlWriter writer)
        {
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, -1);
            XmlUtil.Write(writer, "cueBanner", CueBanner, string.Empty);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            XmlUtil.Write(writer, "maxDropDownItems", MaxDropDownItems, 8);
            if (DropDownStyle != RibbonComboBoxStyle.DropDown)
                writer.WriteAttributeString("dropDownStyle", DropDownStyle.ToString());
            XmlUtil.Write(writer, "text", Text, string.Empty);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the label shown before the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonComboBox.Label", "Gets or sets the label of the combo box.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return ListState.Label; }
            set { ListState.Label = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the width of the label in logical pixels (-1: as wide as its text).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonComboBox.LabelWidth", "Gets or sets the width of the label.")]
        [DefaultValue(-1)]
        public int LabelWidth
        {
            get { return ListState.LabelWidth; }
            set { ListState.LabelWidth = value; }
        }

        /// <summary>
        /// Gets or sets the width of the text area in logical pixels (-1: the default width).
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonComboBox.TextAreaWidth", "Gets or sets the width of the text area.")]
        [DefaultValue(-1)]
        public int TextAreaWidth
        {
            get { return ListState.TextAreaWidth; }
            set { ListState.TextAreaWidth = value; }
        }

        /// <summary>
        /// Gets or sets the hint shown in the empty box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonComboBox.CueBanner", "Gets or sets the text shown when the box is empty.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string CueBanner
        {
            get { return ListState.CueBanner; }
            set { ListState.CueBanner = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets whether the text can be neither typed nor picked from the list.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonComboBox.ReadOnly", "Gets or sets whether the text is read-only.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return ListState.ReadOnly; }
            set { ListState.ReadOnly = value; }
        }

        /// <summary>
        /// Gets or sets how the text is entered: typed and completed inline (DropDown), typed with a suggestion list
        /// (AutoComplete), or only picked from the list (DropDownList).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonComboBox.DropDownStyle", "Gets or sets the style of the combo box.")]
        [DefaultValue(RibbonComboBoxStyle.DropDown)]
        public RibbonComboBoxStyle DropDownStyle
        {
            get { return ListState.Style; }
            set { ListState.Style = value; }
        }

        /// <summary>
        /// Gets or sets how many items the drop-down list shows before it scrolls (a page for Page Up/Down).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonComboBox.MaxDropDownItems", "Gets or sets the number of items shown in the drop-down list.")]
        [DefaultValue(8)]
        public int MaxDropDownItems
        {
            get { return ListState.PageStep; }
            set { ListState.PageStep = value; }
        }

        /// <summary>
        /// Gets or sets the text of the box; the item with that text (ignoring case) becomes selected.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonComboBox.Text", "Gets or sets the text of the combo box.")]
        [DefaultValue("")]
        public string Text
        {
            get { return _comboListHost.Text; }
            set
            {
                value = value ?? string.Empty;
                if (value == Text)
                    return;
                foreach (XRibbonElement el in SharedItem.SyncElements)
                    ((RibbonComboBoxElement)el).SetText(value);
                RaiseTextChanged();
                _comboListHost.SyncSelection(true);
            }
        }

        /// <summary>
        /// Gets or sets the index of the selected item (-1: none).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndex
        {
            get { return _comboListHost.SelectedIndex; }
            set
            {
                RibbonComboBoxElement el = _comboListHost;
                el.RefreshItems(false);
                if (value < -1 || value >= el.DropDownPane.ListItems.Count)
                    throw new ArgumentOutOfRangeException("value", Strings.MiscStrings.IndexOutOfRange);
                el.SelectButton(value < 0 ? null : el.DropDownPane.ListItems[value] as XRibbonButton, false);
            }
        }

        /// <summary>
        /// Gets or sets the selected item (null: none).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RibbonButton SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                return index < 0 ? null : Items[index] as RibbonButton;
            }
            set { SelectedIndex = value == null ? -1 : Items.IndexOf(value); }
        }

        /// <summary>
        /// Gets the index of the item highlighted in the open list (-1: none).
        /// </summary>
        [Browsable(false)]
        public int HighlightedIndex
        {
            get { return _comboListHost.HighlightedIndex; }
        }

        #endregion

        #region Events

        private EventHandlerList Handlers
        {
            get { return ListState.Handlers; }
        }

        /// <summary>Occurs when the text changes.</summary>
        public event EventHandler TextChanged { add { Handlers.AddHandler(EventTextChanged, value); } remove { Handlers.RemoveHandler(EventTextChanged, value); } }

        /// <summary>Occurs when the selected item changes.</summary>
        public event EventHandler SelectedIndexChanged { add { Handlers.AddHandler(EventSelectedIndexChanged, value); } remove { Handlers.RemoveHandler(EventSelectedIndexChanged, value); } }

        /// <summary>Occurs when another item is highlighted in the open list.</summary>
        public event EventHandler HighlightedIndexChanged { add { Handlers.AddHandler(EventHighlightedIndexChanged, value); } remove { Handlers.RemoveHandler(EventHighlightedIndexChanged, value); } }

        /// <summary>Occurs when a changed text is committed (Enter, a pick, or leaving the box).</summary>
        public event EventHandler ChangeCommitted { add { Handlers.AddHandler(EventChangeCommitted, value); } remove { Handlers.RemoveHandler(EventChangeCommitted, value); } }

        /// <summary>Occurs when a change is canceled and the text the box had is restored.</summary>
        public event EventHandler ChangeCanceled { add { Handlers.AddHandler(EventChangeCanceled, value); } remove { Handlers.RemoveHandler(EventChangeCanceled, value); } }

        /// <summary>Occurs when the box gets the keyboard focus.</summary>
        public event EventHandler GotFocus { add { Handlers.AddHandler(EventGotFocus, value); } remove { Handlers.RemoveHandler(EventGotFocus, value); } }

        /// <summary>Occurs when the box loses the keyboard focus.</summary>
        public event EventHandler LostFocus { add { Handlers.AddHandler(EventLostFocus, value); } remove { Handlers.RemoveHandler(EventLostFocus, value); } }

        /// <summary>Occurs when the list opens.</summary>
        public event EventHandler DropDown { add { Handlers.AddHandler(EventDropDown, value); } remove { Handlers.RemoveHandler(EventDropDown, value); } }

        /// <summary>Occurs when the list closes.</summary>
        public event EventHandler DropDownClosed { add { Handlers.AddHandler(EventDropDownClosed, value); } remove { Handlers.RemoveHandler(EventDropDownClosed, value); } }

        /// <summary>Occurs when a key is pressed in the box; a handler may set Handled.</summary>
        public event KeyEventHandler KeyDown { add { Handlers.AddHandler(EventKeyDown, value); } remove { Handlers.RemoveHandler(EventKeyDown, value); } }

        /// <summary>Occurs when a character is typed in the box; a handler may set Handled.</summary>
        public event KeyPressEventHandler KeyPress { add { Handlers.AddHandler(EventKeyPress, value); } remove { Handlers.RemoveHandler(EventKeyPress, value); } }

        /// <summary>Occurs when a key is released in the box.</summary>
        public event KeyEventHandler KeyUp { add { Handlers.AddHandler(EventKeyUp, value); } remove { Handlers.RemoveHandler(EventKeyUp, value); } }

        private void Raise(object key, EventArgs e)
        {
            ((EventHandler)Handlers[key])?.Invoke(this, e);
        }

        /// <summary>Raises the TextChanged event.</summary>
        protected virtual void OnTextChanged(EventArgs e) { Raise(EventTextChanged, e); }

        /// <summary>Raises the SelectedIndexChanged event.</summary>
        protected virtual void OnSelectedIndexChanged(EventArgs e) { Raise(EventSelectedIndexChanged, e); }

        /// <summary>Raises the HighlightedIndexChanged event.</summary>
        protected virtual void OnHighlightedIndexChanged(EventArgs e) { Raise(EventHighlightedIndexChanged, e); }

        /// <summary>Raises the ChangeCommitted event.</summary>
        protected virtual void OnChangeCommitted(EventArgs e) { Raise(EventChangeCommitted, e); }

        /// <summary>Raises the ChangeCanceled event.</summary>
        protected virtual void OnChangeCanceled(EventArgs e) { Raise(EventChangeCanceled, e); }

        /// <summary>Raises the GotFocus event.</summary>
        protected virtual void OnGotFocus(EventArgs e) { Raise(EventGotFocus, e); }

        /// <summary>Raises the LostFocus event.</summary>
        protected virtual void OnLostFocus(EventArgs e) { Raise(EventLostFocus, e); }

        /// <summary>Raises the DropDown event.</summary>
        protected virtual void OnDropDown(EventArgs e) { Raise(EventDropDown, e); }

        /// <summary>Raises the DropDownClosed event.</summary>
        protected virtual void OnDropDownClosed(EventArgs e) { Raise(EventDropDownClosed, e); }

        /// <summary>Raises the KeyDown event.</summary>
        protected virtual void OnKeyDown(KeyEventArgs e) { ((KeyEventHandler)Handlers[EventKeyDown])?.Invoke(this, e); }

        /// <summary>Raises the KeyPress event.</summary>
        protected virtual void OnKeyPress(KeyPressEventArgs e) { ((KeyPressEventHandler)Handlers[EventKeyPress])?.Invoke(this, e); }

        /// <summary>Raises the KeyUp event.</summary>
        protected virtual void OnKeyUp(KeyEventArgs e) { ((KeyEventHandler)Handlers[EventKeyUp])?.Invoke(this, e); }

        #endregion

        /// <summary>
        /// The settings and the list state that the copies of a combo box (in its group, in the QAT) share, with the
        /// application's event handlers.
        /// </summary>
        internal class ComboSettings : EditorSettings
        {
            private string _cueBanner = string.Empty;
            private RibbonComboBoxStyle _style = RibbonComboBoxStyle.DropDown;
            private int _pageStep = 8;
            private int _selectedIndex = -1;
            private int _highlightedIndex = -1;

            internal ComboSettings(RibbonComboBoxElement firstElement)
                : base(firstElement)
            {
            }

            protected override int DefaultTextAreaWidth => -1;

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                RibbonComboBoxElement combo = (RibbonComboBoxElement)element;
                combo.Label = Label;
                if (LabelWidth >= 0)
                    combo.LabelWidth = LabelWidth;
                if (TextAreaWidth >= 0)
                    combo.EditWidth = TextAreaWidth;
                combo.EditHint = _cueBanner;
                combo.TextBoxLocked = ReadOnly;
                combo.ComboStyle = _style == RibbonComboBoxStyle.DropDownList ? RibbonComboBoxStyle.DropDownList : RibbonComboBoxStyle.DropDown;
                combo.AutoCompleteMode = _style == RibbonComboBoxStyle.AutoComplete ? ComboBoxAutoCompleteMode.Suggest : ComboBoxAutoCompleteMode.Append;
                combo.PageStep = _pageStep;
                if (SyncElements.Count > 0)
                    combo.SetText(((RibbonComboBoxElement)SyncElements[0]).Text);
            }

            internal string CueBanner { get { return _cueBanner; } set { _cueBanner = value; ApplyAll(); } }

            internal RibbonComboBoxStyle Style { get { return _style; } set { _style = value; ApplyAll(); } }

            internal int PageStep { get { return _pageStep; } set { _pageStep = value; ApplyAll(); } }

            internal int SelectedIndex { get { return _selectedIndex; } }

            internal int HighlightedIndex { get { return _highlightedIndex; } }

            /// <summary>
            /// Records the index selected in one copy and selects the same item in the others.
            /// </summary>
            internal void SetSelectedIndex(int index, RibbonComboBoxElement source)
            {
                _selectedIndex = index;
                foreach (XRibbonElement el in SyncElements)
                {
                    if (el != source)
                        ((RibbonComboBoxElement)el).SetSelectedIndex(index);
                }
            }

            /// <summary>
            /// Records the index highlighted in one copy and highlights the same item in the others.
            /// </summary>
            internal void SetHighlightedIndex(int index, RibbonComboBoxElement source)
            {
                _highlightedIndex = index;
                foreach (XRibbonElement el in SyncElements)
                {
                    if (el != source)
                        ((RibbonComboBoxElement)el).SetHighlightedIndex(index);
                }
            }
        }
    }
}
