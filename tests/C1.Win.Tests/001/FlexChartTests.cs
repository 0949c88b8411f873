/*
 * Covers FlexChart's core features: hit testing on columns, bars, points, the legend and the
 * header; stacking; axis limits and log scales; binding to lists and DataTables; axis data labels;
 * the zero line; area fills; tooltips; zoom and pan behaviours; image export; alternate symbol
 * styles; and rotated candlesticks. Items builds rows whose X runs from 1, whose Name is padded
 * with spaces and whose B is always 5. Chart binds those rows to a 400 by 300 chart with one
 * series per binding string. Most tests call Draw first, because Axis.Convert pixels and hit tests
 * depend on the layout that a render computes.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.Chart.Interaction;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    public class FlexChartTests
    {
        /// <summary>
        /// X is the 1-based position, Name a padded label, A the value under test, and B a second
        /// bindable value.
        /// </summary>
        class Item
        {
            public double X { get; set; }
            public string Name { get; set; }
            public double A { get; set; }
            public double B { get; set; }
        }

        /// <summary>
        /// Each Name gets a space on both sides for the data-label test to trim, and B starts at 5
        /// for every row.
        /// </summary>
        static List<Item> Items(params double[] a)
        {
            var l = new List<Item>();
            for (int i = 0; i < a.Length; i++)
                l.Add(new Item { X = i + 1, Name = " n" + i + " ", A = a[i], B = 5 });
            return l;
        }

        /// <summary>
        /// A binding string may list several comma-separated fields, as the bubble and financial
        /// tests do; each string still makes one series named after it.
        /// </summary>
        static FlexChart Chart(ChartType type, object data, string bindingX, params string[] bindings)
        {
            var c = new FlexChart { Size = new Size(400, 300), ChartType = type, DataSource = data, BindingX = bindingX };
            foreach (var b in bindings)
                c.Series.Add(new Series { Name = b, Binding = b });
            return c;
        }

        static Bitmap Draw(FlexChart c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        [Fact]
        public void ColumnChartHitTestsTheSecondBarAtItsPoint()
        {
            // With no BindingX, points sit at their 0-based index, so x = 1 is the second bar, 20
            // high, and y = 10 is inside it.
            var c = Chart(ChartType.Column, Items(10, 20, 30), null, "A");
            Draw(c).Dispose();
            var pt = new Point((int)c.AxisX.Convert(1), (int)c.AxisY.Convert(10));
            var hti = c.HitTest(pt);
            Assert.Equal(ChartElement.PlotArea, hti.ChartElement);
            Assert.Same(c.Series[0], hti.Series);
            Assert.Equal(1, hti.PointIndex);
        }

        [Fact]
        public void BarChartSwapsTheAxes()
        {
            var c = Chart(ChartType.Bar, Items(10, 20, 30), null, "A");
            Draw(c).Dispose();
            // Bar charts put values on AxisX and categories on AxisY, so (10, 2) lies inside the
            // third bar, whose value is 30. PointToData turns the same pixel back into category 2.
            var hti = c.HitTest(new Point((int)c.AxisX.Convert(10), (int)c.AxisY.Convert(2)));
            Assert.Equal(2, hti.PointIndex);
            Assert.True(c.AxisX.ActualMax >= 30);
            Assert.Equal(2, c.PointToData(new Point((int)c.AxisX.Convert(10), (int)c.AxisY.Convert(2))).Y, 0);
        }

        [Fact]
        public void StackingSumsTheSeries()
        {
            var c = Chart(ChartType.Column, Items(10, 20, 30), null, "A", "B");
            Draw(c).Dispose();
            // Unstacked, the highest value is A's 30. Stacked, the last column reaches 30 + 5 =
            // 35. At 100 per cent, every column totals 1.
            Assert.True(c.AxisY.ActualMax < 35);
            c.Stacking = Stacking.Stacked;
            Draw(c).Dispose();
            Assert.True(c.AxisY.ActualMax >= 35);
            c.Stacking = Stacking.Stacked100pc;
            Draw(c).Dispose();
            Assert.Equal(1, c.AxisY.ActualMax, 6);
        }

        [Fact]
        public void MinAndMaxLimitTheAxis()
        {
            var c = Chart(ChartType.Line, Items(10, 20, 30), "X", "A");
            c.AxisY.Min = 0;
            c.AxisY.Max = 50;
            Draw(c).Dispose();
            // The explicit Min and Max replace the data range of 10 to 30, while X starts at the
            // first item's X, 1.
            Assert.Equal(0, c.AxisY.ActualMin);
            Assert.Equal(50, c.AxisY.ActualMax);
            Assert.Equal(1, c.AxisX.ActualMin, 0);
        }

        [Fact]
        public void LogAxisPlacesDecadesAtEqualDistances()
        {
            // A log base 10 scale gives each factor of ten the same pixel step. Larger values have
            // smaller pixel y, so both differences are positive.
            var c = Chart(ChartType.Scatter, Items(1, 10, 100, 1000), "X", "A");
            c.AxisY.LogBase = 10;
            Draw(c).Dispose();
            double d1 = c.AxisY.Convert(10) - c.AxisY.Convert(100);
            double d2 = c.AxisY.Convert(100) - c.AxisY.Convert(1000);
            // d1 > 10 rules out a collapsed axis, on which both distances would be equal for no
            // reason.
            Assert.True(d1 > 10);
            Assert.Equal(d1, d2, 3);
        }

        [Fact]
        public void SeriesBindToADataTable()
        {
            var t = new DataTable();
            t.Columns.Add("X", typeof(double));
            t.Columns.Add("V", typeof(double));
            t.Rows.Add(1.0, -5.0);
            t.Rows.Add(2.0, 15.0);
            var c = Chart(ChartType.LineSymbols, t, "X", "V");
            // The series values and the data range both come back as the V column in row order.
            Assert.Equal(new[] { -5.0, 15.0 }, c.Series[0].GetValues(0));
            Assert.Equal(new[] { -5.0, 15.0 }, c.GetDataRange(0));
        }

        [Fact]
        public void AHandlerOfTheSeriesChangeSeesTheNewSeriesInTheList()
        {
            var c = Chart(ChartType.Line, Items(1, 2), null, "A");
            int seen = c.Series.List.Count;
            // The handler reads List.Count, so seeing 2 means the new series is already in the
            // list when CollectionChanged fires.
            c.Series.CollectionChanged += (s, e) => seen = c.Series.List.Count;
            c.Series.Add(new Series { Binding = "B" });
            Assert.Equal(2, seen);
        }

        [Fact]
        public void HeaderAndLegendAreHitTested()
        {
            var c = Chart(ChartType.Column, Items(10, 20, 30), null, "A");
            c.Header.Content = "Title";
            Draw(c).Dispose();
            // (200, 8) is at the top centre of the 400 by 300 chart, where the header is expected.
            Assert.Equal(ChartElement.Header, c.HitTest(new Point(200, 8)).ChartElement);
            c.Legend.Position = Position.None;
            Draw(c).Dispose();
            // Without the legend, the plot stretches right, which puts the last category, index 2,
            // beyond x 300.
            Assert.True(c.AxisX.Convert(2) > 300);
        }

        [Fact]
        public void AxisDataLabelShowsTrimmedSeriesLabels()
        {
            var c = Chart(ChartType.Column, Items(1, 2, 3), "Name", "A");
            // Series visibility takes the labels from the Name binding, trimmed by default, so "
            // n0 " becomes "n0".
            c.AxisX.DataLabel.LabelsVisibility = DataLabelVisibility.Series;
            Draw(c).Dispose();
            var labels = ((IAxis)c.AxisX).CustomLabels;
            Assert.Equal(new[] { "n0", "n1", "n2" }, labels.Values);
            c.AxisX.DataLabel.TrimWhiteSpaces = false;
            // With trimming turned off the spaces stay; key 1 is the second item.
            Assert.Equal(" n1 ", ((IAxis)c.AxisX).CustomLabels[1]);
            c.AxisX.DataLabel.Visible = false;
            // Hiding the data label also switches the axis Labels off.
            Assert.False(c.AxisX.Labels);
        }

        [Fact]
        public void ZeroLineIsDrawnAtZero()
        {
            var c = Chart(ChartType.Scatter, Items(-10, 10), "X", "A");
            c.AxisY.Style.StrokeColor = Color.Red;
            // The axis line is red and the major grid is off, so the pixel at x 200 on the zero
            // row is red only when the zero line is drawn.
            c.AxisY.MajorGrid = false;
            int y;
            using (var bmp = Draw(c))
            {
                // With values -10 and 10, zero lies inside the range. y is taken once and reused
                // for the second draw.
                y = (int)c.AxisY.Convert(0);
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(200, y).ToArgb());
            }
            c.AxisY.ZeroLine = true;
            using (var bmp = Draw(c))
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(200, y).ToArgb());
        }

        [Theory]
        [InlineData(ChartType.LineSymbols)]
        [InlineData(ChartType.SplineSymbols)]
        [InlineData(ChartType.StepSymbols)]
        [InlineData(ChartType.Bubble)]
        public void PointChartsHitTestThePoint(ChartType type)
        {
            // X = 2 is the second item, value 20, so the hit must be point index 1 within 3
            // pixels; bubbles also bind the B field.
            var c = Chart(type, Items(10, 20, 30), "X", type == ChartType.Bubble ? "A,B" : "A");
            Draw(c).Dispose();
            var hti = c.HitTest(new Point((int)c.AxisX.Convert(2), (int)c.AxisY.Convert(20)));
            Assert.Equal(1, hti.PointIndex);
            Assert.True(hti.Distance < 3);
        }

        [Theory]
        [InlineData(ChartType.Candlestick)]
        [InlineData(ChartType.HighLowOpenClose)]
        public void FinancialChartsSpanHighAndLow(ChartType type)
        {
            var items = Items(10, 20, 30);
            // The four comma-separated fields feed one financial series. B of the second item
            // becomes -15 after binding, so the values must be read at draw time, and the Y axis
            // must reach from -15 up to at least 30.
            var c = Chart(type, items, "X", "A,B,X,A");
            items[1].B = -15;
            Draw(c).Dispose();
            Assert.True(c.AxisY.ActualMin <= -15 && c.AxisY.ActualMax >= 30);
        }

        [Fact]
        public void AreaChartsDrawBelowTheLine()
        {
            var c = Chart(ChartType.Area, Items(10, 20, 30), "X", "A");
            // With Min 0, the point (2, 10) lies between the axis bottom and the line's 20 at x 2.
            // There the area should be red, which is checked with a margin rather than an exact
            // colour.
            c.AxisY.Min = 0;
            c.Palette = Palette.Custom;
            c.CustomPalette = new[] { Color.Red };
            using (var bmp = Draw(c))
            {
                var p = bmp.GetPixel((int)c.AxisX.Convert(2), (int)c.AxisY.Convert(10));
                Assert.True(p.R > 200 && p.G < 150, p.ToString());
            }
        }

        [Fact]
        public void LegendHitTestGivesTheSeries()
        {
            var c = Chart(ChartType.Column, Items(10, 20, 30), null, "A", "B");
            Draw(c).Dispose();
            HitTestInfo hti = null;
            // Scans the column x = 385, near the right edge where the legend sits, every 2 pixels
            // until a hit names a series. If none does, hti keeps the last hit and the asserts
            // fail.
            for (int y = 0; y < 300 && (hti == null || hti.Series == null); y += 2)
                hti = c.HitTest(new Point(385, y));
            Assert.Equal(ChartElement.Legend, hti.ChartElement);
            Assert.Same(c.Series[0], hti.Series);
        }

        [Fact]
        public void TooltipFormatsThePointUnderTheMouse()
        {
            var c = Chart(ChartType.LineSymbols, Items(10, 20, 30), "X", "A");
            c.ToolTip.Content = "{seriesName}: {y}";
            Draw(c).Dispose();
            var pt = new Point((int)c.AxisX.Convert(2), (int)c.AxisY.Convert(20));
            // (2, 20) is point index 1 of series A, so {seriesName}: {y} becomes A: 20. The same x
            // at value 0 is away from any point and gives no text.
            Assert.Equal("A: 20", c.GetTooltipText(pt));
            Assert.Null(c.GetTooltipText(new Point(pt.X, (int)c.AxisY.Convert(0))));
        }

        static void Mouse(FlexChart c, string method, MouseButtons button, Point pt, int delta = 0)
        {
            // Raises a protected Control mouse handler by reflection, with delta carrying the
            // wheel amount.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(button, 0, pt.X, pt.Y, delta) });
        }

        [Fact]
        public void ZoomAndTranslateBehavioursChangeTheAxisRange()
        {
            var c = Chart(ChartType.Scatter, Items(10, 20, 30, 40, 50), "X", "A");
            IBehavior zoom = new ZoomBehavior { Chart = c }, pan = new TranslateBehavior { Chart = c };
            // OnAttach is called by hand so the behaviours hook into the chart before the first
            // draw.
            zoom.OnAttach();
            pan.OnAttach();
            Draw(c).Dispose();
            var center = new Point((int)c.AxisX.Convert(3), (int)c.AxisY.Convert(30));
            // A wheel step of 120 at (3, 30) zooms in, so the explicit Min-to-Max span is narrower
            // than the range drawn before.
            Mouse(c, "OnMouseWheel", MouseButtons.None, center, 120);
            Assert.True(c.AxisX.Max - c.AxisX.Min < c.AxisX.ActualMax - c.AxisX.ActualMin);
            Draw(c).Dispose();
            double min = c.AxisX.Min;
            Mouse(c, "OnMouseDown", MouseButtons.Left, center);
            // After a redraw, dragging 20 pixels right with the left button shifts the view toward
            // lower x, so Min drops below its value from before the drag.
            Mouse(c, "OnMouseMove", MouseButtons.Left, new Point(center.X + 20, center.Y));
            Assert.True(c.AxisX.Min < min);
        }

        [Fact]
        public void SaveImageWritesPngJpgAndSvg()
        {
            var c = Chart(ChartType.Column, Items(10, 20, 30), null, "A");
            foreach (var format in new[] { ImageFormat.Png, ImageFormat.Jpg })
                using (var ms = new MemoryStream())
                {
                    // 200 by 150 is not the control's size, so the image must follow the requested
                    // size.
                    c.SaveImage(ms, format, 200, 150);
                    ms.Position = 0;
                    using (var img = Image.FromStream(ms))
                        Assert.Equal(new Size(200, 150), img.Size);
                }
            using (var ms = new MemoryStream())
            {
                // With no size given, the SVG takes the control's width, 400.
                c.SaveImage(ms, ImageFormat.Svg);
                ms.Position = 0;
                var svg = XDocument.Load(ms).Root;
                Assert.Equal("400", svg.Attribute("width").Value);
                // the three bars and the legend marker
                Assert.Equal(4, svg.Descendants(svg.Name.Namespace + "rect").Count(r => (string)r.Attribute("fill") == "#5B9BD5"));
            }
        }

        [Fact]
        public void LineSymbolsAfterANullPointDrawTheNegativeMarkerInTheAltStyle()
        {
            // The NaN at index 1 is the null point, and the last item, at X 4, holds -30.
            var c = Chart(ChartType.LineSymbols, Items(10, double.NaN, 20, -30), "X", "A");
            var s = (Series)c.Series[0];
            s.SymbolSize = 12;
            // SymbolSize 12 makes each marker large enough that the pixel at its centre shows the
            // marker's own colour.
            s.AltStyle = new ChartStyle { FillColor = Color.Red, StrokeColor = Color.Red };
            using (var bmp = Draw(c))
            {
                // The negative marker after the gap takes the red AltStyle, while the positive 20
                // at X 3 keeps the normal style.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel((int)c.AxisX.Convert(4), (int)c.AxisY.Convert(-30)).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel((int)c.AxisX.Convert(3), (int)c.AxisY.Convert(20)).ToArgb());
            }
        }

        /// <summary>
        /// Carries a TimeSpan value so the test can check how a series reads TimeSpan fields.
        /// </summary>
        class Span
        {
            public double X { get; set; }
            public System.TimeSpan T { get; set; }
        }

        [Fact]
        public void ASeriesOfTwoThousandItemsReadsATimeSpanAsFewerItemsDo()
        {
            // The first three values, 0, 12 and 24 hours, must read as 0, 0.5 and 1, their length
            // in days, for a list of 2000 items too.
            var items = Enumerable.Range(0, 2000).Select(i => new Span { X = i, T = System.TimeSpan.FromHours(12 * i) }).ToList();
            var c = Chart(ChartType.Line, items, "X", "T");
            Draw(c).Dispose();
            Assert.Equal(new[] { 0, 0.5, 1 }, ((ISeries)c.Series[0]).GetValues(0).Take(3));
        }

        [Fact]
        public void ARotatedCandleGivesItsSymbolEventAPointOnTheCandle()
        {
            // A Bar chart with its series switched to Candlestick draws rotated candles; the
            // handler collects the point passed for each candle.
            var c = Chart(ChartType.Bar, Items(10, 20, 30), "X", "A,B,X,A");
            var s = c.Series[0];
            ((ISeries)s).ChartType = ChartType.Candlestick;
            var points = new List<PointF>();
            s.SymbolRendering += (o, e) => points.Add(e.Point);
            Draw(c).Dispose();
            // One event fires per item, and the third point must hit-test back to item index 2.
            Assert.Equal(3, points.Count);
            Assert.Equal(2, c.HitTest(Point.Round(points[2])).PointIndex);
        }
    }
}
