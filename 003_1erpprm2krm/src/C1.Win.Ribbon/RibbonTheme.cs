/*
 * Builds the two built-in color themes and the size table shared by both for ribbon styles. Each
 * theme instance holds a palette indexed by Role: an empty slot, then its ten own colors, then
 * nine colors common to every theme. A style key is resolved in two steps: a static table gives
 * the key's Role, and that Role indexes the instance's palette. The static role tables and the
 * size table are filled once by the static constructor, after the field initializers have already
 * built Light and Dark. The instance constructor never reads those tables, so this order is
 * harmless. After type initialization, GetColor and GetConst only read.
 */
using System;
using System.Drawing;
using System.Linq;

namespace C1.Win.Ribbon
{
    // The built-in tables that a RibbonStyle loads, in their plainest form: each theme (light, dark) gives a color
    // to a few roles (background, text, border, hot, ...), and each StyleColor and StyleBrush key takes the color
    // of its role. Keys without a role stay empty (transparent). The sizes (StyleConst) are the same in each theme.
    internal sealed class RibbonTheme
    {
        /// <summary>
        /// Each member's integer value is its palette index. None is 0 and is never filled. Back
        /// through Accent (1 to 10) take the theme's own colors in constructor order. Close through
        /// Yellow (11 to 19) take the fixed colors. Adding or reordering members shifts this
        /// mapping.
        /// </summary>
        internal enum Role { None, Back, Content, Text, DisabledText, Border, HotBorder, HotBack, PressedBack, ToggledBack, Accent, Close, White, Blue, Cyan, Green, Orange, Red, Violet, Yellow }

        /// <summary>
        /// The ten values after the flag are, in order, the colors of Back, Content, Text,
        /// DisabledText, Border, HotBorder, HotBack, PressedBack, ToggledBack and Accent.
        /// </summary>
        internal static readonly RibbonTheme Light = new RibbonTheme("Light", false,
            0xF3F3F3, 0xFFFFFF, 0x262626, 0xA0A0A0, 0xD2D2D2, 0xABABAB, 0xE1E1E1, 0xC8C8C8, 0xCDE3F5, 0x2B579A);
        /// <summary>
        /// Same positional order of the ten role colors as Light.
        /// </summary>
        internal static readonly RibbonTheme Dark = new RibbonTheme("Dark", true,
            0x262626, 0x3A3A3A, 0xF0F0F0, 0x7E7E7E, 0x555555, 0x8C8C8C, 0x505050, 0x686868, 0x44617F, 0x7AA7E8);

        /// <summary>
        /// Sized to the largest StyleColor value plus one, so any defined key indexes it directly
        /// even if the enum has gaps. Entries never set by the static constructor keep the default
        /// Role.None.
        /// </summary>
        static readonly Role[] _colorRoles = new Role[Enum.GetValues(typeof(StyleColor)).Cast<int>().Max() + 1];
        /// <summary>
        /// Same scheme for StyleBrush keys, kept apart because the two enums number their keys
        /// independently.
        /// </summary>
        static readonly Role[] _brushRoles = new Role[Enum.GetValues(typeof(StyleBrush)).Cast<int>().Max() + 1];
        /// <summary>
        /// Shared by both themes. Slot 0 stays 0 because the static constructor copies the size
        /// list in from index 1.
        /// </summary>
        static readonly int[] _consts = new int[Enum.GetValues(typeof(StyleConst)).Cast<int>().Max() + 1];

        /// <summary>
        /// Twenty slots, one per Role. Slot 0 stays default(Color), which is Color.Empty, so keys
        /// mapped to Role.None come out transparent.
        /// </summary>
        readonly Color[] _palette;

        internal readonly string Name;
        internal readonly bool IsDark;

