/*
 * What changed in the Qat items: an addition, a removal or a reset.
 */
namespace C1.Win.Ribbon
{
    public enum QatItemAction
    {
        ItemAdded = 0,
        ItemRemoved = 1,
        Reset = 2,
    }
}
