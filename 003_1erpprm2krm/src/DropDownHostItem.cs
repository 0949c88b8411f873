/// <summary>
/// A ribbon item whose drop-down holds other items (split button, menu): its items read the width of a
/// drop-down with large items, where they show their description text.
/// </summary>
internal interface DropDownHostItem
{
    /// <summary>The width of a drop-down with large items; 100 or less shows the items on one column.</summary>
    int LargeItemDropDownWidth { get; }
}
