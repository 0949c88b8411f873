/*
 * Selectable item with highlight and check flags and an ItemSelected event.
 */
using System;

internal interface IItemSelector
{
    bool IsSelected { get; set; }

    bool IsHighlighted { get; }

    bool IsChecked { get; }

    void SelectItem();

    event EventHandler ItemSelected;
}
