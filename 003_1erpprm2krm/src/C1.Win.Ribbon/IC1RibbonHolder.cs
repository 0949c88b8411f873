/*
 * Contract for objects that return a C1Ribbon control on request.
 */
namespace C1.Win.Ribbon
{
    public interface IC1RibbonHolder
    {
        C1Ribbon GetRibbonControl();
    }
}
