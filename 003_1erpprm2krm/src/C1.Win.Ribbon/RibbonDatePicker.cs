using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a date editor in a ribbon group, toolbar, menu or status bar: a date is typed, or picked in the
    /// drop-down month calendar.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class RibbonDatePicker : RibbonItem
    {
        private static readonly object EventValueChanged = new object();
        private static readonly object EventPrepareDateTimeFormat = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonDatePicker"/> class, showing today's date.
        /// </summary>
        public RibbonDatePicker()
        {
        }

        /// <summary>
        /// Each copy of the date picker gets its own element; the settings that tie the copies
        /// together are created afterwards, in CreateSharedItem.
        /// </summary>
        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new CalendarRibbonItem(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new DateSettings((CalendarRibbonItem)XRibbonElement);
            // The first element's date is shown only here, once SharedItem exists:
            // DateSettings.ApplyTo skips ShowValue while that first element is being added.
            CalendarElement.ShowValue();
        }

        /// <summary>
        /// Sets the default label of a date picker added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.DatePicker;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.DatePicker;
        }

        internal override string GetButtonText()
        {
            return Label;
        }

        /// <summary>
        /// The element of this copy of the date picker.
        /// </summary>
        internal CalendarRibbonItem CalendarElement
        {
            get { return (CalendarRibbonItem)XRibbonElement; }
        }

        #region Called by the element

        internal DateTimeFormatInfo GetDateTimeFormat()
        {
            // The culture's format is cloned so a PrepareDateTimeFormat handler can change the
            // copy without touching the culture. The clone and the event happen on every format
            // and parse.
            DateTimeFormatInfo dtfi = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
            ((EventHandler<PrepareDateTimeFormatEventArgs>)Handlers[EventPrepareDateTimeFormat])?.Invoke(this, new PrepareDateTimeFormatEventArgs(dtfi));
            return dtfi;
        }

        /// <summary>
        /// Gets the date as the box shows it in the current format.
        /// </summary>
        internal string FormatValue()
        {
            DateTimeFormatInfo dtfi = GetDateTimeFormat();
            // ShortDate, and Custom with an empty CustomFormat, both fall through to the short
            // date pattern.
            switch (Format)
            {
                case RibbonDateFormat.LongDate: return Value.ToString(dtfi.LongDatePattern, dtfi);
                case RibbonDateFormat.MonthDay: return Value.ToString(dtfi.MonthDayPattern, dtfi);
                case RibbonDateFormat.YearMonth: return Value.ToString(dtfi.YearMonthPattern, dtfi);
                case RibbonDateFormat.Custom:
                    if (CustomFormat.Length > 0)
                        return Value.ToString(CustomFormat, dtfi);
                    break;
            }
            return Value.ToString(dtfi.ShortDatePattern, dtfi);
        }

        /// <summary>
        /// Takes a typed date if it parses (in the current format, then in any the culture reads).
        /// </summary>
        internal void CommitText(string text)
        {
            DateTimeFormatInfo dtfi = GetDateTimeFormat();
            DateTime date;
            // && binds tighter than ||, so the exact parse against CustomFormat is tried only in
            // Custom format, and the general parse with the same format info is the fallback. Text
            // that fits neither leaves Value unchanged and raises no error.
            if (Format == RibbonDateFormat.Custom && CustomFormat.Length > 0
                && DateTime.TryParseExact(text.Trim(), CustomFormat, dtfi, DateTimeStyles.AllowWhiteSpaces, out date)
                || DateTime.TryParse(text, dtfi, DateTimeStyles.AllowWhiteSpaces, out date))
                Value = date.Date;
        }

        /// <summary>
        /// The item's own handlers run before the ribbon-level event.
        /// </summary>
        internal void RaiseFocus(bool got)
        {
            ((EventHandler)Handlers[got ? EventGotFocus : EventLostFocus])?.Invoke(this, EventArgs.Empty);
            PerformRibbonEvent(got ? RibbonEventType.GotFocus : RibbonEventType.LostFocus);
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the date picker from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            // The defaults read here match those Save omits, so an attribute left out on save
            // reads back as the same value.
            Label = XmlUtil.Read(node, "label", string.Empty);
            LabelWidth = XmlUtil.Read(node, "labelWidth", -1);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 80);
            string format = XmlUtil.Read(node, "format", string.Empty);
            // Enum.Parse needs an exact member name and throws on any other text.
            Format = format.Length > 0 ? (RibbonDateFormat)Enum.Parse(typeof(RibbonDateFormat), format) : RibbonDateFormat.ShortDate;
            CustomFormat = XmlUtil.Read(node, "customFormat", string.Empty);
            string value = XmlUtil.Read(node, "value", string.Empty);
            // With no value attribute the date keeps its current value, which is today for a new
            // picker.
            if (value.Length > 0)
                Value = DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Saves the date picker to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("datePicker");
            SaveImpl(writer);
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "labelWidth", LabelWidth, -1);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 80);
            // The format is written only when it is not ShortDate, which is Load's default for a
            // missing attribute.
            if (Format != RibbonDateFormat.ShortDate)
                writer.WriteAttributeString("format", Format.ToString());
            XmlUtil.Write(writer, "customFormat", CustomFormat, string.Empty);
            // The date is always written as yyyy-MM-dd in the invariant culture, so Load reads it
            // back the same way under any current culture.
            writer.WriteAttributeString("value", Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the date (its time of day is dropped).
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonDatePicker.Value", "Gets or sets the date value.")]
        public DateTime Value
        {
            get { return Settings.Value; }
            set
            {
                // The time is dropped before comparing, so setting the same day at another hour
                // raises no ValueChanged.
                value = value.Date;
                if (value != Settings.Value)
                {
                    // The settings re-apply the value to every copy before the handlers run, so
                    // handlers see the new date already shown.
                    Settings.Value = value;
                    ((EventHandler)Handlers[EventValueChanged])?.Invoke(this, EventArgs.Empty);
                    PerformRibbonEvent(RibbonEventType.ValueChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date format of the shown value.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonDatePicker.Format", "Gets or sets the date format.")]
        [DefaultValue(RibbonDateFormat.ShortDate)]
        public RibbonDateFormat Format
        {
            get { return Settings.Format; }
            set { Settings.Format = value; }
        }

        /// <summary>
        /// Gets or sets the .NET format string used when <see cref="Format"/> is Custom.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonDatePicker.CustomFormat", "Gets or sets the custom date format string.")]
        [DefaultValue("")]
        public string CustomFormat
        {
            get { return Settings.CustomFormat; }
            // Null is stored as empty, so the Length checks in FormatValue and CommitText always
            // have a string.
            set { Settings.CustomFormat = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the label shown before the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonDatePicker.Label", "Gets or sets the label of the date picker.")]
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
        [C1Description("RibbonDatePicker.LabelWidth", "Gets or sets the width of the label.")]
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
        [C1Description("RibbonDatePicker.TextAreaWidth", "Gets or sets the width of the text area.")]
        [DefaultValue(80)]
        public int TextAreaWidth
        {
            get { return Settings.TextAreaWidth; }
            set { Settings.TextAreaWidth = value; }
        }

        #endregion

        #region Events

        private EventHandlerList Handlers
        {
            // Handlers live in the shared settings, so a handler attached through any copy fires
            // for a change made through any copy.
            get { return Settings.Handlers; }
        }

        /// <summary>Occurs when the date changes.</summary>
        public event EventHandler ValueChanged { add { Handlers.AddHandler(EventValueChanged, value); } remove { Handlers.RemoveHandler(EventValueChanged, value); } }

        /// <summary>Occurs before the date is formatted or parsed: a handler may change the date/time format.</summary>
        public event EventHandler<PrepareDateTimeFormatEventArgs> PrepareDateTimeFormat { add { Handlers.AddHandler(EventPrepareDateTimeFormat, value); } remove { Handlers.RemoveHandler(EventPrepareDateTimeFormat, value); } }

        /// <summary>Occurs when the box gets the keyboard focus.</summary>
        public event EventHandler GotFocus { add { Handlers.AddHandler(EventGotFocus, value); } remove { Handlers.RemoveHandler(EventGotFocus, value); } }

        /// <summary>Occurs when the box loses the keyboard focus.</summary>
        public event EventHandler LostFocus { add { Handlers.AddHandler(EventLostFocus, value); } remove { Handlers.RemoveHandler(EventLostFocus, value); } }

        #endregion

        private DateSettings Settings
        {
            get { return (DateSettings)SharedItem; }
        }

        /// <summary>
        /// The date, format and box settings shared by the copies of the date picker.
        /// </summary>
        private class DateSettings : EditorSettings
        {
            /// <summary>
            /// New settings start at the date of the day they are created.
            /// </summary>
            private DateTime _value = DateTime.Today;
            private RibbonDateFormat _format = RibbonDateFormat.ShortDate;
            private string _customFormat = string.Empty;

            internal DateSettings(CalendarRibbonItem firstElement)
                : base(firstElement)
            {
            }

            /// <summary>
            /// 80 matches TextAreaWidth's DefaultValue and the XML default.
            /// </summary>
            protected override int DefaultTextAreaWidth => 80;

            internal override void ApplyTo(XRibbonElement element)
            {
                base.ApplyTo(element);
                CalendarRibbonItem box = (CalendarRibbonItem)element;
                box.Label = Label;
                box.SetLabelWidth(LabelWidth);
                box.EditWidth = TextAreaWidth;
                if (SyncElements.Count > 0) // not while the first element is added: the item has no settings yet
                    box.ShowValue();
            }

            /// <summary>
            /// Each setter re-applies all settings to every element, so all copies redisplay
            /// together.
            /// </summary>
            internal DateTime Value { get { return _value; } set { _value = value; ApplyAll(); } }

            internal RibbonDateFormat Format { get { return _format; } set { _format = value; ApplyAll(); } }

            internal string CustomFormat { get { return _customFormat; } set { _customFormat = value; ApplyAll(); } }
        }
    }
}
