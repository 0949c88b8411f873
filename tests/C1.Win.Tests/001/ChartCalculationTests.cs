/*
 * Checks the statistics behind FlexChart's analysis series against answers worked out by hand:
 * box-plot quartiles and outliers, standard-error bars, linear trend fits with their regression
 * statistics, histogram binning with and without underflow and overflow bins, and grouping flat
 * records into a tree of sums. Each test builds its calculator or series directly on small arrays,
 * so every expected number can be traced by hand. Only the error-bar test goes through a
 * FlexChart, because the bar reads its values from the chart's data source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    // The computations behind the analysis series, on data with known answers.
    public class ChartCalculationTests
    {
        [Fact]
        public void BoxQuartilesFollowTheQuartileMethodAndFenceOutliers()
        {
            // The values are 1 to 9 out of order, so the series must sort them; the median is 5.
            // Inclusive quartiles take the median of each half with the middle value in it, {1..5}
            // and {5..9}, giving 3 and 7. Exclusive quartiles leave it out, {1,2,3,4} and
            // {6,7,8,9}, giving 2.5 and 7.5.
            var odd = new List<double> { 9, 1, 8, 2, 7, 3, 6, 4, 5 };
            var inc = new BoxPlotSeries("a", odd, QuartileCalculation.InclusiveMedian, true);
            var exc = new BoxPlotSeries("a", odd, QuartileCalculation.ExclusiveMedian, true);
            Assert.Equal(new[] { 3.0, 5, 7 }, new[] { inc.Q1, inc.Median, inc.Q3 });
            Assert.Equal(new[] { 2.5, 5, 7.5 }, new[] { exc.Q1, exc.Median, exc.Q3 });

            // 100 stands far above the rest, so it is the only outlier and Max becomes the largest
            // remaining value, 9. Mean still counts it: (45 + 100) / 10 = 14.5.
            var box = new BoxPlotSeries("b", new List<double> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 100 }, QuartileCalculation.InclusiveMedian, true);
            Assert.Equal(new[] { 100.0 }, box.Outliers);
            Assert.Equal(9, box.Max);
            Assert.Equal(14.5, box.Mean);
        }

        [Fact]
        public void ErrorBarStandardErrorCountsOnlyTheValidValues()
        {
            var e = new ErrorBar { Name = "e", Binding = "V", ErrorAmount = ErrorAmount.StandardError };
            // The NaN keeps its slot, so index 3 is still the value 15. The three valid values
            // have mean 15, and their squared deviations sum to 25 + 25 + 0 = 50; dividing by 3 -
            // 1 gives 25.
            var c = new FlexChart { DataSource = new[] { 10, double.NaN, 20, 15 }.Select(v => new { V = v }).ToList() };
            // Adding the bar to the chart's series connects it to the DataSource it reads V from.
            c.Series.Add(e);
            // the deviation of 10, 20 and 15 is 5, over the root of their count, 3
            Assert.Equal(15 + 5 / Math.Sqrt(3), e.GetErrorValues(ErrorValueType.Plus)[3], 9);
        }

        [Fact]
        public void TrendLineFitsPointsOnALineExactly()
        {
            // y = 2x + 1 gives 1, 3, 5, 7, 9, so Coeffs[0] must be the intercept 1 and Coeffs[1]
            // the slope 2. SampleCount 3 spreads three x samples over 0 to 4, namely 0, 2 and 4.
            // The third sample's y is 2 * 4 + 1 = 9.
            double[] x = { 0, 1, 2, 3, 4 }, y = x.Select(v => 2 * v + 1).ToArray();
            var calc = new TrendLineCalculator { FitType = FitType.Linear, SampleCount = 3 };
            calc.Calculate(x, y);
            Assert.Equal(1, calc.Coeffs[0], 9);
            Assert.Equal(2, calc.Coeffs[1], 9);
            Assert.Equal(new[] { 0.0, 2, 4 }, calc.XVals);
            Assert.Equal(9, calc.YVals[2], 9);

            // The fitted values are rebuilt from the coefficients; since they match y exactly, R
            // squared is 1 and the standard error 0.
            var stats = new RegressionStatistics(y, x.Select(v => FitFunctions.GetFunctionValue(FitType.Linear, calc.Coeffs, v)).ToArray(), 3);
            Assert.Equal(1, stats.Rsquared, 9);
            Assert.Equal(0, stats.StandardError, 9);
        }

        [Fact]
        public void HistogramCountsValuesInBinsOfTheWidth()
        {
            var calc = new HistogramBinCalculator { BinWidth = 2 };
            // Five values with width 2 give three entries in each array, and the expected first
            // array, 3, 1, 1, sums to the five values.
            calc.UpdateBindingHelper(new double[] { 1, 2, 2, 3, 7 }, null, ChartType.Histogram, null);
            Assert.Equal(new[] { 3.0, 1, 1 }, calc.XVals);
            Assert.Equal(new[] { 3.0, 4, 5 }, calc.YVals);
            Assert.Equal(new[] { 1.0, 3, 5 }, calc.FreqVals);
        }

        [Fact]
        public void RangedHistogramHasUnderflowAndOverflowBins()
        {
            var model = new HistogramModel
            {
                mode = HistogramBinning.BinWidth, BinWidth = 2,
                ShowUnderflowBin = true, UnderflowBin = 1, ShowOverflowBin = true, OverflowBin = 6
            };
            // With underflow bound 1 and overflow bound 6, the counts are 1, 3, 2, 1, 1. The 1 is
            // at or below 1; 2, 2 and 3 fall in (1, 3]; 4 and 5 in (3, 5]; 6 in (5, 6], a bin cut
            // to width 1 by the overflow bound; and 10 lies above 6.
            model.calculate(null, new double[] { 1, 2, 2, 3, 4, 5, 6, 10 }, ChartType.RangedHistogram, null);
            Assert.Equal(new[] { "\u22641", "(1, 3]", "(3, 5]", "(5, 6]", ">6" }, model.ToStrings());
            Assert.Equal(new[] { 1.0, 3, 2, 1, 1 }, model.YValues);
        }

        [Fact]
        public void FlatItemsGroupIntoATreeOfSums()
        {
            var items = new[] { new { Cat = "A", Sub = "x", V = 1.0 }, new { Cat = "A", Sub = "y", V = 2.0 },
                new { Cat = "A", Sub = "x", V = 3.0 }, new { Cat = "B", Sub = "z", V = 5.0 } };
            // Levels come from the comma-separated "Cat,Sub" path, and values are summed per
            // group: A/x gets 1 + 3 = 4, A/y gets 2 and B/z gets 5.
            var tree = TreeItemSource.GetItems(items, "V", "Cat,Sub", null);
            Assert.Equal(new[] { "A", "B" }, tree.Select(t => t.Name));
            Assert.Equal(new[] { "x", "y" }, tree[0].Items.Select(t => t.Name));
            Assert.Equal(new[] { 4.0, 2 }, tree[0].Items.Select(t => t.Value));
            Assert.Same(tree[0], tree[0].Items[1].ParentItem);
            // The y leaf comes from the single record items[1], which it keeps as OriginalItem,
            // while ParentItem links back to group A.
            Assert.Same(items[1], tree[0].Items[1].OriginalItem);
        }

        [Fact]
        public void HistogramOfEqualValuesCountsThemInOneBin()
        {
            var model = new HistogramModel();
            // A default model given three equal values makes one closed bin [4, 4] holding all
            // three, so a zero-width range still yields a bin.
            model.calculate(null, new double[] { 4, 4, 4 }, ChartType.RangedHistogram, null);
            Assert.Equal(new[] { "[4, 4]" }, model.ToStrings());
            Assert.Equal(new[] { 3.0 }, model.YValues);
        }
    }
}
