/*
 * Tab colors with Default at zero, so each color sits one above its ContextualTabColor value.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonTabColor
    {
        Default = 0,
        Blue = 1,
        Cyan = 2,
        Green = 3,
        Orange = 4,
        Red = 5,
        Violet = 6,
        Yellow = 7,
    }
}
