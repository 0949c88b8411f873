/*
 * Builds a label, a bordered panel and an edit box, and routes the inner TextBox's text, key and
 * focus events to the owning RibbonTextBox, which keeps its copies in step and raises the public
 * events. The text the box held when it got the focus is kept as a baseline: Enter and leaving the
 * box raise ChangeCommitted only when the text differs from it, and Escape puts it back. Text
 * written by code is flagged so it is not mistaken for typing. The styling methods pick sizes by
 * placement (QAT, status bar, group) and colors by enabled, focused and hot state.
 */
using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The element of a ribbon text box: a label and a framed edit box. Typing changes the text at once; Enter or
    /// leaving the box commits it, Escape restores the text the box had when it got the focus.
    /// </summary>
    internal class RibbonTextBoxElement : XRibbonElement, IFocusableItem
    {
        private AccessibleWrapperElement _label;
        private HoverRowPanel _boxPanel;
        private EditBoxElement _editBox;
        private int _labelWidth = -1;
        /// <summary>
        /// Baseline compared by Commit and by Escape; it is reset after each commit or cancel.
        /// </summary>
        private string _textOnFocus = string.Empty;
        private bool _hasTextFocus;
        /// <summary>
        /// True while the Text setter writes, so OnEditBoxTextChanged ignores the change. Without
        /// it, OnTextTyped writing into the other copies would make each copy report typing again,
        /// raising TextChanged repeatedly and recursing.
        /// </summary>
        private bool _suppressTextEvents;

        internal RibbonTextBoxElement(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            _label = new AccessibleWrapperElement(null);
            _editBox = new EditBoxElement(this);
            _boxPanel = new HoverRowPanel(this);
            Children.Add(_label);
            Children.Add(_boxPanel);
            _boxPanel.Children.Add(_editBox);
            // Hidden until the Label setter gets non-empty text.
            _label.Visible = false;

            TextBox textBox = _editBox.TextBox;
            textBox.TextChanged += OnEditBoxTextChanged;
            textBox.KeyDown += OnEditBoxKeyDown;
            textBox.KeyPress += OnEditBoxKeyPress;
            textBox.GotFocus += OnEditBoxGotFocus;
            // Every handler forwards to the owning RibbonTextBox, which fans changes out to the
            // other copies.
            textBox.LostFocus += OnEditBoxLostFocus;
        }

        bool IFocusableItem.Focused
        {
            get { return _hasTextFocus; }
        }

        RibbonItem IFocusableItem.RibbonItem
        {
            get { return (RibbonItem)RibbonItem; }
        }

        public override bool CanBeAddedToQat
        {
            get { return true; }
        }

        private RibbonTextBox Owner
        {
            get { return (RibbonTextBox)RibbonItem; }
        }

        internal TextBox EditBox
        {
            get { return _editBox.TextBox; }
        }

        internal string Text
        {
            get { return EditBox.Text; }
            set
            {
                _suppressTextEvents = true;
                EditBox.Text = value;
                _suppressTextEvents = false;
            }
        }

        internal string Label
        {
            get { return _label.Text ?? string.Empty; }
            set
            {
                _label.Text = value;
                // An empty label is hidden, so only the box takes space.
                _label.Visible = value.Length > 0;
                WidthLayoutIsDirty();
            }
        }

        /// <summary>The width of the label in logical pixels (-1: as wide as its text).</summary>
        internal int LabelWidth
        {
            get { return _labelWidth; }
            set
            {
                _labelWidth = value;
                // A negative width makes the label size to its text; otherwise the logical width
                // is converted with LogicalToDeviceUnits.
                if (value < 0)
                    _label.AutoWidth = true;
                else
                    _label.Width = RibbonItem.LogicalToDeviceUnits(value);
                WidthLayoutIsDirty();
            }
        }

        /// <summary>The width of the edit box in logical pixels.</summary>
        internal int EditWidth
        {
            get { return _editBox.MaxWidth; }
            set { _editBox.MaxWidth = value; }
        }

        internal string CueText
        {
            get { return _editBox.CueText; }
            set { _editBox.CueText = value; }
        }

        internal bool ReadOnly
        {
            get { return _editBox.ReadOnly; }
            set { _editBox.ReadOnly = value; }
        }

        internal override string GetPlainText()
        {
            return Label;
        }

        protected override AccessibleRole AccRole
        {
            get { return AccessibleRole.Text; }
        }

        /// <summary>A key tip or Enter puts the caret in the box with its text selected.</summary>
        internal override void HandleActivation()
        {
            if (IsEnabled)
                _editBox.FocusAndSelectAll();
        }

        private void OnEditBoxTextChanged(object sender, EventArgs e)
        {
            if (_suppressTextEvents)
                return;
            Owner.OnTextTyped(this);
        }

        private void OnEditBoxKeyDown(object sender, KeyEventArgs e)
        {
            // The application's handlers run first; if one sets Handled, or a modifier is held
            // (such as Shift+Enter), the element leaves the key alone.
            Owner.HandleKeyDownForFilter(e);
            if (e.Handled || e.Modifiers != Keys.None)
                return;
            if (e.KeyCode == Keys.Return)
            {
                Commit();
                ReleaseKeyboard();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // SetTextAndRaise writes through the suppressed setter and raises TextChanged and
                // ChangeCanceled. Moving the baseline to the restored text means the LostFocus
                // caused by ReleaseKeyboard commits nothing. Example: focus with "abc", type
                // "abcd", press Escape: "abc" is back and no ChangeCommitted is raised.
                if (EditBox.Text != _textOnFocus)
                    Owner.SetTextAndRaise(_textOnFocus, true);
                _textOnFocus = EditBox.Text;
                ReleaseKeyboard();
                e.Handled = true;
            }
        }

        private void OnEditBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            Owner.HandleKeyPressForFilter(e);
            // KeyDown already handled these keys; marking the characters handled keeps the TextBox
            // from receiving them.
            if (e.KeyChar == '\r' || e.KeyChar == '\u001b')
                e.Handled = true;
        }

        private void OnEditBoxGotFocus(object sender, EventArgs e)
        {
            _hasTextFocus = true;
            // Captures the baseline for Commit and Escape.
            _textOnFocus = EditBox.Text;
            Invalidate();
            Owner.RaiseGotFocus();
        }

        private void OnEditBoxLostFocus(object sender, EventArgs e)
        {
            // Runs the commit and the LostFocus event only once per focus.
            if (!_hasTextFocus)
                return;
            // Leaving the box commits, and this happens before the focus flag is cleared.
            Commit();
            _hasTextFocus = false;
            Invalidate();
            Owner.RaiseLostFocus();
        }

        private void Commit()
        {
            // Updating the baseline keeps a second Commit from raising again. Example: focus on
            // "a", type "ab", press Enter: ChangeCommitted is raised and the baseline becomes
            // "ab". ReleaseKeyboard then triggers LostFocus, whose Commit finds no change.
            if (EditBox.Text != _textOnFocus)
            {
                _textOnFocus = EditBox.Text;
                Owner.RaiseChangeCommitted();
            }
        }

        // gives the keyboard back to the control that had it before the ribbon
        private void ReleaseKeyboard()
        {
            // Gives the focus back to the control the ribbon recorded if it can take it; otherwise
            // the host's form gets it.
            Control previous = RibbonControl?.PreviousFocus;
            if (previous != null && previous.CanFocus)
                previous.Focus();
            else
                HostControl?.FindForm()?.Focus();
        }

        internal override void ApplyStyle(XStyleSet styleSet)
        {
            RibbonStyle rs = styleSet.CurrentRibbonStyle;
            Style = styleSet[XComboEditStyles.ComboEdit];
            // The row height depends on placement: QAT height, then status bar height, otherwise
            // the small item height.
            StyleConst height = IsInQat ? StyleConst.QatItemHeight : IsStatusBarItem ? StyleConst.StatusBarHeight : StyleConst.SmallItemHeight;
            Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[height]);
            if (IsInQat)
                _label.Style = styleSet[XQatStyles.QatText];
            else
                _label.Style = styleSet[IsStatusBarItem ? XCommonStyles.OuterText : XCommonStyles.NormalText];
            // The label's height is the text row height grown by its style.
            _label.Height = _label.Style.InflateHeight(styleSet.TextRowHeight);
            _boxPanel.Style = styleSet[XComboEditStyles.TextBoxPanel];
            // The panel fills the element's full height.
            _boxPanel.Height = Height;
            _editBox.Style = styleSet[XComboEditStyles.BoxText];
            // The base call comes last, after the child styles are assigned.
            base.ApplyStyle(styleSet);
        }

        protected override bool UpdateStyle(DynamicStyle style, Element element)
        {
            StyleColorSet colors = ((XStyleSet)style.Owner).CurrentRibbonStyle.ColorSet;
            switch (style.Name)
            {
                case "TextBoxPanel":
                    style.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                    if (!IsEnabled)
                    {
                        style.BorderBrush = colors.GetBrush(StyleColor.BoxDisabledBorder);
                        style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxDisabledBackground);
                        return true;
                    }
                    // Border priority: focused, then hot, then normal.
                    style.BorderBrush = colors.GetBrush(_hasTextFocus ? StyleColor.BoxFocusedBorder : _boxPanel.IsHot ? StyleColor.BoxHotBorder : StyleColor.BoxBorder);
                    style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxBackground);
                    return true;
                case "BoxText":
                    style.ForeColor = colors[IsEnabled ? StyleColor.BoxText : StyleColor.BoxDisabledText];
                    style.BackBrushProvider = colors.CreateProvider(IsEnabled ? StyleColor.BoxBackground : StyleColor.BoxDisabledBackground);
                    return true;
                case "NormalText":
                    style.ForeColor = colors[IsEnabled ? StyleColor.Text : StyleColor.DisabledText];
                    return true;
                case "OuterText":
                    style.ForeColor = colors[IsEnabled ? StyleColor.StatusBarText : StyleColor.StatusBarDisabledText];
                    return true;
                case "QatText":
                    style.ForeColor = colors[IsEnabled ? StyleColor.FormItemText : StyleColor.FormItemDisabledText];
                    return true;
            }
            // Style names not handled here go to the base.
            return base.UpdateStyle(style, element);
        }
    }
}
