using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The element of a text label in the ribbon, a menu or the status bar: one line of text whose width stays
    /// between a minimum and a maximum (the status bar narrows it further when it runs out of room).
    /// </summary>
    internal class RibbonItemElement : XRibbonElement
    {
        /// <summary>
        /// Set in Initialize, not in the constructor, so it exists before ApplyStyle assigns its
        /// style.
        /// </summary>
        private LabelText _text;
        private int _minWidth;
        private int _maxWidth;

        internal RibbonItemElement(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            _text = new LabelText(this);
            Children.Add(_text);
        }

        /// <summary>Gets the text part (the name the callers use).</summary>
        internal LabelText HasCustomImage => _text;

        /// <summary>Gets or sets the text.</summary>
        internal string Text
        {
            // Callers never get null, even while the label has no text.
            get => _text.Text ?? string.Empty;
            set
            {
                // Assigning the same text again does not mark the width layout dirty.
                if (_text.Text != value)
                {
                    _text.Text = value;
                    WidthLayoutIsDirty();
                }
            }
        }

        /// <summary>Gets or sets the least width of the text, in logical units (0: none).</summary>
        internal int MinWidth
        {
            get => _minWidth;
            set
            {
                _minWidth = value;
                // A set maximum is raised so it is never below the minimum: with a maximum of 50,
                // a minimum of 80 makes both 80. A maximum of 0 means no limit and is left alone.
                if (_maxWidth > 0 && _maxWidth < value)
                    _maxWidth = value;
                UpdateWidths();
            }
        }

        /// <summary>Gets or sets the most width of the text, in logical units (0: none).</summary>
        internal int MaxWidth
        {
            get => _maxWidth;
            set
            {
                _maxWidth = value;
                // Same rule the other way: a maximum of 30 lowers a minimum of 50 to 30. Setting 0
                // removes the limit and leaves the minimum as it is.
                if (value > 0 && _minWidth > value)
                    _minWidth = value;
                UpdateWidths();
            }
        }

        private void UpdateWidths()
        {
            // 0 stays 0 ("no bound") and is not scaled; other values are converted to device units
            // at the current DPI.
            _text.MinWidth = _minWidth > 0 ? RibbonItem.LogicalToDeviceUnits(_minWidth) : 0;
            _text.MaxWidth = _maxWidth > 0 ? RibbonItem.LogicalToDeviceUnits(_maxWidth) : 0;
            // The status bar's limit is dropped, so the text is measured again with only the new
            // bounds.
            _text.TextWidthLimit = 0;
            WidthLayoutIsDirty();
        }

        internal override string GetPlainText() => Text;

        public override bool CanBeAddedToQat => false;

        protected override AccessibleRole AccRole => AccessibleRole.StaticText;

        protected override string AccDefaultAction => string.Empty;

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // The logical widths are converted again at the new DPI.
            UpdateWidths();
        }

        internal override void ApplyStyle(XStyleSet styleSet)
        {
            RibbonStyle rs = styleSet.CurrentRibbonStyle;
            Style = styleSet[XCommonStyles.SpreadContents];
            // Inside a menu panel the label takes the menu label style; elsewhere it takes the
            // normal text style.
            _text.Style = HostChildPanel != null ? styleSet[XMenuStyles.LabelText] : styleSet[XCommonStyles.NormalText];
            Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[IsStatusBarItem ? StyleConst.StatusBarHeight : StyleConst.SmallItemHeight]);
            base.ApplyStyle(styleSet);
        }

        /// <summary>
        /// The text of the label: its measured width is kept between the label's minimum and maximum and the
        /// limit <see cref="h"/> that the status bar sets; a cut text ends with an ellipsis.
        /// </summary>
        internal class LabelText : AccessibleWrapperElement
        {
            private int _limit;

            internal LabelText(object target)
                : base(target)
            {
            }

            internal int MinWidth { get; set; }

            internal int MaxWidth { get; set; }

            /// <summary>Sets the width the status bar leaves for the text (0: no limit).</summary>
            internal int TextWidthLimit
            {
                get => _limit;
                set
                {
                    if (_limit != value)
                    {
                        _limit = value;
                        SetDirty(true, true);
                    }
                }
            }

            protected override Size MeasureContent(Graphics g)
            {
                Size s = base.MeasureContent(g);
                // The order matters: the minimum is applied last, so it wins. A 200-wide text with
                // maximum 150, limit 80 and minimum 100 measures 100.
                if (MaxWidth > 0 && s.Width > MaxWidth)
                    s.Width = MaxWidth;
                if (_limit > 0 && s.Width > _limit)
                    s.Width = _limit;
                if (s.Width < MinWidth)
                    s.Width = MinWidth;
                return s;
            }
        }
    }
}