        /// <summary>
        /// Expects exactly ten rgb values, each an RGB integer without alpha. With another count,
        /// every later color would land on the wrong role, because the fixed colors are appended
        /// directly after them.
        /// </summary>
        RibbonTheme(string name, bool isDark, params int[] rgb)
        {
            Name = name;
            IsDark = isDark;
            // The colors of Close, White and the seven tab-group hues Blue to Yellow, the same for
            // every theme.
            int[] fixedRgb = { 0xE81123, 0xFFFFFF, 0x2B579A, 0x0099BC, 0x217346, 0xD24726, 0xA4373A, 0x7719AA, 0xC19C00 };
            // 1 + 10 + 9 = 20 slots, matching the twenty Role members.
            _palette = new Color[1 + rgb.Length + fixedRgb.Length];
            // Starts at 1 to leave the empty slot. Trace: i = 1 reads rgb[0] (Back), i = 10 reads
            // rgb[9] (Accent), i = 11 reads fixedRgb[0] (Close), and i = 19 reads fixedRgb[8]
            // (Yellow). OR-ing 0xFF000000 makes every color fully opaque. unchecked is needed
            // because that constant does not fit in a signed int.
            for (int i = 1; i < _palette.Length; i++)
                _palette[i] = Color.FromArgb(unchecked((int)0xFF000000) | (i <= rgb.Length ? rgb[i - 1] : fixedRgb[i - 1 - rgb.Length]));
        }

        /// <summary>
        /// Looks up the key's Role in the shared table, then this theme's color for that Role. The
        /// same key therefore gives a different color depending on whether it is called on Light or
        /// Dark.
        /// </summary>
        internal Color GetColor(StyleColor key)
        {
            return _palette[(int)_colorRoles[(int)key]];
        }

        /// <summary>
        /// A brush key resolves to one solid color, by the same two lookups as the StyleColor
        /// overload.
        /// </summary>
        internal Color GetColor(StyleBrush key)
        {
            return _palette[(int)_brushRoles[(int)key]];
        }

        /// <summary>
        /// Static because sizes do not vary by theme. A key with value 0 reads 0, since no size is
        /// copied into that slot.
        /// </summary>
        internal static int GetConst(StyleConst key)
        {
            return _consts[(int)key];
        }

        /// <summary>
        /// Later calls overwrite earlier ones, so a key listed under two roles ends up with the
        /// role of its last Set call.
        /// </summary>
        static void Set(Role role, params StyleColor[] keys)
        {
            foreach (StyleColor key in keys)
                _colorRoles[(int)key] = role;
        }

        /// <summary>
        /// Overload resolution picks this one by the keys' enum type, so each call writes to only
        /// one of the two tables.
        /// </summary>
        static void Set(Role role, params StyleBrush[] keys)
        {
            foreach (StyleBrush key in keys)
                _brushRoles[(int)key] = role;
        }

