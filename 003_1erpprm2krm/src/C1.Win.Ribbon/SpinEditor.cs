/*
 * Hosts the label, edit box and up/down buttons of a spin editor, and leaves all value logic to
 * the ribbon item behind it through ISpinEditorOwner. Buttons and the Up/Down keys go through the
 * private Spin, which first commits any typed text, then asks the owner to step and writes the
 * owner's text back into the box. The _hasTextFocus flag, set and cleared by the text box's focus
 * events, is shared state: ShowValue does nothing while it is set, the border takes the focused
 * colour from it, and losing focus commits the typed text. ApplyStyle picks the height and label
 * style by placement (QAT, status bar, group), and UpdateStyle colours the parts by the enabled,
 * focused and hot states.
 */
using System;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The item behind a <see cref="SpinEditor"/>: it steps its value, takes a typed text and formats its value.
    /// </summary>
    internal interface ISpinEditorOwner
    {
        /// <summary>Steps the value up (delta 1) or down (delta -1).</summary>
        void Spin(int delta);

        /// <summary>Takes the typed text as the value if it parses; the box then shows the formatted value.</summary>
        void CommitText(string text);

        /// <summary>Gets the value as the box shows it.</summary>
        string GetText();

        /// <summary>Raises the item's GotFocus (true) or LostFocus (false).</summary>
        void RaiseFocus(bool got);
    }

    /// <summary>
    /// The element of the ribbon's spin editors (numeric box, time picker): a label, an edit box and up/down buttons
    /// in one frame. The buttons (held down: repeated) and the Up/Down keys step the value; Enter or leaving the box
    /// takes the typed text, Escape shows the value again. Copy, cut, paste and clear of the edit box come here.
    /// </summary>
    internal class SpinEditor : XRibbonElement, IFocusableItem
    {
        private AccessibleWrapperElement _label;
        private HoverRowPanel _frame;
        private EditBoxElement _editBox;
        private UpDownPanel _upDown;
        private PressRepeatButton _up;
        private PressRepeatButton _down;
        private Element _upArrow;
        private Element _downArrow;
        /// <summary>
        /// True from the text box's GotFocus until its LostFocus; while true the box holds the
        /// user's text rather than the formatted value.
        /// </summary>
        private bool _hasTextFocus;

        internal SpinEditor(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Created with no text; the Label getter turns that null into an empty string.
            _label = new AccessibleWrapperElement(null);
            _frame = new HoverRowPanel(this);
            _editBox = new EditBoxElement(this);
            _upDown = new UpDownPanel(this);
            _up = new PressRepeatButton(this, "Up");
            _down = new PressRepeatButton(this, "Down");
            _upArrow = new Element();
            _downArrow = new Element();
            Children.Add(_label);
            Children.Add(_frame);
            _frame.Children.Add(_editBox);
            _frame.Children.Add(_upDown);
            // The up button is docked to the top of the panel; the down button is added after it.
            _upDown.AddChild(_up, DockStyle.Top);
            _upDown.Children.Add(_down);
            _up.Children.Add(_upArrow);
            _down.Children.Add(_downArrow);
            // Stays hidden until the Label setter gets a non-empty text.
            _label.Visible = false;
            // Both buttons go through Spin, so its enabled and read-only checks cover clicks as
            // well as keys.
            _up.Click += (s, e) => Spin(1);
            _down.Click += (s, e) => Spin(-1);

            TextBox textBox = _editBox.TextBox;
            textBox.KeyDown += OnEditBoxKeyDown;
            textBox.KeyPress += OnEditBoxKeyPress;
            textBox.GotFocus += OnEditBoxGotFocus;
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

        private ISpinEditorOwner Owner
        {
            // The item behind this element must implement ISpinEditorOwner, or this cast throws.
            get { return (ISpinEditorOwner)RibbonItem; }
        }

        internal TextBox EditBox
        {
            get { return _editBox.TextBox; }
        }

        internal string Label
        {
            get { return _label.Text ?? string.Empty; }
            set
            {
                _label.Text = value;
                // The label's width adds to the item's width, so the width layout is measured
                // again.
                _label.Visible = value.Length > 0;
                WidthLayoutIsDirty();
            }
        }

        /// <summary>The width of the edit box in logical pixels.</summary>
        internal int EditWidth
        {
            get { return _editBox.MaxWidth; }
            set { _editBox.MaxWidth = value; }
        }

        internal bool ReadOnly
        {
            get { return _editBox.ReadOnly; }
            set { _editBox.ReadOnly = value; }
        }

        /// <summary>Shows the item's value (unless the user is typing in this box).</summary>
        internal void ShowValue()
        {
            // Skipped while the user is typing so unfinished text isn't overwritten; the value is
            // shown again when the box loses focus.
            if (!_hasTextFocus)
                EditBox.Text = Owner.GetText();
        }

        internal override string GetPlainText()
        {
            return Label;
        }

        protected override AccessibleRole AccRole
        {
            get { return AccessibleRole.SpinButton; }
        }

        internal override void HandleActivation()
        {
            if (IsEnabled)
                _editBox.FocusAndSelectAll();
        }

        private void Spin(int delta)
        {
            // Disabled or read-only: neither the buttons nor the Up/Down keys change the value.
            if (!IsEnabled || ReadOnly)
                return;
            // The typed text is committed first so the step applies to it: in a short-time picker
            // holding 9:00 with "10:15" typed, Up commits 10:15 and steps to 10:16.
            if (_hasTextFocus)
                Owner.CommitText(EditBox.Text);
            Owner.Spin(delta);
            // Written directly, since ShowValue would skip it while the box has focus.
            EditBox.Text = Owner.GetText();
            // A button click moves the focus into the box, so its GotFocus handler sets
            // _hasTextFocus.
            _editBox.FocusAndSelectAll();
        }

        #region edit box

        /// <summary>Copies the selected text.</summary>
        internal void CopySelection()
        {
            // Only with a selection, since Clipboard.SetText does not accept an empty string.
            if (EditBox.SelectionLength > 0)
                Clipboard.SetText(EditBox.SelectedText);
        }

        /// <summary>Pastes the text of the clipboard over the selection.</summary>
        internal void PasteText()
        {
            // Replaces the selection, or inserts at the caret when nothing is selected.
            if (Clipboard.ContainsText())
                EditBox.SelectedText = Clipboard.GetText();
        }

        /// <summary>Deletes the selected text.</summary>
        internal void DeleteSelection()
        {
            EditBox.SelectedText = string.Empty;
        }

        private void OnEditBoxKeyDown(object sender, KeyEventArgs e)
        {
            // With any modifier (Shift+Up, Ctrl+Enter) the key is left to the text box.
            if (e.Modifiers != Keys.None)
                return;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    Spin(1);
                    break;
                case Keys.Down:
                    Spin(-1);
                    break;
                // A text the owner can't parse leaves the value as it was, so the box falls back
                // to the old formatted value.
                case Keys.Return:
                    Owner.CommitText(EditBox.Text);
                    EditBox.Text = Owner.GetText();
                    EditBox.SelectAll();
                    break;
                // Escape throws away the typing and shows the current value.
                case Keys.Escape:
                    EditBox.Text = Owner.GetText();
                    EditBox.SelectAll();
                    break;
                default:
                    // Other keys return before Handled is set, so the text box processes them.
                    return;
            }
            e.Handled = true;
        }

        private void OnEditBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter and Escape were dealt with in KeyDown; their characters are marked handled so
            // the text box doesn't act on them as well.
            if (e.KeyChar == '\r' || e.KeyChar == '\u001b')
                e.Handled = true;
        }

        private void OnEditBoxGotFocus(object sender, EventArgs e)
        {
            _hasTextFocus = true;
            // Repainted because the frame's border takes the focused colour from _hasTextFocus.
            Invalidate();
            Owner.RaiseFocus(true);
        }

        private void OnEditBoxLostFocus(object sender, EventArgs e)
        {
            // Without a matching GotFocus nothing is committed and LostFocus isn't raised.
            if (!_hasTextFocus)
                return;
            // Cleared before the commit, so a ShowValue run by the value change is not skipped;
            // the text is then set again for a text that left the value unchanged.
            _hasTextFocus = false;
            Owner.CommitText(EditBox.Text);
            EditBox.Text = Owner.GetText();
            Invalidate();
            Owner.RaiseFocus(false);
        }

        #endregion

        #region styles

        internal override void ApplyStyle(XStyleSet styleSet)
        {
            RibbonStyle rs = styleSet.CurrentRibbonStyle;
            Style = styleSet[XComboEditStyles.ComboEdit];
            // The QAT and status bar have their own item heights; anywhere else the small item
            // height applies, converted to device units.
            StyleConst height = IsInQat ? StyleConst.QatItemHeight : IsStatusBarItem ? StyleConst.StatusBarHeight : StyleConst.SmallItemHeight;
            Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[height]);
            if (IsInQat)
                _label.Style = styleSet[XQatStyles.QatText];
            else
                _label.Style = styleSet[IsStatusBarItem ? XCommonStyles.OuterText : XCommonStyles.NormalText];
            // The label is one text row high, grown by its own style.
            _label.Height = _label.Style.InflateHeight(styleSet.TextRowHeight);
            _frame.Style = styleSet[XComboEditStyles.UpDownOuterPanel];
            _frame.Height = Height;
            _editBox.Style = styleSet[XComboEditStyles.BoxText];
            _upDown.Style = styleSet[XComboEditStyles.SpinPanel];
            _up.Style = styleSet[XComboEditStyles.SpinUpButton];
            _down.Style = styleSet[XComboEditStyles.SpinDownButton];
            _upArrow.Style = styleSet[XComboEditStyles.SpinUpArrow];
            _downArrow.Style = styleSet[XComboEditStyles.SpinDownArrow];
            // Each arrow is the size of its glyph in the current ribbon style, grown by the
            // arrow's style.
            _upArrow.Size = _upArrow.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));
            _downArrow.Size = _downArrow.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
            // The base runs last, after the styles of all parts are set.
            base.ApplyStyle(styleSet);
        }

        protected override bool UpdateStyle(DynamicStyle style, Element element)
        {
            StyleColorSet colors = ((XStyleSet)style.Owner).CurrentRibbonStyle.ColorSet;
            switch (style.Name)
            {
                case "UpDownOuterPanel":
                    // A one logical pixel border, scaled to the device.
                    style.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                    // The disabled colours win over the focused and hot ones.
                    if (!IsEnabled)
                    {
                        style.BorderBrush = colors.GetBrush(StyleColor.BoxDisabledBorder);
                        style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxDisabledBackground);
                        return true;
                    }
                    // Focus wins over hot, and hot over the plain border.
                    style.BorderBrush = colors.GetBrush(_hasTextFocus ? StyleColor.BoxFocusedBorder : _frame.IsHot ? StyleColor.BoxHotBorder : StyleColor.BoxBorder);
                    style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxBackground);
                    return true;
                case "BoxText":
                    style.ForeColor = colors[IsEnabled ? StyleColor.BoxText : StyleColor.BoxDisabledText];
                    style.BackBrushProvider = colors.CreateProvider(IsEnabled ? StyleColor.BoxBackground : StyleColor.BoxDisabledBackground);
                    return true;
                case "SpinUpArrow":
                case "SpinDownArrow":
                // The arrows share the label's text colours in a group; status bar and QAT labels
                // take their own colours below.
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
            // Styles not named here are left to the base.
            return base.UpdateStyle(style, element);
        }

        #endregion
    }
}
