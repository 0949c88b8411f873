/// <summary>
/// Reports whether it is focused and the RibbonItem behind it.
/// </summary>
internal interface IFocusableItem
{
    bool Focused { get; }

    C1.Win.Ribbon.RibbonItem RibbonItem { get; }
}
