using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    // The analysis series as a caller adds them to a FlexChart bound to a list of objects.
    public class AnalysisSeriesTests
    {
        class Item
        {
            public double X { get; set; }
            public string Name { get; set; }
            public double V { get; set; }
        }

        static List<Item> Items(params double[] v)
        {
            return v.Select((y, i) => new Item { X = i + 1, Name = ((char)('a' + i)).ToString(), V = y }).ToList();
        }

        static FlexChart Chart(object data, string bindingX, Series series)
        {
            var c = new FlexChart { Size = new Size(400, 300), DataSource = data, BindingX = bindingX };
            c.Series.Add(series);
            return c;
        }

        static Bitmap Draw(FlexChart c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        static int Pixel(Bitmap bmp, FlexChart c, double x, double y)
        {
            return bmp.GetPixel((int)c.AxisX.Convert(x), (int)c.AxisY.Convert(y)).ToArgb();
        }

        [Fact]
        public void HistogramDrawsTheCountOfEachBinFromZero()
        {
            var h = new Histogram { Name = "h", BindingX = "V", BinWidth = 2 };
            var c = Chart(Items(1, 2, 2, 3, 7), null, h);
            Draw(c).Dispose();
            Assert.Equal(0, c.AxisY.ActualMin);
            Assert.Equal(1, c.HitTest(new Point((int)c.AxisX.Convert(4), (int)c.AxisY.Convert(0.5))).PointIndex);
            Assert.True(c.AxisY.ActualMax < 5);
            h.CumulativeMode = true;
            Draw(c).Dispose();
            Assert.True(c.AxisY.ActualMax >= 5);
        }

        [Fact]
        public void FrequencyPolygonAndNormalCurveReplaceOrJoinTheBars()
        {
            var h = new Histogram { Name = "h", BindingX = "V", BinWidth = 2 };
            h.Style.FillColor = Color.Red;
            h.NormalCurve.LineStyle = new ChartStyle { StrokeColor = Color.Blue, StrokeWidth = 3 };
            var c = Chart(Items(1, 2, 2, 3, 7), null, h);
            using (var bmp = Draw(c))
                Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, c, 2, 1.3));
            h.HistogramAppearance = HistogramAppearance.FrequencyPolygon;
            using (var bmp = Draw(c))
                Assert.NotEqual(Color.Red.ToArgb(), Pixel(bmp, c, 2, 1.3));

            h.HistogramAppearance = HistogramAppearance.Histogram;
            h.NormalCurve.Visible = true;
            using (var bmp = Draw(c))
            {
                int x = (int)c.AxisX.Convert(4);
                Assert.Contains(Enumerable.Range(0, 300), y => bmp.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb());
            }
        }

        [Fact]
        public void RangedHistogramLabelsItsBinsOnTheAxis()
        {
            var h = new RangedHistogram { Name = "r", Binding = "V", BinMode = HistogramBinning.BinWidth, BinWidth = 2, ShowOverflowBin = true, OverflowBin = 5 };
            var c = Chart(Items(1, 2, 2, 3, 7), null, h);
            Draw(c).Dispose();
            Assert.Equal(new[] { "[1, 3]", "(3, 5]", ">5" }, ((IAxis)c.AxisX).CustomLabels.Values);
            Assert.Equal(0, c.AxisY.ActualMin);
            Assert.Equal(2, c.HitTest(new Point((int)c.AxisX.Convert(2), (int)c.AxisY.Convert(0.5))).PointIndex);
        }

        [Fact]
        public void RangedHistogramByCategorySumsAndSortsDescending()
        {
            var items = Items(1, 5, 2);
            items[2].Name = "a";
            var c = Chart(items, null, new RangedHistogram { Name = "r", Binding = "V", BindingX = "Name", SortDescending = true });
            Draw(c).Dispose();
            Assert.Equal(new[] { "b", "a" }, ((IAxis)c.AxisX).CustomLabels.Values);
            Assert.True(c.AxisY.ActualMax >= 5);
        }

        [Fact]
        public void WaterfallOfTenMinusThreeDrawsATotalOfSeven()
        {
            var w = new Waterfall { Name = "w", Binding = "V", RelativeData = true, ShowTotal = true, ConnectorLines = true };
            w.FallingStyle.FillColor = Color.Red;
            w.TotalStyle.FillColor = Color.Blue;
            w.ConnectorLineStyle.StrokeColor = Color.Lime;
            w.ConnectorLineStyle.StrokeWidth = 3;
            var c = Chart(Items(10, -3), "Name", w);
            using (var bmp = Draw(c))
            {
                Assert.Equal(new object[] { "a", "b", "Total" }, c.GetXItems());
                Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, c, 1, 8.5));
                Assert.NotEqual(Color.Red.ToArgb(), Pixel(bmp, c, 1, 5));
                Assert.Equal(Color.Blue.ToArgb(), Pixel(bmp, c, 2, 6.5));
                Assert.NotEqual(Color.Blue.ToArgb(), Pixel(bmp, c, 2, 7.5));
                Assert.Equal(Color.Lime.ToArgb(), bmp.GetPixel((int)c.AxisX.Convert(0.5), (int)c.AxisY.Convert(10)).ToArgb());
            }
            Assert.Equal(new[] { "Falling", "Total" }, Enumerable.Range(0, 2).Select(i => ((ISeries)w).GetLegendItemName(i)));
        }

        [Fact]
        public void WaterfallShowsStartAndIntermediateTotalsWithTheirLabels()
        {
            var w = new Waterfall
            {
                Name = "w", Binding = "V", RelativeData = true, Start = 5, StartLabel = "Begin", ShowIntermediateTotal = true,
                IntermediateTotalPositions = new List<int> { 1 }, IntermediateTotalLabels = new List<string> { "Sub" }
            };
            var c = Chart(Items(10, -3), "Name", w);
            Draw(c).Dispose();
            Assert.Equal(new object[] { "Begin", "a", "Sub", "b" }, c.GetXItems());
            Assert.Equal(new[] { 5.0, 15, 15, 12 }, w.GetValues(0));
            Assert.Equal(2, c.HitTest(new Point((int)c.AxisX.Convert(2), (int)c.AxisY.Convert(1))).PointIndex);
        }

        [Fact]
        public void BoxWhiskerDrawsOneBoxPerCategoryAndItsOutliers()
        {
            var items = Items(1, 2, 3, 4, 5, 10, 11, 12, 13, 14, 100);
            for (int i = 0; i < items.Count; i++)
                items[i].Name = i < 5 ? "a" : "b";
            var box = new BoxWhisker { Name = "box", Binding = "V", QuartileCalculation = QuartileCalculation.InclusiveMedian };
            box.Style.FillColor = Color.Red;
            box.Style.StrokeColor = Color.Blue;
            box.Style.StrokeWidth = 3;
            var c = Chart(items, "Name", box);
            using (var bmp = Draw(c))
            {
                Assert.Equal(new object[] { "a", "b" }, c.GetXItems());
                Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, c, 1, 11.5));
                Assert.NotEqual(Color.Blue.ToArgb(), Pixel(bmp, c, 1, 50));
            }
            // without outliers the whisker reaches the largest value
            box.ShowOutliers = false;
            using (var bmp = Draw(c))
                Assert.Equal(Color.Blue.ToArgb(), Pixel(bmp, c, 1, 50));
            items[10].V = 14;
            Draw(c).Dispose();
            Assert.True(c.AxisY.ActualMax < 50);
        }

        [Fact]
        public void BreakEvenLinesMeetAtFixedCostOverMargin()
        {
            var be = new BreakEven { FixedCost = 1000, VariableCost = 5, SalesPrice = 15 };
            be.BreakEvenStyle.StrokeColor = Color.Magenta;
            var c = new FlexChart { Size = new Size(400, 300) };
            c.Series.Add(be);
            using (var bmp = Draw(c))
            {
                Assert.Equal(Color.Magenta.ToArgb(), Pixel(bmp, c, 100, 300));
                Assert.NotEqual(Color.Magenta.ToArgb(), Pixel(bmp, c, 90, 300));
            }
            Assert.True(c.AxisX.ActualMax >= 117 && c.AxisY.ActualMax >= 1755);
            Assert.Equal(9, ((ISeries)be).GetLegendItemLength());
            Assert.Equal("Safety Margin", ((ISeries)be).GetLegendItemName(2));
        }

        [Fact]
        public void TrendLineApproximatesTheSeriesData()
        {
            var items = Items(0, 1, 4, 9, 16, 25);
            items.ForEach(it => it.X--);
            var t = new TrendLine { Name = "t", Binding = "V", FitType = FitType.Polynom, Order = 2, SampleCount = 11 };
            var c = Chart(items, "X", t);
            c.ChartType = ChartType.Scatter;
            Draw(c).Dispose();
            Assert.Equal(11, t.GetValues(1).Length);
            Assert.Equal(49, t.Approximate(7), 6);
            Assert.Equal(1, t.GetRegressionStatistics().Rsquared, 6);
            Assert.True(c.AxisX.ActualMin <= 0 && c.AxisX.ActualMax >= 5);
        }

        [Theory]
        [InlineData(ErrorAmount.FixedValue, 2, 12, 8)]
        [InlineData(ErrorAmount.Percentage, 0.1, 11, 9)]
        [InlineData(ErrorAmount.StandardError, 0, 12.886751, 7.113249)]
        [InlineData(ErrorAmount.StandardDeviation, 0, 20, 10)]
        [InlineData(ErrorAmount.Custom, 0, 13, 9)]
        public void ErrorBarEndsAreTheValuePlusAndMinusTheErrorAmount(ErrorAmount amount, double value, double plus, double minus)
        {
            var e = new ErrorBar { Name = "e", Binding = "V", ErrorAmount = amount, ErrorValue = value, CustomPlusErrorValue = 3, CustomMinusErrorValue = 1 };
            Chart(Items(10, 20, 15), "Name", e);
            Assert.Equal(plus, e.GetErrorValues(ErrorValueType.Plus)[0], 5);
            Assert.Equal(minus, e.GetErrorValues(ErrorValueType.Minus)[0], 5);
        }

        [Fact]
        public void ErrorBarIsDrawnOverItsColumnAndWidensTheAxis()
        {
            var e = new ErrorBar { Name = "e", Binding = "V", ErrorValue = 4, Direction = ErrorBarDirection.Plus };
            e.ErrorBarStyle.StrokeColor = Color.Lime;
            e.ErrorBarStyle.StrokeWidth = 3;
            var c = Chart(Items(10, 20), "Name", e);
            using (var bmp = Draw(c))
            {
                Assert.True(c.AxisY.ActualMax >= 24);
                Assert.Equal(Color.Lime.ToArgb(), Pixel(bmp, c, 1, 22));
                Assert.NotEqual(Color.Lime.ToArgb(), Pixel(bmp, c, 1, 18));
            }
        }

        [Fact]
        public void CustomErrorBarWithOnlyAPlusValueDrawsThePlusBar()
        {
            var e = new ErrorBar { Name = "e", Binding = "V", ErrorAmount = ErrorAmount.Custom, CustomPlusErrorValue = 4 };
            e.ErrorBarStyle.StrokeColor = Color.Lime;
            e.ErrorBarStyle.StrokeWidth = 3;
            var c = Chart(Items(10, 20), "Name", e);
            using (var bmp = Draw(c))
                Assert.Equal(Color.Lime.ToArgb(), Pixel(bmp, c, 1, 22));
        }

        [Fact]
        public void BoxWhiskerOfSmallValuesAfterAnotherSeriesIsDrawnInItsGroupAtItsScale()
        {
            var items = Items(0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9);
            items.ForEach(i => i.Name = "a");
            var box = new BoxWhisker { Name = "box", Binding = "V" };
            box.Style.FillColor = Color.Red;
            var c = Chart(items, "Name", new Series { Name = "s", Binding = "V", Visibility = SeriesVisibility.Legend });
            c.Series.Add(box);
            using (var bmp = Draw(c))
            {
                Assert.InRange(c.AxisY.ActualMax - c.AxisY.ActualMin, 0.8, 2);
                Assert.Equal(Color.Red.ToArgb(), Pixel(bmp, c, 0, 0.5));
            }
        }
    }
}
