/// <summary>
/// Pointer states of an item: Normal at zero, then Hover and Pressed.
/// </summary>
internal enum ItemState
{
    Normal = 0,
    Hover = 1,
    Pressed = 2,
}
