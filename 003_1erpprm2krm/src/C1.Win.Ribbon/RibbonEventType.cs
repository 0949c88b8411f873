/*
 * Event kinds passed to IRibbonControl.RaiseRibbonEvent, from CheckedChanged at zero to
 * ValueChanged at twenty-four. The values are consecutive, so inserting a name shifts every later
 * value wherever numbers are stored or compared.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonEventType
    {
        CheckedChanged = 0,
        Click = 1,
        DoubleClick = 2,
        DialogLauncherClick = 3,
        DropDown = 4,
        DropDownClosed = 5,
        GotFocus = 6,
        LostFocus = 7,
        MouseEnter = 8,
        MouseLeave = 9,
        PressedChanged = 10,
        PressedButtonChanged = 11,
        QatItemsChanged = 12,
        QatPositionChanged = 13,
        SelectedIndexChanged = 14,
        SelectedColorChanged = 15,
        HighlightedIndexChanged = 16,
        SelectTab = 17,
        DeselectTab = 18,
        SelectBackstageViewTab = 19,
        DeselectBackstageViewTab = 20,
        TextChanged = 21,
        ChangeCommitted = 22,
        ChangeCanceled = 23,
        ValueChanged = 24,
    }
}
