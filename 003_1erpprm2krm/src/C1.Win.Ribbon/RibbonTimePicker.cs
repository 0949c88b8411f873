using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a time editor with up/down buttons in a ribbon group, toolbar, menu or status bar. The buttons
    /// step the time by a minute (short time format) or a second; a typed time is taken when it parses.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class RibbonTimePicker : RibbonItem, ISpinEditorOwner
    {
        private static readonly object EventValueChanged = new object();
        private static readonly object EventPrepareDateTimeFormat = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonTimePicker"/> class.
        /// </summary>
        public RibbonTimePicker()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new SpinEditor(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new TimeSettings((SpinEditor)XRibbonElement);
            ((SpinEditor)XRibbonElement).ShowValue();
        }

        /// <summary>
        /// Sets the default label of a time picker added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.TimePicker;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.TimePicker;
        }

        internal override string GetButtonText()
        {
            return Label;
        }

        #region ISpinEditorOwner

        void ISpinEditorOwner.Spin(int delta)
        {
            TimeSpan step = Format == RibbonTimeFormat.ShortTime ? TimeSpan.FromMinutes(1) : TimeSpan.FromSeconds(1);
            Value = Value.Add(new TimeSpan(step.Ticks * delta));
        }

        void ISpinEditorOwner.CommitText(string text)
        {
            DateTime time;
            if (DateTime.TryParse(text, GetDateTimeFormat(), DateTimeStyles.NoCurrentDateDefault, out time))
                Value = time.TimeOfDay;
        }

        string ISpinEditorOwner.GetText()
        {
            return FormatValue(Value);
        }

        void ISpinEditorOwner.RaiseFocus(bool got)
        {
            ((EventHandler)Handlers[got ? EventGotFocus : EventLostFocus])?.Invoke(this, EventArgs.Empty);
            PerformRibbonEvent(got ? RibbonEventType.GotFocus : RibbonEventType.LostFocus);
        }

        #endregion

        private DateTimeFormatInfo GetDateTimeFormat()
        {
            DateTimeFormatInfo dtfi = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            ((EventHandler<PrepareDateTimeFormatEventArgs>)Handlers[EventPrepareDateTimeFormat])?.Invoke(this, new PrepareDateTimeFormatEventArgs(dtfi));
            return dtfi;
        }

        /// <summary>
        /// Gets the time as the box shows it in the current format.
        /// </summary>
        internal string FormatValue(TimeSpan value)
        {
            DateTimeFormatInfo dtfi = GetDateTimeFormat();
            string format = Format == RibbonTimeFormat.ShortTime ? dtfi.ShortTimePattern
                : Format == RibbonTimeFormat.LongTime || CustomFormat.Length == 0 ? dtfi.LongTimePattern : CustomFormat;
            return DateTime.MinValue.Add(value).ToString(format, dtfi);
        }

        #region XML

        /// <summary>
        /// Loads the time picker from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Label = XmlUtil.Read(node, "label", string.Empty);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 60);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);
            string format = XmlUtil.Read(node, "format", string.Empty);
            Format = format.Length > 0 ? (RibbonTimeFormat)Enum.Parse(typeof(RibbonTimeFormat), format) : RibbonTimeFormat.ShortTime;
            CustomFormat = XmlUtil.Read(node, "customFormat", string.Empty);
            string value = XmlUtil.Read(node, "value", string.Empty);
            Value = value.Length > 0 ? TimeSpan.Parse(value, CultureInfo.InvariantCulture) : TimeSpan.Zero;
        }

        /// <summary>
        /// Saves the time picker to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("timePicker");
            SaveImpl(writer);
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 60);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            if (Format != RibbonTimeFormat.ShortTime)
                writer.WriteAttributeString("format", Format.ToString());
            XmlUtil.Write(writer, "customFormat", CustomFormat, string.Empty);
            if (Value != TimeSpan.Zero)
                writer.WriteAttributeString("value", Value.ToString("c", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the time of day (wrapped into 0:00 to 23:59:59).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTimePicker.Value", "Gets or sets the time value.")]
        public TimeSpan Value
        {
            get { return Settings.Value; }
            set
            {
                long day = TimeSpan.TicksPerDay;
                value = new TimeSpan(((value.Ticks % day) + day) % day);
                if (value != Settings.Value)
                {
                    Settings.Value = value;
                    ((EventHandler)Handlers[EventValueChanged])?.Invoke(this, EventArgs.Empty);
                    PerformRibbonEvent(RibbonEventType.ValueChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time format of the shown value.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTimePicker.Format", "Gets or sets the time format.")]
        [DefaultValue(RibbonTimeFormat.ShortTime)]
        public RibbonTimeFormat Format
        {
            get { return Settings.Format; }
            set { Settings.Format = value; }
        }

        /// <summary>
        /// Gets or sets the .NET format string used when <see cref="Format"/> is Custom.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTimePicker.CustomFormat", "Gets or sets the custom time format string.")]
        [DefaultValue("")]
        public string CustomFormat
        {
            get { return Settings.CustomFormat; }
            set { Settings.CustomFormat = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the label shown before the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonTimePicker.Label", "Gets or sets the label of the time picker.")]
        [DefaultValue("")]
        [Localizable(true)]
        public string Label
        {
            get { return Settings.Label; }
            set { Settings.Label = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the width of the edit box in logical pixels.
        /// </summary>
        [C1Category("Layout")]
        [C1Description("RibbonTimePicker.TextAreaWidth", "Gets or sets the width of the text area.")]
        [DefaultValue(60)]
        public int TextAreaWidth
        {
            get { return Settings.TextAreaWidth; }
            set { Settings.TextAreaWidth = value; }
        }

        /// <summary>
        /// Gets or sets whether the time can be changed neither by typing nor by the buttons.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonTimePicker.ReadOnly", "Gets or sets whether the value is read-only.")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return Settings.ReadOnly; }
            set { Settings.ReadOnly = value; }
        }

        #endregion

        #region Events

        private EventHandlerList Handlers
        {
            get { return Settings.Handlers; }
        }

        /// <summary>Occurs when the time changes.</summary>
        public event EventHandler ValueChanged { add { Handlers.AddHandler(EventValueChanged, value); } remove { Handlers.RemoveHandler(EventValueChanged, value); } }

        /// <summary>Occurs before the time is formatted or parsed: a handler may change the date/time format.</summary>
        public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateTimeFormat { add { Handlers.AddHandler(EventPrepareDateTimeFormat, value); } remove { Handlers.RemoveHandler(EventPrepareDateTimeFormat, value); } }

        /// <summary>Occurs when the box gets the keyboard focus.</summary>
        public event EventHandler GotFocus { add { Handlers.AddHandler(EventGotFocus, value); } remove { Handlers.RemoveHandler(EventGotFocus, value); } }

        /// <summary>Occurs when the box loses the keyboard focus.</summary>
        public event EventHandler LostFocus { add { Handlers.AddHandler(EventLostFocus, value); } remove { Handlers.RemoveHandler(EventLostFocus, value); } }

        #endregion

        private TimeSettings Settings
        {
            get { return (TimeSettings)SharedItem; }
        }

        /// <summary>
        /// The time, format and box settings shared by the copies of the time picker.
        /// </summary>
        private class TimeSettings : EditorSettings
        {
            private TimeSpan _value;
            private RibbonTimeFormat _format = RibbonTimeFormat.ShortTime;
            private string _customFormat = string.Empty;

            internal TimeSettings(SpinEditor firstElement)
                : base(firstElement)
            {
            }

            protected override int DefaultTextAreaWidth => 60;

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                SpinEditor box = (SpinEditor)element;
                box.Label = Label;
                box.EditWidth = TextAreaWidth;
                box.ReadOnly = ReadOnly;
                if (SyncElements.Count > 0) // not while the first element is added: the item has no settings yet
                    box.ShowValue();
            }

            internal TimeSpan Value { get { return _value; } set { _value = value; ApplyAll(); } }

            internal RibbonTimeFormat Format { get { return _format; } set { _format = value; ApplyAll(); } }

            internal string CustomFormat { get { return _customFormat; } set { _customFormat = value; ApplyAll(); } }
        }
    }
}
