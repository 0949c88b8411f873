/*
 * Turns a sequence of pixel points into a denser polyline along a Catmull-Rom curve. Interpolate
 * splits each segment into about one step per 3 px of its length, between 1 and 100 steps.
 * Calculate caps that length by the larger side of the clip rectangle, and BSpline uses no cap.
 */
using System;
using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// Smooth curve (Catmull-Rom spline) through points given in pixels.
    /// </summary>
    internal class SplineInterpolator
    {
        double[] _xs;
        double[] _ys;

        public SplineInterpolator(double[] xs, double[] ys)
        {
            _xs = xs;
            _ys = ys;
        }

        /// <summary>
        /// Gets the points of the curve; the clip rectangle limits how finely long segments are split.
        /// </summary>
        public Tuple<double[], double[]> Calculate(_Rect clip)
        {
            var r = Interpolate(_xs, _ys, Math.Max(clip.Width, clip.Height));
            return Tuple.Create(r.xNew, r.yNew);
        }

        public static (double[] xNew, double[] yNew) BSpline(IList<double> x, IList<double> y)
        {
            return Interpolate(x, y, double.MaxValue);
        }

        static (double[] xNew, double[] yNew) Interpolate(IList<double> x, IList<double> y, double maxLength)
        {
            int n = Math.Min(x.Count, y.Count);
            var xs = new List<double>();
            var ys = new List<double>();
            for (int i = 0; i < n - 1; i++)
            {
                // The first and last points are reused as their own missing neighbours, so the end
                // segments still have four control points.
                double x0 = x[Math.Max(i - 1, 0)], y0 = y[Math.Max(i - 1, 0)];
                double x1 = x[i], y1 = y[i], x2 = x[i + 1], y2 = y[i + 1];
                double x3 = x[Math.Min(i + 2, n - 1)], y3 = y[Math.Min(i + 2, n - 1)];
                // The length is measured as |dx| + |dy|. For example, the segment (0,0)-(30,40)
                // gives 70, which yields 23 steps.
                double len = Math.Min(maxLength, Math.Abs(x2 - x1) + Math.Abs(y2 - y1));
                int steps = Math.Max(1, Math.Min(100, (int)(len / 3)));
                for (int k = 0; k < steps; k++)
                {
                    // t runs from 0 up to just below 1, so each segment adds its start point but
                    // not its end; the next segment's start supplies that end.
                    double t = (double)k / steps, t2 = t * t, t3 = t2 * t;
                    xs.Add(0.5 * (2 * x1 + (x2 - x0) * t + (2 * x0 - 5 * x1 + 4 * x2 - x3) * t2 + (3 * x1 - x0 - 3 * x2 + x3) * t3));
                    ys.Add(0.5 * (2 * y1 + (y2 - y0) * t + (2 * y0 - 5 * y1 + 4 * y2 - y3) * t2 + (3 * y1 - y0 - 3 * y2 + y3) * t3));
                }
            }
            // The final point is added once at the end. No points give empty arrays, and a single
            // point gives just that point.
            if (n > 0)
            {
                xs.Add(x[n - 1]);
                ys.Add(y[n - 1]);
            }
            return (xs.ToArray(), ys.ToArray());
        }
    }
}
