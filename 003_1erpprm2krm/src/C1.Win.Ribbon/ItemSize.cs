/*
 * Item size choice: Auto, the zero value, or Large.
 */
namespace C1.Win.Ribbon
{
    public enum ItemSize
    {
        Auto = 0,
        Large = 1,
    }
}
