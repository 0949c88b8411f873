using C1.Win.Input;

/// <summary>
/// What a combo box asks of its text box: to show an item's text and to take an item's value.
/// </summary>
internal interface ComboTextBox
{
    void SetText(string text);
    void SetDefaultText(object value);
    bool IsCurrentValue(object value);
}

/// <summary>
/// The text box of a drop-down editor; a combo box's one shows the text of the item whose value it holds.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class EditorTextBox : DropDownTextEditor, ComboTextBox
{
    /// <summary>
    /// Null when Core is not an IItemValueSource, in which case UpdateText keeps the base text.
    /// </summary>
    private IItemValueSource Items => Core as IItemValueSource;

    public void SetText(string text)
    {
        Text = text ?? string.Empty;
    }

    public void SetDefaultText(object value)
    {
        // Value is set only when it differs, so an equal value causes no value change. The text is
        // refreshed either way.
        if (!IsCurrentValue(value))
            Value = value;
        UpdateText();
    }

    public bool IsCurrentValue(object value)
    {
        return Equals(Value, value);
    }

    public override void UpdateText()
    {
        base.UpdateText();
        IItemValueSource items = Items;
        if (items != null && !EditMode && items.HasItemValue)
        {
            // Outside edit mode the item's display text replaces the base text, and null shows as
            // empty. The flag is restored to its earlier value, so an outer caller's setting
            // survives.
            bool internalChanging = InternalTextChanging;
            InternalTextChanging = true;
            Text = items.GetItemDisplayText() ?? string.Empty;
            InternalTextChanging = internalChanging;
        }
    }
}
