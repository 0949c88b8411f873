/*
 * Keys naming single style settings, such as tooltip border and shadow, content area border and
 * shadow, and font paddings for several text kinds; None is zero. The values run in sequence and
 * do not combine as bits: TooltipRoundedCorners is 3, not TooltipBorder (1) plus TooltipShadow
 * (2).
 */
namespace C1.Win.Ribbon
{
    public enum StyleFlag
    {
        None = 0,
        TooltipBorder = 1,
        TooltipShadow = 2,
        TooltipRoundedCorners = 3,
        TooltipUseFading = 4,
        TextFontPadding = 5,
        AppButtonTextFontPadding = 6,
        TabGroupFontPadding = 7,
        TabTextFontPadding = 8,
        ContentAreaShadow = 9,
        ContentAreaBorder = 10,
        DropDownCorners = 11,
        GroupTextFontPadding = 12,
        MenuBoldFontPadding = 13,
        MenuHeaderFontPadding = 14,
        BoxBoldBorder = 15,
        BackstageElementBorder = 16,
    }
}
