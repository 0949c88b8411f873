/*
 * Display formats for numbers, with Custom at eight as the last choice.
 */
namespace C1.Win.Ribbon
{
    public enum RibbonNumberFormat
    {
        Currency = 0,
        Decimal = 1,
        Scientific = 2,
        FixedPoint = 3,
        General = 4,
        Number = 5,
        Percent = 6,
        Hexadecimal = 7,
        Custom = 8,
    }
}
