/*
 * Short, long or custom time formats, numbered zero to two.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonTimeFormat
    {
        ShortTime = 0,
        LongTime = 1,
        Custom = 2,
    }
}
