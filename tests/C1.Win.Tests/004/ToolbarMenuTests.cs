/*
 * Tests the chart toolbar menu items against a FlexChart. Each test places an item in a ToolStrip
 * inside the chart, clicks entries looked up by their text with Find, and checks the chart's
 * properties. The chart built by Chart, or by a test itself, is kept in the chart field, so
 * Dispose, which xUnit calls after each test, can free the strip items and their drop-downs before
 * the chart. Some tests call protected ToolStrip and Control handlers through reflection to stand
 * in for mouse and key input. The export test uses a timer to fill in the modal save dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Toolbar;
using Xunit;

namespace C1.Win.Tests
{
    public class ToolbarMenuTests : IDisposable
    {
        /// <summary>
        /// Set by Chart or by a test that builds its own chart. It stays null in tests that build
        /// none, and Dispose allows for that.
        /// </summary>
        FlexChart chart;

        class Item
        {
            public DateTime Date { get; set; }
            public double A { get; set; }
            public double B { get; set; }
        }

        // A chart with a ToolStrip whose "Chart" menu holds the item; the item finds the chart through its owners.
        FlexChart Chart(ToolStripMenuItem item)
        {
            // 400 daily rows with A = i and B = 2i. Only A gets a series, which leaves B free for
            // the series menu test; the range panel test relies on the last row being day 399.
            var data = Enumerable.Range(0, 400).Select(i => new Item { Date = new DateTime(2020, 1, 1).AddDays(i), A = i, B = 2 * i }).ToList();
            chart = new FlexChart { Size = new Size(400, 300), DataSource = data, BindingX = "Date" };
            chart.Series.Add(new Series { Name = "A", Binding = "A" });
            var top = new ToolStripMenuItem("Chart");
            top.DropDownItems.Add(item);
            var strip = new ToolStrip();
            strip.Items.Add(top);
            chart.Controls.Add(strip);
            // Opens the top menu and then the item, so the item's entries are looked up while
            // open, as a user would see them.
            top.ShowDropDown();
            item.ShowDropDown();
            return chart;
        }

        // disposed here, not by Mono's finalizers, which fail on the tool strip text boxes at exit
        public void Dispose()
        {
            // ToList copies the items, so freeing them cannot disturb the enumeration if it
            // changes the collection.
            foreach (var c in chart?.Controls.OfType<ToolStrip>() ?? Enumerable.Empty<ToolStrip>())
                foreach (var i in c.Items.Cast<ToolStripItem>().ToList())
                    Free(i);
            chart?.Dispose();
        }

        // Mono's item does not dispose its drop-down: left open, its next paint throws (the item has no parent any more)
        // and Mono answers with Application.Exit, which closes the forms of whatever test runs then
        static void Free(ToolStripItem item)
        {
            var menu = item as ToolStripDropDownItem;
            // Children are freed depth-first, before their own drop-down and item are disposed.
            foreach (var i in menu?.DropDownItems.Cast<ToolStripItem>().ToList() ?? new List<ToolStripItem>())
                Free(i);
            menu?.DropDown.Dispose();
            item.Dispose();
        }

        static ToolStripItem Find(ToolStripDropDownItem menu, string text)
        {
            // First throws if no entry has that text, which fails the test at the lookup.
            return menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == text);
        }

        [Fact]
        public void ChartTypeMenuSetsTheChartTypeAndStacking()
        {
            var menu = new ChartTypeMenuItem();
            var chart = Chart(menu);
            Find(menu, "Bar").PerformClick();
            Find(menu, "Stacked100pc").PerformClick();
            Assert.Equal(ChartType.Bar, chart.ChartType);
            Assert.Equal(Stacking.Stacked100pc, chart.Stacking);
        }

        // The items straight on a menu strip inside the chart, as RibbonExample's "Chart menus" form has them, the strip put
        // into the chart after them: a click on each opens its menu with its content
        [Fact]
        public void ItemsOnAStripInsideTheChartOpenTheirMenusOnAClick()
        {
            // Ten items, with the axis menu once for X and once for Y.
            var items = new ChartMenuItemBase[] { new ChartTypeMenuItem(), new StackingMenuItem(), new PaletteMenuItem(), new LegendMenuItem(),
                new DataLabelMenuItem(), new AxisMenuItem(AxisType.X), new AxisMenuItem(AxisType.Y), new SeriesMenuItem(), new ExportMenuItem(), new PrintMenuItem() };
            var data = Enumerable.Range(0, 10).Select(i => new Item { Date = new DateTime(2020, 1, 1).AddDays(i), A = i, B = 2 * i }).ToList();
            chart = new FlexChart { Dock = DockStyle.Fill, DataSource = data, BindingX = "Date" };
            chart.Series.Add(new Series { Name = "A", Binding = "A" });
            var strip = new MenuStrip();
            strip.Items.AddRange(items);
            chart.Controls.Add(strip);
            using (var form = new Form { ClientSize = new Size(1000, 300) })
            {
                form.Controls.Add(chart);
                form.Show();
                void Click(ToolStripItem item)
                {
                    // The centre of the item's Bounds, which are in the strip's coordinates, as
                    // the mouse handlers expect.
                    Point p = new Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2);
                    // Move, down, up in that order, as a real click produces them; the move
                    // carries no button and the other two carry the left button.
                    foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                        typeof(ToolStrip).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(strip, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
                }
                foreach (var item in items)
                {
                    Click(item);
                    // The item's text is the assert message, so a failure names the menu. More
                    // than one entry shows the menu was filled, not just opened.
                    Assert.True(item.DropDown.Visible && item.DropDownItems.Count > 1, item.Text);
                    Click(item); // closes it
                }
                Find(items[0], "Bar").PerformClick();
                Assert.Equal(ChartType.Bar, chart.ChartType);
                // Frees the strip items while the form still exists, before the using block
                // disposes it.
                Dispose();
            }
        }

        [Fact]
        public void StackingMenuStacksTheSeries()
        {
            var menu = new StackingMenuItem();
            var chart = Chart(menu);
            Find(menu, "Stacked").PerformClick();
            Assert.Equal(Stacking.Stacked, chart.Stacking);
        }

        [Fact]
        public void PaletteMenuSetsThePaletteAndShowsItsColours()
        {
            var menu = new PaletteMenuItem();
            var chart = Chart(menu);
            var dark = Find(menu, "Dark");
            dark.PerformClick();
            Assert.Equal(Palette.Dark, chart.Palette);
            // The "Dark" entry's image is a colour swatch. Its pixel at (4, 8) must match the
            // first palette colour, compared as an ARGB int.
            Assert.Equal((int)((IPalette)chart).GetColor(0), ((Bitmap)dark.Image).GetPixel(4, 8).ToArgb());
        }

        [Fact]
        public void LegendMenuMovesTheLegend()
        {
            var menu = new LegendMenuItem();
            var chart = Chart(menu);
            Find(menu, "Top").PerformClick();
            Assert.Equal(Position.Top, chart.Legend.Position);
        }

        [Fact]
        public void DataLabelMenuShowsTheValues()
        {
            var menu = new DataLabelMenuItem();
            var chart = Chart(menu);
            Find(menu, "Top").PerformClick();
            Assert.Equal(LabelPosition.Top, chart.DataLabel.Position);
            // Choosing a label position also sets the label content to show each point's value.
            Assert.Equal("{value}", chart.DataLabel.Content);
        }

        [Fact]
        public void AxisMenuSetsPositionGridReverseTicksAndTitle()
        {
            var menu = new AxisMenuItem(AxisType.Y);
            var chart = Chart(menu);
            Find(menu, "Right").PerformClick();
            Find(menu, "Minor Grid").PerformClick();
            Find(menu, "Reversed").PerformClick();
            // "Major Ticks" is a submenu, so "Cross" is looked up inside it.
            Find((ToolStripMenuItem)Find(menu, "Major Ticks"), "Cross").PerformClick();
            // Setting the text box's Text is enough to set the axis title.
            menu.DropDownItems.OfType<ToolStripTextBox>().First().Text = "Sales";
            var y = chart.AxisY;
            // Five values compared as one array, so a single assert reports them all.
            Assert.Equal(new object[] { Position.Right, true, true, TickMark.Cross, "Sales" },
                new object[] { y.Position, y.MinorGrid, y.Reversed, y.MajorTickMarks, y.Title });
        }

        [Fact]
        public void AxisMenuShowsTheActualRangeAndSetsTheTypedMinimum()
        {
            var menu = new AxisMenuItem(AxisType.Y);
            var chart = Chart(menu);
            // Drawing lays the chart out so its actual range is known. Closing and reopening the
            // menu then shows that range in the text boxes, where the second box holds the minimum
            // and the third the maximum.
            chart.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
            menu.HideDropDown();
            menu.ShowDropDown();
            var boxes = menu.DropDownItems.OfType<ToolStripTextBox>().ToList();
            Assert.Equal(chart.AxisY.ActualMax.ToString("G6"), boxes[2].Text);
            boxes[1].Text = "5";
            // The protected OnKeyDown is called with Enter on the inner TextBox to commit the
            // typed minimum.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(boxes[1].TextBox, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.Equal(5, chart.AxisY.Min);
            // Only the minimum is set; Max is left as NaN.
            Assert.True(double.IsNaN(chart.AxisY.Max));
        }

        [Fact]
        public void SeriesMenuAddsAFreeFieldAndRemovesASeries()
        {
            var menu = new SeriesMenuItem();
            var chart = Chart(menu);
            // The Add submenu lists data fields with no series yet; once B is added none is left,
            // so Add disappears.
            Find((ToolStripMenuItem)Find(menu, "Add"), "B").PerformClick();
            Assert.Equal(new[] { "A", "B" }, chart.Series.Select(s => s.Binding));
            Assert.DoesNotContain(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Add");
            // Each series has a submenu under its name that holds Remove.
            Find((ToolStripMenuItem)Find(menu, "A"), "Remove").PerformClick();
            Assert.Equal(new[] { "B" }, chart.Series.Select(s => s.Binding));
        }

        [Fact]
        public void CopyPutsTheChartOnTheClipboard()
        {
            var menu = new ExportMenuItem();
            Chart(menu);
            // Text is put on the clipboard first, so ContainsImage can only pass if Copy replaced
            // it with an image.
            Clipboard.SetText("text");
            Find(menu, "Copy").PerformClick();
            Assert.True(Clipboard.ContainsImage()); // Mono's clipboard does not give the image back in-process
        }

        static IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
        }

        [Fact]
        public void ExportSavesAPngOfTheChart()
        {
            var menu = new ExportMenuItem();
            Chart(menu);
            // A unique temporary path, so runs cannot clash.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".png");
            // A forms timer ticks on the UI thread during the save dialog's modal loop, so it can
            // fill in the dialog while PerformClick below is blocked.
            var t = new Timer { Interval = 300 };
            t.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && x.Visible);
                var name = f == null ? null : All(f).OfType<ComboBox>().FirstOrDefault(c => c.Text == "chart.png"); // Mono's own file dialog
                if (name == null) return; // not shown and filled in yet
                t.Stop();
                name.Text = path;
                // Ampersands are removed so that a mnemonic in the button text does not stop the
                // match.
                All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            };
            t.Start();
            Find(menu, "PNG..").PerformClick();
            // FromFile keeps the file open until the image is disposed, so the delete comes after
            // the using block. The saved size equals the chart's 400 by 300.
            using (var img = Image.FromFile(path))
                Assert.Equal(new Size(400, 300), img.Size);
            System.IO.File.Delete(path);
        }

        [Fact]
        public void RangePanelPresetShowsTheLastMonth()
        {
            var chart = Chart(new ToolStripMenuItem());
            var panel = new C1.Win.Chart.Ribbon.ChartRangePanel { Chart = chart };
            panel.Controls.OfType<Button>().First(b => b.Text == "1M").PerformClick();
            // The last row's date. The "1M" preset must set the X axis to the month ending on that
            // date, with Min and Max compared as OLE Automation dates.
            var last = new DateTime(2020, 1, 1).AddDays(399);
            Assert.Equal(new[] { last.AddMonths(-1).ToOADate(), last.ToOADate() }, new[] { chart.AxisX.Min, chart.AxisX.Max });
        }

        class NumericMenu : ChartMenuItemBase
        {
            public NumericMenu() : base(null, "Numeric") { }
            /// <summary>
            /// The range is 0 to 500 and the setter does nothing, so only the control's accepted
            /// value is tested.
            /// </summary>
            public NumericUpDown Add(double value) => AddNumericProperty("Width", value, v => { }, 0, 500);
        }

        // A numeric property whose value lies within its own range, though past the control's default 0..100
        [Fact]
        public void NumericPropertyTakesAValueWithinItsRange()
        {
            var menu = new NumericMenu();
            // 250 is only kept if the control's Maximum was raised to the given 500.
            Assert.Equal(250m, menu.Add(250).Value);
            // No chart holds this menu, so Dispose would not reach it; it is freed here.
            Free(menu);
        }

        // Rows of ExpandoObjects with an empty field (null): the toolbar still finds their number fields.
        [Fact]
        public void ChartDataSourceTakesExpandoRowsWithAnEmptyField()
        {
            IDictionary<string, object> row = new System.Dynamic.ExpandoObject();
            // A null field with no number type; only A must be reported as a value column.
            row["Name"] = null;
            row["A"] = 1.0;
            var source = new ChartDataSource();
            source.SetDataSource(new List<object> { row });
            Assert.Equal(new[] { "A" }, source.ValueColumns.Select(c => ((ColumnInfo)c).Name));
        }
    }
}
