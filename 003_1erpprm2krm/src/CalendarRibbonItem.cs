/*
 * Connects an edit box and a drop-down month calendar to the RibbonDatePicker that owns this
 * element. The owner parses typed text through CommitText and gives back its value through
 * FormatValue. Typed text is committed on Enter or when the box loses the focus, and the box is
 * then refilled from the owner, so it shows the owner's formatting of whatever value resulted.
 * Opening the drop-down first commits any pending text, then copies the owner's value, date format
 * and right-to-left setting into the internal fields the calendar panel reads. Accept writes the
 * browsed date back to the owner. HasTextFocus is set and cleared by the text box's focus handlers
 * and keeps ShowValue from overwriting text the user is typing.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

/// <summary>
/// The element of a ribbon date picker: a label, an edit box and a drop-down button in one frame. The drop-down
/// shows a month calendar (<see cref="CalendarPanel"/>) that browses <see cref="_date"/>; a click on a day or
/// Enter accepts it, Escape cancels. A date typed in the box is taken on Enter or when the box loses the focus.
/// </summary>
internal class CalendarRibbonItem : RibbonElementBase, IFocusableItem
{
    private AccessibleWrapperElement _label;
    private HoverRowPanel _frame;
    private EditBoxElement _editBox;
    private Element _arrow;

    // what the calendar browses and how it shows it (read by CalendarPanel)
    internal bool _isClosed = true;
    /// <summary>
    /// Only the date being browsed; the owner's Value changes only in Accept, so Cancel or any
    /// other close simply drops it.
    /// </summary>
    internal DateTime _date = DateTime.Today;
    internal Element _tab;
    internal DateTimeFormatInfo _dateFormat = CultureInfo.CurrentCulture.DateTimeFormat;
    internal string _shortDatePattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
    internal bool _highlight = true;
    /// <summary>
    /// Taken from ActualRightToLeft each time the drop-down opens.
    /// </summary>
    internal bool _needFlip;

    internal CalendarRibbonItem(IRibbonItem ribbonItem)
        : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        _label = new AccessibleWrapperElement(null);
        _frame = new HoverRowPanel(this);
        _editBox = new EditBoxElement(this);
        _arrow = new Element();
        Children.Add(_label);
        Children.Add(_frame);
        _frame.Children.Add(_editBox);
        // The drop-down button sits inside the frame, so the frame's border and hot state take in
        // both the box and the button.
        _frame.Children.Add(DropDownButton);
        DropDownButton.Children.Add(_arrow);
        // Hidden until Label is set to non-empty text.
        _label.Visible = false;

        // Enter, Escape, F4 and focus changes are handled on the inner text box, where the keys
        // arrive while the user types.
        TextBox textBox = _editBox.TextBox;
        textBox.KeyDown += OnEditBoxKeyDown;
        textBox.KeyPress += OnEditBoxKeyPress;
        textBox.GotFocus += OnEditBoxGotFocus;
        textBox.LostFocus += OnEditBoxLostFocus;
    }

    bool IFocusableItem.Focused
    {
        get { return HasTextFocus; }
    }

    RibbonItem IFocusableItem.RibbonItem
    {
        get { return (RibbonItem)RibbonItem; }
    }

    public override bool CanBeAddedToQat
    {
        get { return true; }
    }

    private RibbonDatePicker Owner
    {
        get { return (RibbonDatePicker)RibbonItem; }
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
            // An empty string hides the label; the value must not be null, because its Length is
            // read.
            _label.Visible = value.Length > 0;
            WidthLayoutIsDirty();
        }
    }

    /// <summary>The width of the label in logical pixels (-1: as wide as its text).</summary>
    internal void SetLabelWidth(int value)
    {
        // A negative value such as -1 switches to auto width; 0 or more is converted to device
        // units, e.g. 80 at a 1.5 scale gives 120.
        if (value < 0)
            _label.AutoWidth = true;
        else
            _label.Width = RibbonItem.LogicalToDeviceUnits(value);
        WidthLayoutIsDirty();
    }

    internal int EditWidth
    {
        get { return _editBox.MaxWidth; }
        set { _editBox.MaxWidth = value; }
    }

    /// <summary>Shows the item's date (unless the user is typing in this box).</summary>
    internal void ShowValue()
    {
        // While the box has the focus, the typed text is left alone; it is replaced after it is
        // committed.
        if (!HasTextFocus)
            EditBox.Text = Owner.FormatValue();
    }

    internal override string GetPlainText()
    {
        return Label;
    }

    protected override AccessibleRole AccRole
    {
        get { return AccessibleRole.ComboBox; }
    }

    internal override XRibbonDropDownPane CreateDropDownPane()
    {
        AppMenuContentPane pane = new AppMenuContentPane(this);
        // The pane is kept so the calendar can refer to it.
        _tab = pane;
        return pane;
    }

    internal override DropDownForm CreateDropDownHost()
    {
        return new ListDropDownLayout(this);
    }

    // the calendar is not an item list (its pane lists no items): there is always something to show
    public override bool DropDownIsEmpty => false;

    internal override void ActivateInput()
    {
        // Overrides the base step, which opens the list: keyboard activation focuses the box and
        // selects its text instead.
        _editBox.FocusAndSelectAll();
    }

    /// <summary>The calendar opens on the item's date, in its format.</summary>
    internal override void OnDropDownOpening()
    {
        // Pending typed text is committed first, so the calendar opens on the date the user just
        // typed.
        if (HasTextFocus)
            Owner.CommitText(EditBox.Text);
        _dateFormat = Owner.GetDateTimeFormat();
        _shortDatePattern = _dateFormat.ShortDatePattern;
        // Only the date part is browsed; any time of day is dropped.
        _date = Owner.Value.Date;
        _needFlip = ActualRightToLeft;
        _isClosed = false;
        ((AppMenuContentPane)DropDownPane).ContentPanel.UpdateCalendar(true);
        ((AppMenuContentPane)DropDownPane).ContentPanel.Focus(); // the calendar takes the keys as it opens
        base.OnDropDownOpening();
    }

    internal override void OnClosed()
    {
        // Read by the calendar, which treats the item as closed until the next opening.
        _isClosed = true;
        base.OnClosed();
    }

    /// <summary>Takes the date picked in the calendar and closes it.</summary>
    internal void Accept()
    {
        Owner.Value = _date;
        IsDroppedDown = false;
        // Refreshes the box with the new value, unless the box still has the text focus.
        ShowValue();
    }

    /// <summary>Closes the calendar without a change.</summary>
    internal void Cancel()
    {
        IsDroppedDown = false;
    }

    private void OnEditBoxKeyDown(object sender, KeyEventArgs e)
    {
        // Since && binds tighter than ||, F4 with any modifiers or Alt+Down toggles the drop-down.
        // This test comes before the modifier check below, which would otherwise return on
        // Alt+Down.
        if (e.KeyCode == Keys.F4 || e.KeyCode == Keys.Down && e.Modifiers == Keys.Alt)
        {
            IsDroppedDown = !IsDroppedDown;
            e.Handled = true;
            return;
        }
        // Enter and Escape act only when no modifier key is held.
        if (e.Modifiers != Keys.None)
            return;
        if (e.KeyCode == Keys.Return)
        {
            Owner.CommitText(EditBox.Text);
            EditBox.Text = Owner.FormatValue();
            EditBox.SelectAll();
            e.Handled = true;
        }
        else if (e.KeyCode == Keys.Escape)
        {
            // Escape drops the typed text and shows the owner's current value again, without
            // committing.
            EditBox.Text = Owner.FormatValue();
            EditBox.SelectAll();
            e.Handled = true;
        }
    }

    private void OnEditBoxKeyPress(object sender, KeyPressEventArgs e)
    {
        // KeyDown has already acted on Enter and Escape; their characters are marked handled so
        // the text box does not act on them as well.
        if (e.KeyChar == '\r' || e.KeyChar == '\u001b')
            e.Handled = true;
    }

    private void OnEditBoxGotFocus(object sender, EventArgs e)
    {
        HasTextFocus = true;
        Invalidate();
        Owner.RaiseFocus(true);
    }

    private void OnEditBoxLostFocus(object sender, EventArgs e)
    {
        // Focus moving into the drop-down is not a real leave, so nothing is committed and the
        // focus flag stays set.
        if (!HasTextFocus || IsPopupTransition)
            return;
        HasTextFocus = false;
        Owner.CommitText(EditBox.Text);
        EditBox.Text = Owner.FormatValue();
        Invalidate();
        Owner.RaiseFocus(false);
    }

    internal override void ApplyStyles(XStyleSet styleSet)
    {
        RibbonStyle rs = styleSet.CurrentRibbonStyle;
        Style = styleSet[XComboEditStyles.ComboEdit];
        // The height follows where the item is hosted: the quick access toolbar, the status bar or
        // a group's small-item row.
        StyleConst height = IsInQat ? StyleConst.QatItemHeight : IsStatusBarItem ? StyleConst.StatusBarHeight : StyleConst.SmallItemHeight;
        Height = RibbonItem.LogicalToDeviceUnits(rs.ConstSet[height]);
        if (IsInQat)
            _label.Style = styleSet[XQatStyles.QatText];
        else
            _label.Style = styleSet[IsStatusBarItem ? XCommonStyles.OuterText : XCommonStyles.NormalText];
        _label.Height = _label.Style.InflateHeight(styleSet.TextRowHeight);
        _frame.Style = styleSet[XComboEditStyles.ComboPanel];
        _frame.Height = Height;
        _editBox.Style = styleSet[XComboEditStyles.BoxText];
        DropDownButton.Width = -1;
        DropDownButton.Style = styleSet[XComboEditStyles.CalendarDropDown];
        _arrow.Style = styleSet[XCommonStyles.DropDownArrow];
        // The arrow is the size of the small down glyph, grown by its style's padding.
        _arrow.Size = _arrow.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));
        base.ApplyStyles(styleSet);
    }

    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        StyleColorSet colors = ((XStyleSet)style.Owner).CurrentRibbonStyle.ColorSet;
        // The names matched here are the styles assigned in ApplyStyles.
        switch (style.Name)
        {
            case "ComboPanel":
                // The border is always one logical pixel; only its colour changes with the state.
                style.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                if (!IsEnabled)
                {
                    style.BorderBrush = colors.GetBrush(StyleColor.BoxDisabledBorder);
                    style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxDisabledBackground);
                    return true;
                }
                // A focused look wins over hot: an open drop-down or text focus shows the focused
                // border, even while the mouse is over the frame.
                style.BorderBrush = colors.GetBrush(IsDroppedDown || HasTextFocus ? StyleColor.BoxFocusedBorder : _frame.IsHot ? StyleColor.BoxHotBorder : StyleColor.BoxBorder);
                style.BackBrushProvider = colors.CreateProvider(StyleColor.BoxBackground);
                return true;
            case "BoxText":
                style.ForeColor = colors[IsEnabled ? StyleColor.BoxText : StyleColor.BoxDisabledText];
                style.BackBrushProvider = colors.CreateProvider(IsEnabled ? StyleColor.BoxBackground : StyleColor.BoxDisabledBackground);
                return true;
            // The arrow takes the same colour as normal text, so it dims with the label when the
            // item is disabled.
            case "DropDownArrow":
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
        // Any other style is handed to the base class.
        return base.UpdateStyle(style, element);
    }
}
