using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Chart;
using C1.Framework;
using C1.Win.Chart;
using C1.Win.Chart.Ribbon;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    /// <summary>
    /// Shares the Licensing collection, so these tests never run in parallel with others that
    /// change the license state.
    /// </summary>
    [Collection("Licensing")]
    public class ChartRibbonTabTests : IDisposable
    {
        FlexChart chart;
        C1Ribbon ribbon;

        class Item
        {
            public DateTime Date { get; set; }
            public double A { get; set; }
            public double B { get; set; }
        }

        // The chart tab that RibbonTools.InitRibbon builds (no designer host) on a ribbon over a chart, with more groups.
        ChartRibbonTab Tab(params RibbonGroup[] groups)
        {
            // 400 daily points from 1 Jan 2020, so the last date, day 399, is 3 Feb 2021. B is
            // left unbound so the Series menu has a free field to add.
            var data = Enumerable.Range(0, 400).Select(i => new Item { Date = new DateTime(2020, 1, 1).AddDays(i), A = i, B = 2 * i }).ToList();
            chart = new FlexChart { Size = new Size(400, 300), DataSource = data, BindingX = "Date" };
            chart.Series.Add(new Series { Name = "A", Binding = "A" });
            using (new LicenseState(ActivationState.TrialActivated))
                ribbon = new C1Ribbon();
            // The null stands for the absent designer host. The chart tab built here is taken as
            // Tabs[0].
            RibbonTools.InitRibbon(ribbon, chart, null);
            var tab = (ChartRibbonTab)ribbon.Tabs[0];
            foreach (var g in groups)
                tab.Groups.Add(g);
            foreach (IRefreshable g in tab.Groups)
                g.Refresh(); // what the toolbar's timer does each second: the groups find the chart
            return tab;
        }

        /// <summary>
        /// The fields stay null if Tab throws before assigning them.
        /// </summary>
        public void Dispose()
        {
            ribbon?.Dispose();
            chart?.Dispose();
        }

        static T Get<T>(RibbonItemCollection items, string text = null) where T : RibbonItem
        {
            // With text given, only buttons and menus can match. First throws when nothing
            // matches, failing the test.
            return items.OfType<T>().First(i => text == null || (i as RibbonButton)?.Text == text || (i as RibbonMenu)?.Text == text);
        }

        // A click on a toggle button as its element takes it: it toggles (as its group allows), then raises Click.
        static void Click(RibbonToggleButton t) => t.XRibbonElement.ExecuteDefaultAction();

        /// <summary>
        /// menu is an index into the group's items, and that item must be a RibbonMenu.
        /// </summary>
        static RibbonItemCollection Items(RibbonGroup g, int menu)
        {
            return ((RibbonMenu)g.Items[menu]).Items;
        }

        [Fact]
        public void ChartTypeGroupSetsTheTypeAndStacking()
        {
            var g = Tab().Groups[0];
            Click(Get<RibbonToggleButton>(Items(g, 0), "Bar"));
            Click(Get<RibbonToggleButton>(Items(g, 1), "Stacked"));
            Assert.Equal(ChartType.Bar, chart.ChartType);
            Assert.Equal(Stacking.Stacked, chart.Stacking);
        }

        [Fact]
        public void ChartTypeMenuOpensItsListOnTheShownRibbon()
        {
            var menu = (RibbonMenu)Tab().Groups[0].Items[0];
            using (var f = new Form())
            {
                f.Controls.Add(chart);
                f.Controls.Add(ribbon);
                f.Show();
                menu.DroppedDown = true;
                Assert.True(menu.DroppedDown);
                menu.DroppedDown = false;
            }
        }

        [Fact]
        public void SettingsGroupSetsPaletteDataLabelsAndLegend()
        {
            var g = Tab().Groups[1];
            Click(Get<RibbonToggleButton>(Items(g, 0), "Dark"));
            Click(Get<RibbonToggleButton>(Items(g, 1), "Top"));
            Click(Get<RibbonToggleButton>(Items(g, 2), "Left"));
            // Choosing a label position is also expected to set the label content to "{value}".
            Assert.Equal(new object[] { Palette.Dark, LabelPosition.Top, "{value}", Position.Left },
                new object[] { chart.Palette, chart.DataLabel.Position, chart.DataLabel.Content, chart.Legend.Position });
        }

        [Fact]
        public void AxesGroupSetsPositionGridReverseTicksRangeAndTitle()
        {
            var g = new AxesRibbonGroup();
            Tab(g);
            // The fifth menu of the axes group is checked against chart.AxisY.
            var y = Items(g, 4);
            Click(Get<RibbonToggleButton>(y, "Right"));
            Click(Get<RibbonToggleButton>(y, "Minor Grid"));
            Click(Get<RibbonToggleButton>(y, "Reversed"));
            Click(Get<RibbonToggleButton>(Get<RibbonMenu>(y, "Major Ticks").Items, "Cross"));
            // The menu's first text box feeds AxisY.Min, and its last feeds the title.
            y.OfType<RibbonTextBox>().First().Text = "5";
            g.Items.OfType<RibbonTextBox>().Last().Text = "Sales";
            var a = chart.AxisY;
            Assert.Equal(new object[] { Position.Right, true, true, TickMark.Cross, 5.0, "Sales" },
                new object[] { a.Position, a.MinorGrid, a.Reversed, a.MajorTickMarks, a.Min, a.Title });
        }

        [Fact]
        public void ElementsGroupSetsHeaderAndFooter()
        {
            var g = new ChartElementsRibbonGroup();
            Tab(g);
            g.Items.OfType<RibbonTextBox>().First().Text = "Sales";
            g.Items.OfType<RibbonTextBox>().Last().Text = "2020";
            Assert.Equal(new[] { "Sales", "2020" }, new[] { chart.Header.Content, chart.Footer.Content });
        }

        [Fact]
        public void AppearanceGroupSetsColoursAndFont()
        {
            var g = new ChartAppearanceRibbonGroup();
            Tab(g);
            var pickers = g.Items.OfType<ChartRibbonColorPicker>().ToList();
            pickers[0].Color = Color.Red;
            pickers[1].Color = Color.Yellow;
            var font = g.Items.OfType<RibbonFontComboBox>().First();
            // IndexOf gives -1 when the dialog font's family is not listed, and the name check
            // then fails.
            font.SelectedIndex = font.Items.IndexOf(SystemFonts.DialogFont.FontFamily.Name);
            var size = g.Items.OfType<RibbonComboBox>().Last();
            size.SelectedIndex = size.Items.IndexOf("14");
            Assert.Equal(new object[] { Color.Red, Color.Yellow, SystemFonts.DialogFont.FontFamily.Name, 14f },
                new object[] { chart.ForeColor, chart.BackColor, chart.Font.FontFamily.Name, chart.Font.Size });
        }

        [Fact]
        public void SeriesMenuAddsAFreeFieldAndRemovesASeries()
        {
            var g = new ChartRibbonGroup("Series");
            var menu = new SeriesRibbonMenu();
            g.Items.Add(menu);
            Tab(g);
            // A shown form is needed for the menus to drop down.
            using (var f = new Form { Controls = { chart, ribbon } })
            {
                f.Show();
                menu.DroppedDown = true;
                var add = Get<RibbonMenu>(menu.Items, "Add");
                add.DroppedDown = true;
                Get<RibbonButton>(add.Items, "B").PerformClick();
                Assert.False(add.DroppedDown); // the menu rebuilt its items: the open submenu let its popup go
                // Cleared before the form is disposed, so the chart and ribbon stay alive for the
                // asserts below and for Dispose.
                f.Controls.Clear();
            }
            Assert.Equal(new[] { "A", "B" }, chart.Series.Select(s => s.Binding));
            // With A and B both used there is no free field left, so no Add submenu remains.
            Assert.Empty(menu.Items.OfType<RibbonMenu>().Where(m => m.Text == "Add"));
            Get<RibbonButton>(Get<RibbonMenu>(menu.Items, "A").Items, "Remove").PerformClick();
            Assert.Equal(new[] { "B" }, chart.Series.Select(s => s.Binding));
        }

        [Fact]
        public void TrendLineGroupAddsAFitOfTheOrderAndRemovesIt()
        {
            var g = new TrendLineRibbonGroup();
            Tab(g);
            var fits = ((RibbonToggleGroup)Items(g, 0)[0]).Items;
            Click(Get<RibbonToggleButton>(fits, "Polynom"));
            // The order is set after Polynom is chosen. The fit binds the first series, A, and is
            // named after it.
            g.Items.OfType<RibbonNumericBox>().First().Value = 3;
            var trend = chart.Series.OfType<TrendLine>().Single();
            Assert.Equal(new object[] { FitType.Polynom, 3, "A", "Polynom (A)" }, new object[] { trend.FitType, trend.Order, trend.Binding, trend.Name });
            Click(Get<RibbonToggleButton>(fits, "None"));
            Assert.Empty(chart.Series.OfType<TrendLine>());
        }

        // The Format tab of the example's chart form, shown: it is too wide for the form, so the Trend Line group's Name
        // and Auto go to the tab's More menu; the Name box's text box stayed shown on the ribbon past the group (its
        // element was taken out of the group, and only the element taken out hid its own control). The Trend Line
        // group's separator is as high as the group.
        [Fact]
        public void TextBoxesShownOnTheFormatTabLieInTheirGroupsAndSeparatorsFillTheRow()
        {
            Tab();
            ribbon.HideTabHeaderRow = false;
            var format = new ChartRibbonTab(chart, "Format");
            format.Groups.Add(new AxesRibbonGroup());
            format.Groups.Add(new ChartElementsRibbonGroup());
            format.Groups.Add(new TrendLineRibbonGroup());
            ribbon.Tabs.Add(format);
            // This width is too narrow for the whole Format tab, which makes groups move to the
            // More menu.
            using (var f = new Form { ClientSize = new Size(1270, 560) })
            {
                f.Controls.Add(chart);
                f.Controls.Add(ribbon);
                f.Show();
                ribbon.SelectedTab = format;
                Application.DoEvents();
                var groups = format.Groups.Cast<RibbonGroup>().Select(x => x.XRibbonGroup.Bounds).ToList();
                // Every visible text box on the ribbon must lie wholly inside one group's bounds.
                Assert.All(ribbon.Controls.OfType<TextBox>().Where(c => c.Visible), c => Assert.Contains(groups, b => b.Contains(c.Bounds)));
                var g = format.Groups[2]; // with no caption row under the items in this view, a separator is as high as the row
                Assert.Equal(g.XRibbonGroup.Height, g.Items.OfType<RibbonSeparator>().Single().XRibbonElement.Height);
            }
        }

        [Fact]
        public void CopyPutsTheChartOnTheClipboard()
        {
            var g = Tab().Groups[2];
            // Text is put on the clipboard first, so ContainsImage can only be true once Copy has
            // replaced it.
            Clipboard.SetText("text");
            Get<RibbonButton>(g.Items, "Copy").PerformClick();
            Assert.True(Clipboard.ContainsImage());
        }

        // Export and print open their dialogs (save file, print, print preview) on the chart the button finds.
        [Fact]
        public void ExportAndPrintButtonsFindTheTabsChart()
        {
            var tab = Tab();
            // Chart is non-public and read through reflection.
            var chartOf = typeof(ChartRibbonButton).GetProperty("Chart", BindingFlags.NonPublic | BindingFlags.Instance);
            var buttons = tab.Groups[2].Items.Cast<RibbonItem>().Concat(tab.Groups[3].Items.Cast<RibbonItem>()).OfType<ChartRibbonButton>().ToList();
            Assert.Equal(6, buttons.Count);
            Assert.All(buttons, b => Assert.Same(chart, chartOf.GetValue(b)));
        }

        [Fact]
        public void TimeRangeGroupPresetAndDatesSetTheXRange()
        {
            var g = new TimeRangeRibbonGroup();
            Tab(g);
            Click(Get<RibbonToggleButton>(g.Items.OfType<RibbonToggleGroup>().First().Items, "1M"));
            var last = new DateTime(2020, 1, 1).AddDays(399);
            // The 1M preset ends at the last date and starts a month before: 3 Jan to 3 Feb 2021,
            // as OLE dates.
            Assert.Equal(new[] { last.AddMonths(-1).ToOADate(), last.ToOADate() }, new[] { chart.AxisX.Min, chart.AxisX.Max });
            g.Items.OfType<RibbonDatePicker>().First().Value = new DateTime(2020, 3, 1);
            // The picked date sets only AxisX.Min.
            Assert.Equal(new DateTime(2020, 3, 1).ToOADate(), chart.AxisX.Min);
        }

        // The BackColor picker of the appearance group (on the first tab, in the Simplified view InitRibbon sets) opens
        // its palette on a press on its arrow part, and a swatch picked there colours the chart's background.
        [Fact]
        public void AppearanceGroupBackColorPickerOpensItsPaletteOnItsArrow()
        {
            var g = new ChartAppearanceRibbonGroup();
            Tab(g);
            var picker = g.Items.OfType<ChartRibbonColorPicker>().Last();
            using (var f = new Form { ClientSize = new Size(1500, 400), Controls = { chart, ribbon } }) // wide enough for the whole tab
            {
                f.Show();
                f.Activate();
                Pump();
                Press(Find(picker.XRibbonElement, e => e is ObjectModelPanel)); // its arrow part
                Assert.True(picker.DroppedDown);
                var pane = (Element)picker.XDropDown.GetType().GetProperty("DropDownPane", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(picker.XDropDown);
                // Height under 30 selects the single-row panel of standard colours over the taller
                // ones.
                Rectangle r = Find(pane, e => e.GetType().Name == "ColorPalettePanel" && e.Bounds.Height < 30).Bounds; // the standard colours
                // Ten equal swatches put the sixth between 50% and 60% of the width; 11/20 is its
                // centre, for example x + 110 in a 200-pixel row.
                Press(pane, new Point(r.X + r.Width * 11 / 20, r.Y + r.Height / 2)); // the sixth: green
                // Compared as ARGB, since Color equality also compares the colour's name.
                Assert.Equal(Color.FromArgb(0, 176, 80).ToArgb(), chart.BackColor.ToArgb());
                f.Controls.Clear();
            }
        }

        static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        static Element Find(Element e, Func<Element, bool> match)
        {
            if (match(e))
                return e;
            return e.Children.Cast<Element>().Select(c => Find(c, match)).FirstOrDefault(r => r != null);
        }

        // The mouse moved to the element's centre (or p), pressed and released there through its host control's handling,
        // with the button state Control.MouseButtons answers (Mono's X11 driver keeps it) as a real one gives.
        static void Press(Element e, Point? p = null)
        {
            Control c = e.HostControl;
            Point at = p ?? new Point(e.Bounds.X + e.Bounds.Width / 2, e.Bounds.Y + e.Bounds.Height / 2);
            // The type exists only in Mono's WinForms on X11. Elsewhere state is null and the
            // first SetValue throws.
            var state = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);
            Cursor.Position = c.PointToScreen(at);
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
            {
                // Left only while OnMouseDown runs; None for the move and after the release, as a
                // real button gives.
                state.SetValue(null, name == "OnMouseDown" ? MouseButtons.Left : MouseButtons.None);
                c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                    .Invoke(c, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, at.X, at.Y, 0) });
            }
            Pump();
        }

        // The ribbon of a shown form, drawn as the form draws it, with the pixels where an element is drawn.
        static Bitmap Draw(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(Point.Empty, c.Size));
            return bmp;
        }

        static System.Collections.Generic.IEnumerable<Color> Pixels(Bitmap bmp, Rectangle r)
        {
            return Enumerable.Range(r.X, r.Width).SelectMany(x => Enumerable.Range(r.Y, r.Height).Select(y => bmp.GetPixel(x, y)));
        }

        // In the simplified view the export and print buttons show their text (beside their blank placeholder image),
        // also when their groups are made small to fit; the palette's swatch, wider than an icon, is fitted beside its text.
        [Fact]
        public void ExportPrintButtonsDrawTheirTextAndThePaletteImageSitsBesideItsText()
        {
            var tab = Tab(new ChartAppearanceRibbonGroup()); // as the example's chart form has it: the groups are made small to fit
            using (var f = new Form { ClientSize = new Size(1270, 400), Controls = { chart, ribbon } })
            {
                f.Show();
                Application.DoEvents();
                // Changing the palette after the form is shown makes the chart draw again with it.
                chart.Palette = Palette.Dark; // the chart draws again: the groups' menus take its settings
                Application.DoEvents();
                var palette = tab.Groups[1].Items[0].XRibbonElement;
                Bitmap bmp = Draw(palette.HostControl);
                var buttons = tab.Groups[2].Items.Cast<RibbonItem>().Concat(tab.Groups[3].Items.Cast<RibbonItem>()).OfType<ChartRibbonButton>();
                // A dark pixel within each button's bounds shows that its text was drawn.
                Assert.All(buttons, b => Assert.Contains(Pixels(bmp, b.XRibbonElement.Bounds), c => c.GetBrightness() < 0.4f));
                var text = palette.Children[0].Children.Cast<C1.Framework.Element>().First(e => e.GetType().GetProperty("Text")?.GetValue(e) as string == "Palette");
                // No bright, saturated pixel may fall inside the caption's bounds, so the coloured
                // swatch does not overlap the text.
                Assert.DoesNotContain(Pixels(bmp, text.Bounds), c => c.GetSaturation() > 0.5f && c.GetBrightness() > 0.2f);
                f.Controls.Clear();
            }
        }

        // The ForeColor picker of the appearance group (a split button laid out medium in the simplified view) draws its
        // black swatch beside its label, not over the label's first letter.
        [Fact]
        public void AppearanceGroupColorPickerSwatchSitsBesideItsText()
        {
            var g = new ChartAppearanceRibbonGroup();
            Tab(g);
            using (var f = new Form { ClientSize = new Size(1500, 400), Controls = { chart, ribbon } })
            {
                f.Show();
                Application.DoEvents();
                var picker = g.Items.OfType<ChartRibbonColorPicker>().First().XRibbonElement;
                Bitmap bmp = Draw(picker.HostControl);
                var text = Find(picker, e => e.Visible && e.GetType().GetProperty("Text")?.GetValue(e) as string == "ForeColor").Bounds;
                // The label's leftmost 4 pixels must hold no near-black pixel that the black
                // swatch would leave there.
                Assert.DoesNotContain(Pixels(bmp, new Rectangle(text.X, text.Y, 4, text.Height)), c => c.GetBrightness() < 0.1f);
                f.Controls.Clear();
            }
        }
    }
}
