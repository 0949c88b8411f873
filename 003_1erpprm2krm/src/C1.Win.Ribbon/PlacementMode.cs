/*
 * Placement choices: Default, Bottom, at the mouse point, or Right.
 */
namespace C1.Win.Ribbon
{
    public enum PlacementMode
    {
        Default = 0,
        Bottom = 1,
        MousePoint = 2,
        Right = 3,
    }
}
