using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// The statistics of one box of a box-and-whisker series: quartiles, whiskers, mean, outliers.
    /// </summary>
    internal class BoxPlotSeries
    {
        /// <summary>
        /// The 9 values of the box as a series point list: Min, Q1, Median, Q3, Max, Mean, (box), lowest and highest outlier.
        /// </summary>
        internal double[] PointValues;

        public BoxPlotSeries(object category, List<double> values, QuartileCalculation quartileCalculation, bool showOutliers)
        {
            Category = category;
            // Invalid values are dropped and the rest sorted ascending. The median and quartile
            // picks and the First/Last reads below depend on this order.
            Data = values.Where(v => DataUtils.IsValid(v)).OrderBy(v => v).ToList();
            Outliers = new List<double>();
            InnerPoints = new List<double>();
            Coords = new double[7];
            PointValues = Enumerable.Repeat(double.NaN, 9).ToArray();
            // With no valid values every coordinate is NaN, the statistics stay 0 and Valid
            // returns false.
            if (Data.Count == 0)
            {
                for (int i = 0; i < Coords.Length; i++)
                    Coords[i] = double.NaN;
                return;
            }
            Median = GetMedian(Data);
            int half = Data.Count / 2;
            bool odd = Data.Count % 2 == 1;
            // For the values 1..5, InclusiveMedian gives the halves [1,2,3] and [3,4,5] (Q1 2, Q3
            // 4). ExclusiveMedian gives [1,2] and [4,5] (Q1 1.5, Q3 4.5).
            var lower = Data.Take(odd && quartileCalculation == QuartileCalculation.InclusiveMedian ? half + 1 : half).ToList();
            var upper = Data.Skip(odd && quartileCalculation == QuartileCalculation.ExclusiveMedian ? half + 1 : half).ToList();
            // A half can be empty, e.g. a single value under ExclusiveMedian; the quartile then
            // falls back to the median.
            Q1 = lower.Count > 0 ? GetMedian(lower) : Median;
            Q3 = upper.Count > 0 ? GetMedian(upper) : Median;
            Mean = Data.Average();
            // Values more than 1.5 IQR outside the box are outliers: Q1 2 and Q3 4 give fences at
            // -1 and 7.
            double iqr = Q3 - Q1, lo = Q1 - 1.5 * iqr, hi = Q3 + 1.5 * iqr;
            foreach (var v in Data)
            {
                if (showOutliers && (v < lo || v > hi))
                    Outliers.Add(v);
                else
                    InnerPoints.Add(v);
            }
            // Whiskers end at the smallest and largest inner values. If every value is an outlier
            // they collapse to the box edges.
            Min = InnerPoints.Count > 0 ? InnerPoints.First() : Q1;
            Max = InnerPoints.Count > 0 ? InnerPoints.Last() : Q3;
            Coords = new[] { Min, Q1, Median, Q3, Max, Mean, double.NaN };
            Array.Copy(Coords, PointValues, Coords.Length);
            if (Outliers.Count > 0)
            {
                PointValues[7] = Outliers.First();
                PointValues[8] = Outliers.Last();
            }
        }

        static double GetMedian(List<double> sorted)
        {
            int n = sorted.Count;
            // Requires a sorted, non-empty list; with 4 items it averages items 1 and 2.
            return n % 2 == 1 ? sorted[n / 2] : 0.5 * (sorted[n / 2 - 1] + sorted[n / 2]);
        }

        public object Category { get; private set; }

        /// <summary>
        /// Gets the valid values, sorted.
        /// </summary>
        public List<double> Data { get; private set; }

        public double Min { get; private set; }
        public double Q1 { get; private set; }
        public double Median { get; private set; }
        public double Q3 { get; private set; }
        public double Max { get; private set; }
        public double Mean { get; private set; }
        public List<double> Outliers { get; private set; }
        public List<double> InnerPoints { get; private set; }

        /// <summary>
        /// Gets the hit-test values: Min, Q1, Median, Q3, Max, Mean, NaN (the whole box).
        /// </summary>
        public double[] Coords { get; private set; }

        public bool Valid()
        {
            return Data.Count > 0;
        }
    }

    /// <summary>
    /// Contract of a box-and-whisker series for the plotter and the renderers.
    /// </summary>
    internal interface IBoxWhiskerData : ISeries
    {
        QuartileCalculation QuartileCalculation { get; }
        bool ShowOutliers { get; }
        bool ShowMeanLine { get; }
        bool ShowMeanMarks { get; }
        bool ShowInnerPoints { get; }
        double GapWidth { get; }
        double GroupWidth { get; }

        /// <summary>
        /// Calculates the boxes, one for each category.
        /// </summary>
        List<BoxPlotSeries> CalculateBoxes();

        /// <summary>
        /// Gets the number of boxes (distinct categories).
        /// </summary>
        int CalculateDistinctGroupCount();

        /// <summary>
        /// Gets the distinct categories of the x items.
        /// </summary>
        List<object> UpdateXItems(List<object> xItems);
    }
}
