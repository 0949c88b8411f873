/*
 * Builds fixed Office color palettes as ordered lists of entries and finds colors in them by ARGB
 * value. GetColorPalette starts an empty palette and fills it through the private Add, which makes
 * each 24-bit RGB value opaque, turns it into a Color with ValueOf, and wraps it in an entry with
 * a localized name and an optional description. Within this class, entries are added only while
 * GetColorPalette builds a palette. Callers then read them through Count, the indexer and IndexOf.
 * Because the constructor is internal, code outside the assembly gets palettes only from
 * GetColorPalette.
 */
using System.Collections.Generic;
using System.Drawing;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents the colors a color picker offers: a list of <see cref="RibbonColorPaletteEntry"/>.
    /// </summary>
    public class RibbonColorPalette
    {
        /// <summary>
        /// Entries are kept in the order they were added, and that position is the index used by
        /// the indexer and IndexOf.
        /// </summary>
        readonly List<RibbonColorPaletteEntry> _entries = new List<RibbonColorPaletteEntry>();

        internal RibbonColorPalette()
        {
        }

        /// <summary>
        /// Gets the number of colors in the palette.
        /// </summary>
        public int Count
        {
            get { return _entries.Count; }
        }

        /// <summary>
        /// Gets the entry at the specified index.
        /// </summary>
        public RibbonColorPaletteEntry this[int index]
        {
            // An index outside 0 to Count-1 makes the list throw ArgumentOutOfRangeException.
            get { return _entries[index]; }
        }

        /// <summary>
        /// Returns the index of the first entry of the specified color, or -1.
        /// </summary>
        public int IndexOf(Color color)
        {
            // Colors are compared through ToArgb rather than Color equality, so a named color such
            // as Color.Red matches the entry built from 0xFFFF0000. Alpha is part of the compared
            // value, so a semi-transparent color matches no entry and gives -1, as does an empty
            // palette.
            int argb = color.ToArgb();
            // When a color appears twice, the first entry wins: in the gray-scale palette black is
            // at index 1 (Text1) and at index 3 (Text2), so IndexOf(Color.Black) returns 1.
            return _entries.FindIndex(e => e.Color.ToArgb() == argb);
        }

        /// <summary>
        /// The rgb argument holds only red, green and blue. The OR sets the alpha byte to 0xFF
        /// whatever rgb contains, and unchecked lets the uint constant become a negative int. For
        /// example, 0xC00000 becomes 0xFFC00000, an opaque dark red (192, 0, 0).
        /// </summary>
        void Add(int rgb, string colorName, string description = "")
        {
            _entries.Add(new RibbonColorPaletteEntry(this, ValueOf(unchecked((int)0xFF000000) | rgb), colorName, description));
        }

        /// <summary>
        /// Returns the color of an ARGB value as it was saved (in XML).
        /// </summary>
        public static Color ValueOf(int argb)
        {
            // The int is read as 0xAARRGGBB, and the resulting Color carries no known-color name.
            return Color.FromArgb(argb);
        }

        /// <summary>
        /// Creates the palette of one of the Office color sets: the standard colors, the highlight colors,
        /// the gray scale, or the theme colors (the named Office themes all offer the Office theme colors).
        /// </summary>
        public static RibbonColorPalette GetColorPalette(OfficeColorPalette palette)
        {
            RibbonColorPalette p = new RibbonColorPalette();
            switch (palette)
            {
                case OfficeColorPalette.Standard:
                    p.Add(0xC00000, Strings.Colors.DarkRed);
                    p.Add(0xFF0000, Strings.Colors.Red);
                    p.Add(0xFFC000, Strings.Colors.Orange);
                    p.Add(0xFFFF00, Strings.Colors.Yellow);
                    p.Add(0x92D050, Strings.Colors.LightGreen);
                    p.Add(0x00B050, Strings.Colors.Green);
                    p.Add(0x00B0F0, Strings.Colors.LightBlue);
                    p.Add(0x0070C0, Strings.Colors.Blue);
                    p.Add(0x002060, Strings.Colors.DarkBlue);
                    p.Add(0x7030A0, Strings.Colors.Purple);
                    break;
                case OfficeColorPalette.Highlight:
                    p.Add(0xFFFF00, Strings.Colors.Yellow);
                    p.Add(0x00FF00, Strings.Colors.BrightGreen);
                    p.Add(0x00FFFF, Strings.Colors.Turquoise);
                    p.Add(0xFF00FF, Strings.Colors.Pink);
                    p.Add(0x0000FF, Strings.Colors.Blue);
                    p.Add(0xFF0000, Strings.Colors.Red);
                    p.Add(0x000080, Strings.Colors.DarkBlue);
                    p.Add(0x008080, Strings.Colors.Teal);
                    p.Add(0x008000, Strings.Colors.Green);
                    p.Add(0x800080, Strings.Colors.Violet);
                    p.Add(0x800000, Strings.Colors.DarkRed);
                    p.Add(0x808000, Strings.Colors.DarkYellow);
                    p.Add(0x808080, Strings.Colors.Gray50);
                    p.Add(0xC0C0C0, Strings.Colors.Gray25);
                    p.Add(0x000000, Strings.Colors.Black);
                    break;
                case OfficeColorPalette.GrayScale:
                    p.Add(0xFFFFFF, Strings.Colors.White, Strings.OfficeColorDescriptions.Background1);
                    p.Add(0x000000, Strings.Colors.Black, Strings.OfficeColorDescriptions.Text1);
                    // This shade and the others here with string.Empty have no color name; only
                    // their description is set.
                    p.Add(0xF8F8F8, string.Empty, Strings.OfficeColorDescriptions.Background2);
                    p.Add(0x000000, Strings.Colors.Black, Strings.OfficeColorDescriptions.Text2);
                    p.Add(0xDDDDDD, string.Empty, Strings.OfficeColorDescriptions.Accent1);
                    p.Add(0xB2B2B2, string.Empty, Strings.OfficeColorDescriptions.Accent2);
                    p.Add(0x969696, string.Empty, Strings.OfficeColorDescriptions.Accent3);
                    p.Add(0x808080, Strings.Colors.Gray50, Strings.OfficeColorDescriptions.Accent4);
                    p.Add(0x5F5F5F, string.Empty, Strings.OfficeColorDescriptions.Accent5);
                    p.Add(0x4D4D4D, string.Empty, Strings.OfficeColorDescriptions.Accent6);
                    break;
                // Every value other than Standard, Highlight and GrayScale reaches this case and
                // gets the same ten Office theme colors.
                default:
                    p.Add(0xFFFFFF, Strings.Colors.White, Strings.OfficeColorDescriptions.Background1);
                    p.Add(0x000000, Strings.Colors.Black, Strings.OfficeColorDescriptions.Text1);
                    p.Add(0xE7E6E6, Strings.Colors.Gray25, Strings.OfficeColorDescriptions.Background2);
                    p.Add(0x44546A, Strings.Colors.BlueGray, Strings.OfficeColorDescriptions.Text2);
                    p.Add(0x4472C4, Strings.Colors.Blue, Strings.OfficeColorDescriptions.Accent1);
                    p.Add(0xED7D31, Strings.Colors.Orange, Strings.OfficeColorDescriptions.Accent2);
                    p.Add(0xA5A5A5, Strings.Colors.Gray50, Strings.OfficeColorDescriptions.Accent3);
                    p.Add(0xFFC000, Strings.Colors.Gold, Strings.OfficeColorDescriptions.Accent4);
                    p.Add(0x5B9BD5, Strings.Colors.Blue, Strings.OfficeColorDescriptions.Accent5);
                    p.Add(0x70AD47, Strings.Colors.Green, Strings.OfficeColorDescriptions.Accent6);
                    break;
            }
            return p;
        }
    }
}
