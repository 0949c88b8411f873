/*
 * Caption button kinds, with separate Child variants for minimize, restore and close.
 */
namespace C1.Win.Ribbon
{
    internal enum FormButtonStyle
    {
        None = 0,
        Minimize = 1,
        Maximize = 2,
        Close = 3,
        Help = 4,
        MinimizeChild = 5,
        RestoreChild = 6,
        CloseChild = 7,
    }
}
