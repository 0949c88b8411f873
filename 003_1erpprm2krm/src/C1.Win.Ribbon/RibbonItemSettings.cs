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
        internal string e
        {
            get { return _keyTip; }
            set
            {
                value = value == null ? string.Empty : value.ToUpper(CultureInfo.CurrentCulture);
                if (_keyTip != value)
                {
                    _keyTip = value;
                    foreach (XRibbonElement el in SyncElements)
                        el.KeyTipText = value;
                }
            }
        }

        /// <summary>
        /// Where the drop-down opens relative to the item.
        /// </summary>
        internal DropDownAlignment c
        {
            get { return _dropDownAlign; }
            set
            {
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
}
