/*
 * Horizontal alignment choices for a drop-down, with Default at zero.
 */
namespace C1.Win.Ribbon
{
    public enum DropDownAlignment
    {
        Default = 0,
        Left = 1,
        Center = 2,
        Right = 3,
    }
}
