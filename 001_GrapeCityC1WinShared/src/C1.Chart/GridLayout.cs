using System;
using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// How a grid length is taken.
    /// </summary>
    public enum GridUnitType
    {
        /// <summary>The size is shared like one star.</summary>
        Auto,
        /// <summary>The size is in pixels.</summary>
        Pixel,
        /// <summary>The size is a weighted share of the free space.</summary>
        Star
    }

    /// <summary>
    /// The width of a column or the height of a row of plot areas.
    /// </summary>
    public struct GridLength
    {
        public GridLength(double value)
            : this(value, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public static GridLength Auto
        {
            get { return new GridLength(1, GridUnitType.Auto); }
        }

        public double Value { get; private set; }

        public GridUnitType GridUnitType { get; private set; }

        public bool IsAbsolute
        {
            get { return GridUnitType == GridUnitType.Pixel; }
        }
    }

    /// <summary>
    /// Shares the plot size among the rows and columns of plot areas.
    /// </summary>
    internal static class GridLayout
    {
        public static double[] ComputeColumnWidths(double total, int count, IList<IPlotArea> areas)
        {
            return Compute(total, count, areas, true);
        }

        public static double[] ComputeRowHeights(double total, int count, IList<IPlotArea> areas)
        {
            return Compute(total, count, areas, false);
        }

        static double[] Compute(double total, int count, IList<IPlotArea> areas, bool columns)
        {
            var lengths = new GridLength[count];
            for (int i = 0; i < count; i++)
                lengths[i] = GridLength.Auto;
            foreach (var pa in areas)
            {
                int i = columns ? pa.Column : pa.Row;
                if (i >= 0 && i < count)
                    lengths[i] = columns ? pa.Width : pa.Height;
            }
            double fixedSum = 0, stars = 0;
            foreach (var gl in lengths)
            {
                if (gl.IsAbsolute)
                    fixedSum += gl.Value;
                else
                    stars += gl.Value > 0 ? gl.Value : 1;
            }
            double free = Math.Max(0, total - fixedSum);
            var result = new double[count];
            for (int i = 0; i < count; i++)
            {
                var gl = lengths[i];
                result[i] = gl.IsAbsolute ? gl.Value : free * (gl.Value > 0 ? gl.Value : 1) / stars;
            }
            return result;
        }
    }
}
