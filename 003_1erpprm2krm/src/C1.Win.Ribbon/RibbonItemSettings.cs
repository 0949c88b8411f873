using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Settings of a ribbon item kept in sync between its copies (the item in its group, in the QAT, in a popup),
    /// with the key tip and the drop-down alignment on top of those of <see cref="SharedItem"/>.
    /// A derived class applies its own values to an element in <see cref="ApplyTo"/>.
    /// </summary>
    internal class RibbonItemSettings : SharedItem
    {
        private string _keyTip = string.Empty;
        private DropDownAlignment _dropDownAlign = DropDownAlignment.Default;

        internal RibbonItemSettings(XRibbonElement firstElement)
            : base(firstElement)
        {
        }

        internal override void AddElement(XRibbonElement element)
        {
            // The new element gets the current values before it joins the synced elements.
            ApplyTo(element);
            base.AddElement(element);
        }

        /// <summary>
        /// Gives a new copy's element the current values.
        /// </summary>
        internal virtual void ApplyTo(XRibbonElement element)
        {
            element.KeyTipText = _keyTip;
            XRibbonDropDownBase dropDown = element as XRibbonDropDownBase;
            if (dropDown != null)
                dropDown.DropDownAlignment = _dropDownAlign;
        }

        /// <summary>
        /// The key tip (upper case).
        /// </summary>
        internal string KeyTip
        {
            get { return _keyTip; }
            set
            {
                // Null becomes empty and the text is upper-cased before the comparison, so setting
                // "f" after "F" is no change.
                value = value == null ? string.Empty : value.ToUpper(CultureInfo.CurrentCulture);
                if (_keyTip != value)
                {
                    _keyTip = value;
                    // Every copy, including one in the QAT or a popup, shows the new key tip.
                    foreach (XRibbonElement el in SyncElements)
                        el.KeyTipText = value;
                }
            }
        }

        /// <summary>
        /// Where the drop-down opens relative to the item.
        /// </summary>
        internal DropDownAlignment DropDownAlign
        {
            get { return _dropDownAlign; }
            set
            {
                // Only elements that are drop-downs take the alignment; other copies are skipped.
                if (_dropDownAlign != value)
                {
                    _dropDownAlign = value;
                    foreach (XRibbonElement el in SyncElements)
                    {
                        XRibbonDropDownBase dropDown = el as XRibbonDropDownBase;
                        if (dropDown != null)
                            dropDown.DropDownAlignment = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The settings that the copies of an editor item (text box, combo box, numeric box, date and time picker)
    /// share besides their value: the label, the widths of the label and of the text area, the read-only state and
    /// the event handlers. A change is applied to every copy.
    /// </summary>
    internal abstract class EditorSettings : RibbonItemSettings
    {
        private string _label = string.Empty;
        private int _labelWidth = -1;
        /// <summary>
        /// Null until set, so the getter falls back to the derived class's default.
        /// </summary>
        private int? _textAreaWidth;
        private bool _readOnly;

        internal EditorSettings(XRibbonElement firstElement)
            : base(firstElement)
        {
        }

        // the width of the text area until one is set (read as the base adds the first element)
        protected abstract int DefaultTextAreaWidth { get; }

        /// <summary>
        /// One list for all copies: a handler attached through any copy is raised for every copy.
        /// </summary>
        internal EventHandlerList Handlers { get; } = new EventHandlerList();

        /// <summary>
        /// Every setter calls this even when the value is unchanged, so each copy is refreshed.
        /// </summary>
        protected void ApplyAll()
        {
            foreach (XRibbonElement el in SyncElements)
                ApplyTo(el);
        }

        internal string Label { get { return _label; } set { _label = value; ApplyAll(); } }

        internal int LabelWidth { get { return _labelWidth; } set { _labelWidth = value; ApplyAll(); } }

        internal int TextAreaWidth { get { return _textAreaWidth ?? DefaultTextAreaWidth; } set { _textAreaWidth = value; ApplyAll(); } }

        internal bool ReadOnly { get { return _readOnly; } set { _readOnly = value; ApplyAll(); } }
    }
}
