/*
 * Two layout choices for the application menu, with Default at zero.
 */
namespace C1.Win.Ribbon
{
    public enum AppMenuAppearance
    {
        Default = 0,
        Compact = 1,
    }
}
