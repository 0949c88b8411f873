/*
 * Keys for fonts a style supplies, None at zero; hot and selected variants are separate entries,
 * as with TabText, TabHotText and TabSelectedText.
 */
namespace C1.Win.Ribbon
{
    public enum StyleFont
    {
        None = 0,
        FormTitle = 1,
        Text = 2,
        AppButtonText = 3,
        AppButtonHotText = 4,
        TabGroup = 5,
        TabText = 6,
        TabHotText = 7,
        TabSelectedText = 8,
        GroupText = 9,
        MenuBold = 10,
        MenuHeader = 11,
        Tooltip = 12,
        FontSample = 13,
    }
}
