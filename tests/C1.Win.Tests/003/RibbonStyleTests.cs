using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Resources;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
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
            Assert.Equal(RibbonTheme.Light.GetColor(StyleBrush.FormHotCloseButton), RibbonTheme.Light.GetColor(StyleBrush.FormTrueHotCloseButton));
            // every key but the unselected tab's background has a color in both themes
            foreach (RibbonTheme theme in new[] { RibbonTheme.Light, RibbonTheme.Dark })
            {
                Assert.Empty(Enum.GetValues(typeof(StyleColor)).Cast<StyleColor>()
                    .Where(k => k != StyleColor.None && k != StyleColor.TabDefault && theme.GetColor(k).IsEmpty));
                Assert.Empty(Enum.GetValues(typeof(StyleBrush)).Cast<StyleBrush>()
                    .Where(k => k != StyleBrush.None && k != StyleBrush.GroupButton && k != StyleBrush.ScrollBarButton && theme.GetColor(k).IsEmpty));
            }
            Assert.True(RibbonTheme.GetConst(StyleConst.LargeItemHeight) > RibbonTheme.GetConst(StyleConst.SmallItemHeight));
            Assert.Equal(RibbonTheme.GetConst(StyleConst.TabAreaHeight), RibbonTheme.GetConst(StyleConst.TabHeight));
        }

        [Fact]
        public void ColorPaletteListsTheOfficeColorsAndReadsSavedValues()
        {
            RibbonColorPalette standard = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Standard);
            Assert.Equal(10, standard.Count);
            Assert.Equal("Red", standard[1].ColorName);
            Assert.Same(standard, standard[1].Palette);
            Assert.Equal(1, standard.IndexOf(Color.Red));
            Assert.Equal(-1, standard.IndexOf(Color.Pink));
            Assert.Equal(15, RibbonColorPalette.GetColorPalette(OfficeColorPalette.Highlight).Count);
            RibbonColorPaletteEntry accent = RibbonColorPalette.GetColorPalette(OfficeColorPalette.Office)[4];
            Assert.Equal("Accent 1", accent.Description);
            // the color as C1Ribbon saves it in XML ("color0x")
            Color saved = RibbonColorPalette.ValueOf(int.Parse(accent.Color.ToArgb().ToString("X8"), NumberStyles.AllowHexSpecifier));
            Assert.Equal(accent.Color.ToArgb(), saved.ToArgb());
        }

        class TableResourceManager : ResourceManager
        {
            readonly Dictionary<string, string> _table;
            public TableResourceManager(Dictionary<string, string> table) { _table = table; }
            public override string GetString(string name, CultureInfo culture)
            {
                return _table.TryGetValue(name, out var s) ? s : null;
            }
        }

        [Fact]
        public void RibbonDesignStringsAreLocalizedThroughDesignStrings()
        {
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
                Assert.Equal("The groups", new C1DescriptionAttribute("Ribbon.Groups", "The groups").Description);
            }
            finally
            {
                DesignStrings.ResourceManager = null;
            }
        }
    }
}
