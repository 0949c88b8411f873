/*
 * Holds the fixed layout sizes, timing delays, colors and numeric limits shared by the ribbon
 * components, so each value is defined in one place. Every member is either const or static
 * readonly, so nothing here changes at run time. The const values are baked into the code that
 * uses them when it is compiled. The static readonly fields are created once, when the class is
 * first used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Various constants used by the C1.Win.Ribbon components.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class RibbonConst
    {
        #region public fields

        /// <summary>
        /// Specifies timer interval used when operating design mode.
        /// </summary>
        public const int Design_GroupTimerInterval = 100;
        #endregion

        #region internal fields
        internal const int DefaultDelayLong = 800;
        internal const int DefaultDelayShort = 150;
        internal const int TimerInterval = 100;
        /// <summary>
        /// Has the same value as MenuIconSize and as each side of Ribbon_SmallImageSize. Likewise,
        /// MediumIconSize matches Ribbon_MediumImageSize, and LargeIconSize matches
        /// Ribbon_LargeImageSize.
        /// </summary>
        internal const int SmallImageSize = 16;
        internal const int HoverDelay = 350;
        /// <summary>
        /// NoOffset, ZeroOffset, MinimumOffset, NoMargin, NoIndent, NoSpacing, NoDelay and NoLeft
        /// are all 0 and differ only by name.
        /// </summary>
        internal const int NoOffset = 0;
        internal const int ScrollStep = 150;
        internal const int SeparatorWidth = 5;
        internal const int CornerRadius = 8;
        internal const int TabHeight = 40;
        internal const int GroupWidth = 80;
        internal const int MaximumMarker = 9998;
        internal const int BorderThickness = 2;
        internal const int FocusInset = 2;
        internal const int TextPadding = 7;
        internal const int IconPadding = 8;
        internal const int ButtonHeight = 60;
        internal const int LargeIconSize = 32;
        internal const int DropShadowOffset = 3;
        internal const int PopupMaxHeight = 420;
        internal const int GalleryWidth = 100;
        internal const int ZeroOffset = 0;
        internal const int ColumnWidth = 72;
        internal const int MinimumWidth = 100;
        internal const int LargeButtonWidth = 60;
        internal const int ItemHeight = 29;
        internal const int ArrowWidth = 14;
        internal const int SliderWidth = 100;
        internal const int MinimumOffset = 0;
        internal const int CheckBoxSize = 10;
        internal const int MenuWidth = 100;
        internal const int NoMargin = 0;
        internal const int QuickAccessHeight = 24;
        internal const int MiniToolbarHeight = 21;
        internal const int KeyTipOffset = 5;
        internal const int NoIndent = 0;
        internal const int NoSpacing = 0;
        internal const int MenuIconSize = 16;
        internal const int MediumIconSize = 20;
        internal const int LargeImageHeight = 32;
        internal const int LongDelay = 500;
        internal const int MediumDelay = 150;
        internal const int SmallItemHeight = 22;
        internal const int ItemSpacing = 6;
        internal const int ContextTabHeight = 30;
        internal const int GalleryHeight = 50;
        internal const int ScrollBarWidth = 20;
        internal const int GroupSpacing = 6;
        internal const int TabSpacing = 12;
        internal const int GroupPadding = 4;
        internal const int DropDownWidth = 100;
        internal const int PreviewWidth = 80;
        internal const int PopupMinWidth = 250;
        internal const int TooltipWidth = 80;
        internal const int TooltipMinHeight = 70;
        internal const int ScrollLineStep = 5;
        internal const int ScrollLineSpacing = 3;
        /// <summary>
        /// ToolTipSettings uses this to seed the tooltip's AutomaticDelay in its constructor and
        /// substitutes it for any negative value set. It also leaves the attribute out of saved XML
        /// while the value is unchanged. The reset ReshowDelay is derived from it by dividing by 5,
        /// so 900 gives 180.
        /// </summary>
        internal const int DefaultAutomaticDelay = 900;
        /// <summary>
        /// Default time in milliseconds a tooltip stays visible; 1000000 ms is about 16.7 minutes.
        /// ToolTipSettings substitutes it for any negative AutoPopDelay. Setting AutomaticDelay
        /// passes -1 to AutoPopDelay, which resets AutoPopDelay to this value.
        /// </summary>
        internal const int DefaultAutoPopDelay = 1000000;
        internal const int ReshowAnimationTime = 100;
        internal const int NoDelay = 0;
        internal const int KeyTipDelay = 500;
        internal const int FadeDuration = 150;
        internal const int ResizeMargin = 5;
        internal const int ImageMargin = 25;
        internal const int NoLeft = 0;
        internal const int MenuDelay = 120;
        internal const int ToolbarButtonSize = 20;
        internal const int ListItemHeight = 26;
        internal const int TextBoxHeight = 18;
        internal const int SingleStep = 1;
        internal const int BorderPadding = 4;
        internal const int SplitButtonWidth = 27;
        internal const int ToolTipOffset = 60;

        internal const long MaximumLongMillion = 1000000L;
        internal const long LongThreeMillion = 3000000L;
        internal const long LongOneAndHalfMillion = 1500000L;
        internal const long LongFourMillion = 4000000L;

        /// <summary>
        /// This is a static initializer, so the string is read once, when the type is first
        /// initialized, and stays fixed afterwards.
        /// </summary>
        internal static readonly string PaDefaultText = Strings.MiscStrings.PaDefault;
        #endregion

        /// <summary>
        /// Specifies the size of thumbnail images for ribbon controls displayed with the small image style.
        /// </summary>
        public static readonly Size Ribbon_SmallImageSize = new Size(16, 16);
        /// <summary>
        /// Specifies the size of thumbnail images for ribbon controls displayed with the medium image style.
        /// </summary>
        public static readonly Size Ribbon_MediumImageSize = new Size(20, 20);
        /// <summary>
        /// Specifies the size of thumbnail images for ribbon controls displayed with the large image style.
        /// </summary>
        public static readonly Size Ribbon_LargeImageSize = new Size(32, 32);

        /// <summary>
        /// Size and Color are structs, which C# cannot declare const, so these use static readonly
        /// instead. The 72 by 60 size matches ColumnWidth and ButtonHeight.
        /// </summary>
        internal static readonly Size GroupSize = new Size(72, 60);
        /// <summary>
        /// Size.Empty has a width and height of 0.
        /// </summary>
        internal static readonly Size EmptySize = Size.Empty;
        internal static readonly Size DropDownArrowSize = new Size(13, 22);

        internal static readonly Color ErrorColor = Color.Red;
        internal static readonly Color TextColor = Color.Black;

        /// <summary>
        /// This is the double form of decimal.MinValue. The three -1 words set all 96 bits of the
        /// integer part, the true flag makes the value negative, and scale 0 keeps it whole, giving
        /// about -7.9228e28.
        /// </summary>
        internal static readonly double MinDecimalDouble = Convert.ToDouble(new decimal(-1, -1, -1, true, 0));
        /// <summary>
        /// Built the same way as MinDecimalDouble but with the sign flag false, so it is the double
        /// form of decimal.MaxValue, about 7.9228e28.
        /// </summary>
        internal static readonly double MaxDecimalDouble = Convert.ToDouble(new decimal(-1, -1, -1, false, 0));

        internal const decimal DecimalOne = 1m;
        internal const decimal DecimalHundred = 100m;
        internal const decimal DecimalZero = 0m;
    }
}