        /// <summary>
        /// Runs after every static field initializer, so the three arrays are allocated before any
        /// Set call. Only the role tables and the size table are filled here; the palettes were
        /// already built by the instance constructors.
        /// </summary>
        static RibbonTheme()
        {
            // The form background and a disabled box's background share the theme's base color.
            Set(Role.Back, StyleColor.FormBackground, StyleColor.BoxDisabledBackground);
            // KeyTipText takes the content color while KeyTipBackground takes the text color
            // below, so key tips appear with the two colors swapped.
            Set(Role.Content, StyleColor.TabBackground, StyleColor.BoxBackground, StyleColor.DropDownBackground,
                StyleColor.TooltipBackground, StyleColor.KeyTipText, StyleColor.ColorInnerHotBorder);
            // Normal, hot, pressed and toggled foregrounds, glyphs, arrows and image recolors all
            // share one text color. In this table those states differ only through their brush
            // keys.
            Set(Role.Text, StyleColor.FormActiveTitleText, StyleColor.FormActiveAppMenuTitleText, StyleColor.FormActiveGlyph,
                StyleColor.FormHotGlyph, StyleColor.FormInactiveHotGlyph, StyleColor.FormPressedGlyph, StyleColor.FormAppMenuActiveGlyph,
                StyleColor.FormAppMenuHotGlyph, StyleColor.FormAppMenuPressedGlyph, StyleColor.FormItemText, StyleColor.FormItemImageRecolor,
                StyleColor.StatusBarText, StyleColor.StatusBarHotText, StyleColor.StatusBarPressedText, StyleColor.StatusBarImageRecolor,
                StyleColor.AppMenuTabGlyph, StyleColor.TabText, StyleColor.SelectedTabText, StyleColor.HotTabText,
                StyleColor.ToolBarText, StyleColor.ToolBarHotText, StyleColor.ToolBarPressedText, StyleColor.ToolBarToggledText,
                StyleColor.ToolBarArrow, StyleColor.ToolBarArrowHot, StyleColor.ToolBarArrowPressed,
                StyleColor.Text, StyleColor.HotText, StyleColor.PressedText, StyleColor.ToggledText, StyleColor.RibbonItemImageRecolor,
                StyleColor.GalleryItemText, StyleColor.GalleryItemHotText, StyleColor.GalleryItemPressedText, StyleColor.GalleryItemImageRecolor,
                StyleColor.GroupCaptionText, StyleColor.BoxText, StyleColor.CheckMark, StyleColor.CheckMarkHot, StyleColor.CheckMarkPressed,
                StyleColor.DropDownArrow, StyleColor.DropDownArrowHot, StyleColor.DropDownArrowPressed, StyleColor.BoxDropDownArrow,
                StyleColor.FormDropDownArrow, StyleColor.MenuDropDownArrow, StyleColor.StatusDropDownArrow, StyleColor.StatusDropDownArrowHot,
                StyleColor.StatusDropDownArrowPressed, StyleColor.Glyph, StyleColor.GlyphHot, StyleColor.GlyphPressed,
                StyleColor.RibbonTrackBar, StyleColor.RibbonTrackBarGlyph, StyleColor.RibbonTrackBarHotGlyph, StyleColor.RibbonTrackBarPressedGlyph,
                StyleColor.StatusTrackBar, StyleColor.StatusTrackBarGlyph, StyleColor.StatusTrackBarHotGlyph, StyleColor.StatusTrackBarPressedGlyph,
                StyleColor.KeyTipBackground, StyleColor.TooltipText, StyleColor.CalendarArrowGlyph, StyleColor.CalendarArrowGlyphHot,
                StyleColor.CalendarArrowGlyphPressed, StyleColor.CalendarHeaderText, StyleColor.CalendarText, StyleColor.GalleryResizeGripper,
                StyleColor.MenuResizeGripper, StyleColor.DropDownText, StyleColor.DropDownHotText, StyleColor.DropDownPressedText,
                StyleColor.AppMenuItemText, StyleColor.AppMenuItemHotText, StyleColor.AppMenuItemPressedText, StyleColor.DropDownImageRecolor,
                StyleColor.MenuHeaderText, StyleColor.MenuBoldText, StyleColor.MenuCheckMark, StyleColor.SubmenuArrow, StyleColor.HotSubmenuArrow,
                StyleColor.PressedSubmenuArrow, StyleColor.AppMenuSubmenuArrow, StyleColor.AppMenuHotSubmenuArrow,
                StyleColor.AppMenuPressedSubmenuArrow, StyleColor.StackScrollArrow, StyleColor.StackScrollHotArrow,
                StyleColor.ScrollBarArrow, StyleColor.ScrollBarArrowHot, StyleColor.ScrollBarArrowPressed);
            // Inactive-window titles and glyphs share the disabled color with disabled items.
            Set(Role.DisabledText, StyleColor.FormInactiveTitleText, StyleColor.FormInactiveAppMenuTitleText, StyleColor.FormInactiveGlyph,
                StyleColor.FormDisabledGlyph, StyleColor.FormAppMenuInactiveGlyph, StyleColor.FormAppMenuDisabledGlyph,
                StyleColor.FormItemDisabledText, StyleColor.StatusBarDisabledText, StyleColor.AppButtonDisabledText, StyleColor.DisabledTabText,
                StyleColor.ToolBarDisabledText, StyleColor.ToolBarArrowDisabled, StyleColor.DisabledText, StyleColor.GroupCaptionDisabledText,
                StyleColor.BoxSuggestedText, StyleColor.BoxDisabledText, StyleColor.CheckMarkDisabled, StyleColor.DropDownArrowDisabled,
                StyleColor.BoxDropDownArrowDisabled, StyleColor.FormDropDownArrowDisabled, StyleColor.MenuDropDownArrowDisabled,
                StyleColor.StatusDropDownArrowDisabled, StyleColor.GlyphDisabled, StyleColor.RibbonTrackBarDisabled,
                StyleColor.RibbonTrackBarDisabledGlyph, StyleColor.StatusTrackBarDisabled, StyleColor.StatusTrackBarDisabledGlyph,
                StyleColor.CalendarTextInactive, StyleColor.DropDownDisabledText, StyleColor.AppMenuItemDisabledText,
                StyleColor.DisabledSubmenuArrow, StyleColor.AppMenuDisabledSubmenuArrow);
            // Borders and separators in every state that has no HotBorder or Accent entry.
            Set(Role.Border, StyleColor.FormActiveBorder, StyleColor.FormInactiveBorder, StyleColor.FormTitleLine, StyleColor.StatusBarBorder,
                StyleColor.AppMenuTabLine, StyleColor.TabBorder, StyleColor.TabCaptionBorder, StyleColor.ConfigToolBarElementBorder,
                StyleColor.GroupButtonBoxBorder, StyleColor.GroupPopupBorder, StyleColor.GroupSeparator, StyleColor.ItemSeparator,
                StyleColor.StatusBarSeparator, StyleColor.ButtonBoxBorder, StyleColor.ButtonBoxDisabledBorder, StyleColor.BoxBorder,
                StyleColor.BoxDisabledBorder, StyleColor.CheckBoxBorder, StyleColor.CheckBoxDisabledBorder, StyleColor.MenuCheckBoxBorder,
                StyleColor.RibbonProgressBorder, StyleColor.RibbonProgressDisabledBorder, StyleColor.StatusProgressBorder,
                StyleColor.StatusProgressDisabledBorder, StyleColor.TooltipBorder, StyleColor.ColorBorder, StyleColor.DropDownBorder,
                StyleColor.DropDownItemSeparator, StyleColor.ScrollBarThumbBorder, StyleColor.ScrollBarButtonBorder);
            // Hot, pressed and toggled borders share one stronger border color.
            Set(Role.HotBorder, StyleColor.TabCaptionHotBorder, StyleColor.ToolBarToggledBorder, StyleColor.ToolBarHotToggledBorder,
                StyleColor.ToolBarPressedToggledBorder, StyleColor.ConfigToolBarHotToggledBorder, StyleColor.ButtonBoxHotBorder,
                StyleColor.ButtonBoxPressedBorder, StyleColor.ToggledBorder, StyleColor.HotToggledBorder, StyleColor.PressedToggledBorder,
                StyleColor.BoxHotBorder, StyleColor.CheckBoxHotBorder, StyleColor.CalendarHotToggledBorder, StyleColor.ColorHotBorder,
                StyleColor.ColorPressedBorder, StyleColor.ScrollBarThumbHotBorder, StyleColor.ScrollBarButtonHotBorder,
                StyleColor.ScrollBarThumbPressedBorder, StyleColor.ScrollBarButtonPressedBorder);
            // Only two StyleColor keys take HotBack; the other hot backgrounds are StyleBrush keys
            // set below.
            Set(Role.HotBack, StyleColor.HotTabBackground, StyleColor.SplitButtonHotBackground);
            // The focused box border and today's day border take the theme's accent.
            Set(Role.Accent, StyleColor.BoxFocusedBorder, StyleColor.DayTodayBorder);
            // White is a fixed palette slot, so these texts stay white in the dark theme too.
            Set(Role.White, StyleColor.FormHotCloseButton, StyleColor.FormInactiveHotCloseButton, StyleColor.FormPressedCloseButton,
                StyleColor.AppButtonText, StyleColor.AppButtonHotText, StyleColor.AppButtonPressedText);
            // the texts of a contextual tab group's header and tabs, drawn on the group's colour
            Set(Role.White, StyleColor.TabText_Blue, StyleColor.TabText_Cyan, StyleColor.TabText_Green, StyleColor.TabText_Orange,
                StyleColor.TabText_Red, StyleColor.TabText_Violet, StyleColor.TabText_Yellow, StyleColor.HotTabText_Blue,
                StyleColor.HotTabText_Cyan, StyleColor.HotTabText_Green, StyleColor.HotTabText_Orange, StyleColor.HotTabText_Red,
                StyleColor.HotTabText_Violet, StyleColor.HotTabText_Yellow, StyleColor.TabGroupText_Blue,
                StyleColor.TabGroupText_Cyan, StyleColor.TabGroupText_Green, StyleColor.TabGroupText_Orange,
                StyleColor.TabGroupText_Red, StyleColor.TabGroupText_Violet, StyleColor.TabGroupText_Yellow);
            // Each contextual tab group line takes the fixed hue of its own color, identical in
            // both themes.
            Set(Role.Blue, StyleColor.TabGroupLine_Blue);
            Set(Role.Cyan, StyleColor.TabGroupLine_Cyan);
            Set(Role.Green, StyleColor.TabGroupLine_Green);
            Set(Role.Orange, StyleColor.TabGroupLine_Orange);
            Set(Role.Red, StyleColor.TabGroupLine_Red);
            Set(Role.Violet, StyleColor.TabGroupLine_Violet);
            Set(Role.Yellow, StyleColor.TabGroupLine_Yellow);

            // From here on the StyleBrush table is filled; each role resolves to the same palette
            // slot as for StyleColor.
            Set(Role.Back, StyleBrush.FormBackground2, StyleBrush.FormInactiveBackground2, StyleBrush.FormBackground3, StyleBrush.FormTitle,
                StyleBrush.FormInactiveTitle, StyleBrush.FormBackstageTitle, StyleBrush.StatusBar, StyleBrush.GroupButtonBox,
                StyleBrush.BottomToolBarBackground, StyleBrush.ConfigToolBarBackground, StyleBrush.CheckBoxDisabled,
                StyleBrush.RadioMarkDisabled, StyleBrush.BackstageTopPanelBackground, StyleBrush.MenuHeader, StyleBrush.ScrollBarTrack,
                StyleBrush.ScrollBarButton);
            Set(Role.Content, StyleBrush.TabBackground2, StyleBrush.GroupPopupBackground, StyleBrush.CheckBox, StyleBrush.RadioMark,
                StyleBrush.CalendarHeader, StyleBrush.GalleryItem, StyleBrush.AppMenuBackground, StyleBrush.MenuCheckBox);
            // Hot item backgrounds across form, status bar, toolbar, gallery, menus and scroll
            // bar.
            Set(Role.HotBack, StyleBrush.FormHotButton, StyleBrush.FormInactiveHotButton, StyleBrush.FormAppMenuHotButton,
                StyleBrush.StatusBarHotItem, StyleBrush.GroupButtonHot, StyleBrush.ToolBarHot, StyleBrush.Hot, StyleBrush.CheckBoxHot,
                StyleBrush.RadioMarkHot, StyleBrush.CalendarHotDay, StyleBrush.GalleryItemHot, StyleBrush.DropDownHotItem,
                StyleBrush.AppMenuHotItem, StyleBrush.ScrollBarThumbHot, StyleBrush.ScrollBarButtonHot);
            // Pressed backgrounds, matching the hot list above key for key where both exist.
            Set(Role.PressedBack, StyleBrush.FormPressedButton, StyleBrush.FormAppMenuPressedButton, StyleBrush.StatusBarPressedItem,
                StyleBrush.GroupButtonPressed, StyleBrush.ToolBarPressed, StyleBrush.Pressed, StyleBrush.CheckBoxPressed,
                StyleBrush.RadioMarkPressed, StyleBrush.CalendarPressedDay, StyleBrush.GalleryItemPressed, StyleBrush.DropDownPressedItem,
                StyleBrush.AppMenuPressedItem, StyleBrush.ScrollBarThumbPressed, StyleBrush.ScrollBarButtonPressed);
            // Toggled backgrounds for toolbar items, ribbon items, calendar days and gallery
            // items.
            Set(Role.ToggledBack, StyleBrush.ToolBarToggled, StyleBrush.Toggled, StyleBrush.CalendarToggledDay, StyleBrush.GalleryItemToggled);
            // The scroll bar thumb is filled with the border color.
            Set(Role.Border, StyleBrush.ScrollBarThumb);
            // The disabled app button and disabled progress bars reuse the disabled text color.
            Set(Role.DisabledText, StyleBrush.AppButtonDisabled, StyleBrush.RibbonDisabledProgress, StyleBrush.StatusDisabledProgress);
            // The app button in all three states and both progress bars fill with the accent.
            Set(Role.Accent, StyleBrush.AppButton, StyleBrush.AppButtonHot, StyleBrush.AppButtonPressed, StyleBrush.RibbonProgress,
                StyleBrush.StatusProgress);
            // The close button's fill is a fixed color, the same in both themes, under the white
            // glyph set above.
            Set(Role.Close, StyleBrush.FormHotCloseButton, StyleBrush.FormInactiveHotCloseButton, StyleBrush.FormPressedCloseButton);
            // Tab group fills use the same fixed hues as their lines.
            Set(Role.Blue, StyleBrush.TabGroup_Blue);
            Set(Role.Cyan, StyleBrush.TabGroup_Cyan);
            Set(Role.Green, StyleBrush.TabGroup_Green);
            Set(Role.Orange, StyleBrush.TabGroup_Orange);
            Set(Role.Red, StyleBrush.TabGroup_Red);
            Set(Role.Violet, StyleBrush.TabGroup_Violet);
            Set(Role.Yellow, StyleBrush.TabGroup_Yellow);

            // sizes in logical (96 dpi) pixels; the corner constants are C1.Framework.Corners values (0: square)
            int[] consts =
            {
                6, 7, 8, 0, 0, 46, 30, 26, 30, 22, // FormIconOffsetX .. MdiFormTitleHeight
                100, 23, 1, 1, 3, 2, 16, 3, 2, 24, // WatermarkOpacity .. TabAreaHeight
                0, 0, 0, 2, 2, 0, 0, 1, 0, 0, // ContentAreaCorners .. TabArrowMargins
                94, 40, 2, 32, 24, 22, 66, 22, 13, 13, // ContentAreaHeight .. RadioMarkSize
                1, 22, 2, 5, 12, 1, 7, 9, 12, 62, // ItemSeparatorWidth .. ExpandedGalleryHeight
                46, 2, 15, 30, 44, 4, 0, 1, 2, 2, // ExpandedMediumGalleryHeight .. QatDropDownPadding
                30, // TabHeaderRowHeightNoTabs
            };
            // Copies from index 1 onward, so the first listed size belongs to the StyleConst key
            // with value 1, and the rest follow the enum's numbering. The 61 entries require the
            // enum's largest value to be at least 61, or Array.Copy throws.
            Array.Copy(consts, 0, _consts, 1, consts.Length);
        }
    }
}
