using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a numeric box with up/down buttons in a ribbon group, toolbar, menu or status bar: its value stays
    /// between <see cref="Minimum"/> and <see cref="Maximum"/> and is shown in the chosen number format.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    public class RibbonNumericBox : RibbonItem, ISpinEditorOwner
    {
        private static readonly object EventValueChanged = new object();
        private static readonly object EventSpinButtonClick = new object();
        private static readonly object EventPrepareNumberFormat = new object();
        private static readonly object EventGotFocus = new object();
        private static readonly object EventLostFocus = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonNumericBox"/> class.
        /// </summary>
        public RibbonNumericBox()
        {
        }

        internal override void CreateXRibbonElement()
        {
            XRibbonElement = new SpinEditor(this);
        }

        internal override void CreateSharedItem()
        {
            SharedItem = new NumericSettings((SpinEditor)XRibbonElement);
            // ApplyTo does not show the value while the first element is being added. The first
            // copy shows it here, once the settings are assigned.
            SpinEditorElement.ShowValue();
        }

        /// <summary>
        /// Sets the default label of a numeric box added by the designer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Label = Strings.MiscStrings.NumericBox;
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.NumericBox;
        }

        internal override string GetButtonText()
        {
            return Label;
        }

        /// <summary>
        /// The element of this copy of the numeric box.
        /// </summary>
        internal SpinEditor SpinEditorElement
        {
            get { return (SpinEditor)XRibbonElement; }
        }

        #region ISpinEditorOwner

        void ISpinEditorOwner.Spin(int delta)
        {
            SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(delta);
            ((EventHandler<SpinButtonClickEventArgs>)Handlers[EventSpinButtonClick])?.Invoke(this, e);
            // A handler that sets Handled does the stepping itself. Otherwise the value moves by
            // delta steps and stays in range: 98 + 1 × 5 becomes 100 when the maximum is 100.
            if (!e.Handled)
                Value = Clamp(Value + delta * Increment);
        }

        void ISpinEditorOwner.CommitText(string text)
        {
            decimal value;
            // Text that does not parse leaves the value unchanged; text that parses is clamped, so
            // 500 typed into a 0..100 box gives 100.
            if (TryParse(text, out value))
                Value = Clamp(value);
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

        #region Formatting

        private NumberFormatInfo GetNumberFormat()
        {
            // A fresh clone on each call, so a PrepareNumberFormat handler can change it without
            // touching the thread's culture. Its changes apply only to this format or parse.
            NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
            ((EventHandler<PrepareNumberFormatEventArgs>)Handlers[EventPrepareNumberFormat])?.Invoke(this, new PrepareNumberFormatEventArgs(nfi));
            return nfi;
        }

        /// <summary>
        /// Gets the value as the box shows it in the current format.
        /// </summary>
        internal string FormatValue(decimal value)
        {
            NumberFormatInfo nfi = GetNumberFormat();
            string places = DecimalPlaces.ToString(CultureInfo.InvariantCulture);
            switch (StandardFormat)
            {
                case RibbonNumberFormat.Currency: return value.ToString("C" + places, nfi);
                case RibbonNumberFormat.Scientific: return value.ToString("E" + places, nfi);
                case RibbonNumberFormat.FixedPoint: return value.ToString("F" + places, nfi);
                // "G" ignores DecimalPlaces.
                case RibbonNumberFormat.General: return value.ToString("G", nfi);
                case RibbonNumberFormat.Number: return value.ToString("N" + places, nfi);
                case RibbonNumberFormat.Percent: return value.ToString("P" + places, nfi);
                // The fraction is dropped toward zero, so 255.7 shows "FF". A negative value shows
                // its 16-digit two's complement, which TryParse reads back as the same long.
                case RibbonNumberFormat.Hexadecimal: return ((long)value).ToString("X", nfi);
                case RibbonNumberFormat.Custom: return value.ToString(CustomFormat, nfi);
                // decimal.Round rounds a midpoint to even first, so with 2 places 2.345 shows as
                // 2.34 and 2.355 as 2.36.
                default: return decimal.Round(value, DecimalPlaces).ToString("F" + places, nfi);
            }
        }

        /// <summary>
        /// Parses a typed text in the current format (a percent is divided by 100).
        /// </summary>
        internal bool TryParse(string text, out decimal value)
        {
            NumberFormatInfo nfi = GetNumberFormat();
            text = text.Trim();
            if (StandardFormat == RibbonNumberFormat.Hexadecimal)
            {
                long hex;
                // HexNumber accepts hex digits only, with no "0x" prefix and no sign. On failure
                // the value is 0 and false is returned.
                bool ok = long.TryParse(text, NumberStyles.HexNumber, nfi, out hex);
                value = hex;
                return ok;
            }
            bool percent = StandardFormat == RibbonNumberFormat.Percent;
            if (percent)
                text = text.Replace(nfi.PercentSymbol, string.Empty).Trim();
            // NumberStyles.Any also accepts currency symbols, group separators, exponents and
            // parentheses in any format.
            if (!decimal.TryParse(text, NumberStyles.Any, nfi, out value))
                return false;
            if (percent)
                value /= 100;
            return true;
        }

        private decimal Clamp(decimal value)
        {
            return value < Minimum ? Minimum : value > Maximum ? Maximum : value;
        }

        #endregion

        #region XML

        /// <summary>
        /// Loads the numeric box from XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.Load(node, rc);
            Label = XmlUtil.Read(node, "label", string.Empty);
            TextAreaWidth = XmlUtil.Read(node, "textAreaWidth", 60);
            ReadOnly = XmlUtil.Read(node, "readOnly", false);
            string format = XmlUtil.Read(node, "standardFormat", string.Empty);
            // The format is stored by enum name, and Enum.Parse throws on a name it does not know,
            // so renaming a member makes older XML fail to load.
            StandardFormat = format.Length > 0 ? (RibbonNumberFormat)Enum.Parse(typeof(RibbonNumberFormat), format) : RibbonNumberFormat.Decimal;
            CustomFormat = XmlUtil.Read(node, "customFormat", string.Empty);
            DecimalPlaces = XmlUtil.Read(node, "decimalPlaces", 0);
            // Value is read last because its setter clamps to the range. Set before the range, a
            // saved 500 with maximum 1000 would be cut to the default maximum 100.
            Maximum = ReadDecimal(node, "maximum", 100);
            Minimum = ReadDecimal(node, "minimum", 0);
            Increment = ReadDecimal(node, "increment", 1);
            Value = ReadDecimal(node, "value", 0);
        }

        private static decimal ReadDecimal(XmlNode node, string name, decimal defaultValue)
        {
            string s = XmlUtil.Read(node, name, string.Empty);
            // Invariant culture, so a file written under one culture loads under another. A
            // malformed number throws FormatException.
            return s.Length > 0 ? decimal.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        }

        private static void WriteDecimal(XmlWriter writer, string name, decimal value, decimal defaultValue)
        {
            // The defaults must match those ReadDecimal is given in Load, or an omitted attribute
            // would load as a different value.
            if (value != defaultValue)
                writer.WriteAttributeString(name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Saves the numeric box to XML.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("numericBox");
            SaveImpl(writer);
            XmlUtil.Write(writer, "label", Label, string.Empty);
            XmlUtil.Write(writer, "textAreaWidth", TextAreaWidth, 60);
            XmlUtil.Write(writer, "readOnly", ReadOnly, false);
            // Written only when not Decimal, the value Load uses when the attribute is absent.
            if (StandardFormat != RibbonNumberFormat.Decimal)
                writer.WriteAttributeString("standardFormat", StandardFormat.ToString());
            XmlUtil.Write(writer, "customFormat", CustomFormat, string.Empty);
            XmlUtil.Write(writer, "decimalPlaces", DecimalPlaces, 0);
            WriteDecimal(writer, "maximum", Maximum, 100);
            WriteDecimal(writer, "minimum", Minimum, 0);
            WriteDecimal(writer, "increment", Increment, 1);
            WriteDecimal(writer, "value", Value, 0);
            writer.WriteEndElement();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the value, kept between <see cref="Minimum"/> and <see cref="Maximum"/>.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Value", "Gets or sets the value of the numeric box.")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Value
        {
            get { return Settings.Value; }
            set
            {
                // The value is clamped before the comparison. ValueChanged is raised only on a
                // real change, after every copy has been updated, so handlers see the new value.
                value = Clamp(value);
                if (value != Settings.Value)
                {
                    Settings.Value = value;
                    ((EventHandler)Handlers[EventValueChanged])?.Invoke(this, EventArgs.Empty);
                    PerformRibbonEvent(RibbonEventType.ValueChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the least value; the maximum and the value are raised to it when below.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Minimum", "Gets or sets the minimum value.")]
        [DefaultValue(typeof(decimal), "0")]
        public decimal Minimum
        {
            get { return Settings.Minimum; }
            set
            {
                Settings.Minimum = value;
                // Going through the Maximum setter keeps the range ordered: a minimum of 150 with
                // maximum 100 makes the maximum 150.
                if (Maximum < value)
                    Maximum = value;
                // Re-assigning the value clamps it into the new range, raising ValueChanged if it
                // moves.
                Value = Value;
            }
        }

        /// <summary>
        /// Gets or sets the greatest value; the minimum and the value are lowered to it when above.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Maximum", "Gets or sets the maximum value.")]
        [DefaultValue(typeof(decimal), "100")]
        public decimal Maximum
        {
            get { return Settings.Maximum; }
            set
            {
                Settings.Maximum = value;
                if (Minimum > value)
                    Minimum = value;
                // Same as in Minimum: a maximum below the minimum lowers the minimum, then the
                // value is re-clamped.
                Value = Value;
            }
        }

        /// <summary>
        /// Gets or sets the step of the up/down buttons and keys.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.Increment", "Gets or sets the amount added or subtracted by the spin buttons.")]
        [DefaultValue(typeof(decimal), "1")]
        public decimal Increment
        {
            get { return Settings.Increment; }
            // Not checked: a zero increment makes the buttons do nothing, and a negative one
            // reverses them.
            set { Settings.Increment = value; }
        }

        /// <summary>
        /// Gets or sets the number format of the shown value.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.StandardFormat", "Gets or sets the standard number format.")]
        [DefaultValue(RibbonNumberFormat.Decimal)]
        public RibbonNumberFormat StandardFormat
        {
            get { return Settings.Format; }
            set { Settings.Format = value; }
        }

        /// <summary>
        /// Gets or sets the .NET format string used when <see cref="StandardFormat"/> is Custom.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.CustomFormat", "Gets or sets the custom number format string.")]
        [DefaultValue("")]
        public string CustomFormat
        {
            get { return Settings.CustomFormat; }
            set { Settings.CustomFormat = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the number of decimal places shown.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.DecimalPlaces", "Gets or sets the number of decimal places to display.")]
        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get { return Settings.DecimalPlaces; }
            // Kept in 0..28, the range decimal.Round accepts. Outside it, formatting would throw
            // ArgumentOutOfRangeException.
            set { Settings.DecimalPlaces = Math.Max(0, Math.Min(28, value)); }
        }

        /// <summary>
        /// Gets or sets the label shown before the box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonNumericBox.Label", "Gets or sets the label of the numeric box.")]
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
        [C1Description("RibbonNumericBox.TextAreaWidth", "Gets or sets the width of the text area.")]
        [DefaultValue(60)]
        public int TextAreaWidth
        {
            get { return Settings.TextAreaWidth; }
            set { Settings.TextAreaWidth = value; }
        }

        /// <summary>
        /// Gets or sets whether the value can be changed neither by typing nor by the buttons.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("RibbonNumericBox.ReadOnly", "Gets or sets whether the value is read-only.")]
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

        /// <summary>Occurs when the value changes.</summary>
        public event EventHandler ValueChanged { add { Handlers.AddHandler(EventValueChanged, value); } remove { Handlers.RemoveHandler(EventValueChanged, value); } }

        /// <summary>Occurs when an up/down button or key is pressed; a handler may set Handled to step the value itself.</summary>
        public event EventHandler<SpinButtonClickEventArgs> SpinButtonClick { add { Handlers.AddHandler(EventSpinButtonClick, value); } remove { Handlers.RemoveHandler(EventSpinButtonClick, value); } }

        /// <summary>Occurs before the value is formatted or parsed: a handler may change the number format.</summary>
        public event EventHandler<PrepareNumberFormatEventArgs> PrepareNumberFormat { add { Handlers.AddHandler(EventPrepareNumberFormat, value); } remove { Handlers.RemoveHandler(EventPrepareNumberFormat, value); } }

        /// <summary>Occurs when the box gets the keyboard focus.</summary>
        public event EventHandler GotFocus { add { Handlers.AddHandler(EventGotFocus, value); } remove { Handlers.RemoveHandler(EventGotFocus, value); } }

        /// <summary>Occurs when the box loses the keyboard focus.</summary>
        public event EventHandler LostFocus { add { Handlers.AddHandler(EventLostFocus, value); } remove { Handlers.RemoveHandler(EventLostFocus, value); } }

        #endregion

        private NumericSettings Settings
        {
            get { return (NumericSettings)SharedItem; }
        }

        /// <summary>
        /// The value, range, format and box settings shared by the copies of the numeric box; a change shows the
        /// value again in every copy.
        /// </summary>
        private class NumericSettings : EditorSettings
        {
            private decimal _value;
            private decimal _minimum;
            private decimal _maximum = 100;
            private RibbonNumberFormat _format = RibbonNumberFormat.Decimal;
            private string _customFormat = string.Empty;
            private int _decimalPlaces;

            internal NumericSettings(SpinEditor firstElement)
                : base(firstElement)
            {
            }

            /// <summary>
            /// Matches the default of 60 used by TextAreaWidth's DefaultValue and by Load and Save.
            /// </summary>
            protected override int DefaultTextAreaWidth => 60;

            internal decimal Increment { get; set; } = 1;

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

            internal decimal Value { get { return _value; } set { _value = value; ApplyAll(); } }

            /// <summary>
            /// Minimum and Maximum do not refresh the copies; the public setters refresh through
            /// Value when it changes.
            /// </summary>
            internal decimal Minimum { get { return _minimum; } set { _minimum = value; } }

            internal decimal Maximum { get { return _maximum; } set { _maximum = value; } }

            internal RibbonNumberFormat Format { get { return _format; } set { _format = value; ApplyAll(); } }

            internal string CustomFormat { get { return _customFormat; } set { _customFormat = value; ApplyAll(); } }

            internal int DecimalPlaces { get { return _decimalPlaces; } set { _decimalPlaces = value; ApplyAll(); } }
        }
    }
}
