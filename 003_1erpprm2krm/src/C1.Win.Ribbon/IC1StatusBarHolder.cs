/*
 * Contract for objects that return a C1StatusBar control on request.
 */
namespace C1.Win.Ribbon
{
    public interface IC1StatusBarHolder
    {
        C1StatusBar GetStatusBarControl();
    }
}
