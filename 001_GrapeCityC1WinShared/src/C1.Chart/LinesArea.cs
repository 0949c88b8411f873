/*
 * Polyline hit area built from parallel lists of x and y coordinates. Contains always returns
 * false, so the polyline is matched only by distance. Distance is the smallest distance from the
 * point to any segment, or NaN when there are fewer than two points.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Chart
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class LinesArea : IHitArea
    {
        List<double> _x;
        List<double> _y;

        public LinesArea(List<double> x, List<double> y)
        {
            _x = x;
            _y = y;
        }

        public object Tag { get; set; }

        public bool Contains(_Point pt)
        {
            return false;
        }

        public double Distance(_Point pt)
        {
            double lineDist = double.NaN;

            // i is the last index and j is each segment's start. Three points give segments 0–1
            // and 1–2.
            for (int i = _x.Count - 1, j = 0; j < i; j++)
            {
                double d = MathUtils.DistanceToSegement(pt.X, pt.Y, _x[j], _y[j], _x[j + 1], _y[j + 1]);
                if (double.IsNaN(lineDist) || d < lineDist)
                {
                    lineDist = d;
                }
            }

            return lineDist;
        }
    }
}
