/*
 * Seven contextual tab colors; unlike RibbonTabColor there is no Default, so each color is one
 * lower here.
 */
namespace C1.Win.Ribbon
{
    public enum ContextualTabColor
    {
        Blue = 0,
        Cyan = 1,
        Green = 2,
        Orange = 3,
        Red = 4,
        Violet = 5,
        Yellow = 6,
    }
}
