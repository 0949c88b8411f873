/*
 * Predefined date formats plus Custom, numbered zero to four.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonDateFormat
    {
        ShortDate = 0,
        LongDate = 1,
        MonthDay = 2,
        YearMonth = 3,
        Custom = 4,
    }
}
