/*
 * Tests of the ribbon's theme colour tables and layout constants, its Office colour palettes and
 * the reading of saved colour values, design-string localization, and the drawing of a chart
 * menu's check mark. The localization test installs a dictionary-backed ResourceManager into the
 * static DesignStrings.ResourceManager and resets it in a finally block, which is why the class
 * sits in the "Localization" collection. The menu test shows a real form with a ribbon, drives the
 * host control's protected mouse handlers through reflection, and pumps messages. It then renders
 * the opened popup to a bitmap and looks for dark pixels inside the pressed item's image cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // The design strings keep static state: these tests must not run beside the other localization tests.
    [Collection("Localization")]
    public class RibbonStyleTests
    {
        [Fact]
        public void ThemeTablesGiveEachStyleKeyAColorOfItsTheme()
        {
            Assert.False(RibbonTheme.Light.IsDark);
            Assert.True(RibbonTheme.Dark.IsDark);
            Assert.NotEqual(RibbonTheme.Light.GetColor(StyleColor.Text), RibbonTheme.Dark.GetColor(StyleColor.Text));
            // the other names of a key index the same color
            Assert.Equal(RibbonTheme.Dark.GetColor(StyleColor.Text), RibbonTheme.Dark.GetColor(StyleColor.ControlText));
            // Brush keys are checked the same way: the hot and true-hot close button keys must
            // read the same colour.
            Assert.Equal(RibbonTheme.Light.GetColor(StyleBrush.FormHotCloseButton), RibbonTheme.Light.GetColor(StyleBrush.FormTrueHotCloseButton));
            // every key but the unselected tab's background has a color in both themes
            foreach (RibbonTheme theme in new[] { RibbonTheme.Light, RibbonTheme.Dark })
            {
                // None, TabDefault, GroupButton and ScrollBarButton are left out of the check; any
                // other key whose colour IsEmpty stays in the sequence, so Assert.Empty fails and
                // reports it.
                Assert.Empty(Enum.GetValues(typeof(StyleColor)).Cast<StyleColor>()
                    .Where(k => k != StyleColor.None && k != StyleColor.TabDefault && theme.GetColor(k).IsEmpty));
                Assert.Empty(Enum.GetValues(typeof(StyleBrush)).Cast<StyleBrush>()
                    .Where(k => k != StyleBrush.None && k != StyleBrush.GroupButton && k != StyleBrush.ScrollBarButton && theme.GetColor(k).IsEmpty));
            }
            // The constants are read from the type rather than from a theme: large items must be
            // taller than small ones, and the tab area must be exactly one tab high.
            Assert.True(RibbonTheme.GetConst(StyleConst.LargeItemHeight) > RibbonTheme.GetConst(StyleConst.SmallItemHeight));
            Assert.Equal(RibbonTheme.GetConst(StyleConst.TabAreaHeight), RibbonTheme.GetConst(StyleConst.TabHeight));
        }

        [Fact]
        public void ColorPaletteListsTheOfficeColorsAndReadsSavedValues()
        {
            // The Standard palette has 10 entries with Red at index 1; IndexOf returns -1 for a
            // colour outside it, such as Pink.
            RibbonColorPalette standard = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Standard);
            Assert.Equal(10, standard.Count);
            Assert.Equal("Red", standard[1].ColorName);
            Assert.Same(standard, standard[1].Palette);
            Assert.Equal(1, standard.IndexOf(Color.Red));
            Assert.Equal(-1, standard.IndexOf(Color.Pink));
            Assert.Equal(15, RibbonColorPalette.GetColorPalette(OfficeColorPalette.Highlight).Count);
            // In the Office palette, entry 4 is the one described as "Accent 1".
            RibbonColorPaletteEntry accent = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Office)[4];
            Assert.Equal("Accent 1", accent.Description);
            // the color as C1Ribbon saves it in XML ("color0x")
            Color saved = RibbonColorPalette.ValueOf(int.Parse(accent.Color.ToArgb().ToString("X8"), NumberStyles.AllowHexSpecifier));
            Assert.Equal(accent.Color.ToArgb(), saved.ToArgb());
        }

        /// <summary>
        /// Answers GetString from a dictionary and ignores the culture.
        /// </summary>
        class TableResourceManager : ResourceManager
        {
            readonly Dictionary<string, string> _table;
            public TableResourceManager(Dictionary<string, string> table) { _table = table; }
            public override string GetString(string name, CultureInfo culture)
            {
                // A name missing from the table gives null, which lets the lookup fall back to its
                // default text (see the "Ribbon.Groups" assertion).
                return _table.TryGetValue(name, out var s) ? s : null;
            }
        }

        [Fact]
        public void RibbonDesignStringsAreLocalizedThroughDesignStrings()
        {
            // Read before the swap, this gives the built-in English text.
            Assert.Equal("Load Ribbon Template", DesignStrings.MiscStrings.LoadRibbonTemplate);
            try
            {
                DesignStrings.ResourceManager = new TableResourceManager(new Dictionary<string, string>
                {
                    { "Ribbon.Tabs", "Registerkarten" }, { "Appearance", "Darstellung" }, { "MiscStrings.LoadSbTemplate", "Vorlage laden" },
                });
                Assert.Equal("Registerkarten", new C1DescriptionAttribute("Ribbon.Tabs", "The tabs").Description);
                Assert.Equal("Darstellung", new C1CategoryAttribute("Appearance").Category);
                Assert.Equal("Vorlage laden", DesignStrings.MiscStrings.LoadSbTemplate);
                // "Ribbon.Groups" is not in the table, so the attribute keeps the default text it
                // was given.
                Assert.Equal("The groups", new C1DescriptionAttribute("Ribbon.Groups", "The groups").Description);
            }
            finally
            {
                // Reset in finally, so a failed assertion does not leave the German table
                // installed for later tests in the collection.
                DesignStrings.ResourceManager = null;
            }
        }
    }

    // The chart menus' items, opened through the ribbon's mouse handling and drawn as a user sees them.
    [Collection("Licensing")]
    public class RibbonMenuStyleTests
    {
        /// <summary>
        /// Depth-first: returns the element itself if it matches, otherwise the first match among
        /// its children in order, or null when nothing matches.
        /// </summary>
        static Element Find(Element e, Func<Element, bool> match) =>
            match(e) ? e : e.Children.Cast<Element>().Select(c => Find(c, match)).FirstOrDefault(r => r != null);

        // Opens the menu with a click on it in the ribbon and checks that the pressed item draws dark (check mark)
        // pixels inside its image cell.
        static void AssertCheckMarkDrawn(RibbonMenu menu, Func<RibbonToggleButton> pressed)
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form { ClientSize = new Size(640, 300) })
            {
                var ribbon = new C1Ribbon();
                ribbon.Tabs.Add("Home").Groups.Add("Chart").Items.Add(menu);
                form.Controls.Add(ribbon);
                form.Show();
                Application.DoEvents();
                Control host = menu.XRibbonElement.HostControl;
                Rectangle r = menu.XRibbonElement.Bounds;
                // This is the centre of the menu element in host coordinates; bounds of (100, 20,
                // 40, 60) give (120, 50).
                var p = new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
                Cursor.Position = host.PointToScreen(p);
                // OnMouseMove, OnMouseDown and OnMouseUp are invoked in that order, with no button
                // on the move and Left on the down and up, which together make one click.
                foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    host.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                        .Invoke(host, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
                // Several passes of the message loop give the drop-down time to open and paint
                // before it is inspected.
                for (int i = 0; i < 10; i++)
                    Application.DoEvents();
                try
                {
                    Assert.True(menu.DroppedDown);
                    // The pressed item's image cell is found by its style name; a null result
                    // fails the test.
                    Element cell = Find(pressed().XRibbonElement, e => e.Style?.Name == "MenuToggleImageCell");
                    Assert.NotNull(cell);
                    Control popup = cell.HostControl;
                    using (var bmp = new Bitmap(popup.Width, popup.Height))
                    {
                        popup.DrawToBitmap(bmp, new Rectangle(Point.Empty, popup.Size));
                        // Inflate by -3 shrinks each side, so a 16x16 cell at (4, 4) becomes 10x10
                        // at (7, 7).
                        Rectangle inside = Rectangle.Inflate(cell.Bounds, -3, -3); // within a square's border
                        Assert.Contains(Enumerable.Range(inside.X, inside.Width).SelectMany(x => Enumerable.Range(inside.Y, inside.Height), (x, y) => bmp.GetPixel(x, y)),
                            c => c.GetBrightness() < 0.4f);
                    }
                }
                finally
                {
                    // Closed in finally so the popup does not outlive a failed assertion.
                    menu.DroppedDown = false;
                }
            }
        }

        [Fact]
        public void TrendLineMenuDrawsItsItemsAsMenuItemsWithTheCheckMarkOfTheCurrentChoice()
        {
            // The menu's first item is a toggle group, and its first button is the one expected to
            // be pressed.
            var menu = new C1.Win.Chart.Ribbon.TrendLineMenu(); // its items in a toggle group; None pressed
            AssertCheckMarkDrawn(menu, () => (RibbonToggleButton)((RibbonToggleGroup)menu.Items[0]).Items[0]);
        }
    }
}
