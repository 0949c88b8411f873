/*
 * Ways to place a background image; None is zero, the default of an unset field.
 */
namespace C1.Win.Ribbon
{
    public enum BackgroundImageLayout
    {
        None = 0,
        Tile = 1,
        Center = 2,
        Stretch = 3,
        Zoom = 4,
        TileStretch = 5,
    }
}
