/*
 * Collects hit areas grouped by series index and finds the area nearest a point. Areas are
 * searched from the last series to the first, and within a series from the last area added to the
 * first. Because only a strictly smaller distance replaces the current best, the later-added area
 * wins a tie. The search stops at the first area whose distance is 0. Line areas are skipped
 * unless testLines is set. Areas accumulate across Add calls until Clear empties the map.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Chart
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HitResult
    {
        public IHitArea Area { get; set; }
        public double Distance { get; set; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class HitTester
    {
        IChart _chart;
        Dictionary<int, List<IHitArea>> _map = new Dictionary<int, List<IHitArea>>();

        public HitTester(IChart chart)
        {
            _chart = chart;
        }

        public void Add(IHitArea area, int seriesIndex)
        {
            List<IHitArea> l;
            if (!_map.TryGetValue(seriesIndex, out l))
                _map[seriesIndex] = l = new List<IHitArea>();
            // An area without a tag gets a DataPoint carrying its series index, a point index of
            // -1 and NaN values.
            if (area.Tag == null)
                area.Tag = new DataPoint(seriesIndex, -1, double.NaN, double.NaN);
            l.Add(area);
        }

        public void Clear()
        {
            _map.Clear();
        }
        public HitResult HitTest(_Point pt, bool testLines = false)
        {
            IHitArea hitResult = null;
            double minDistance = double.MaxValue;

            // Keys run only from 0 up to the chart's series count. Areas stored under other keys
            // are reachable only through HitTestSeries or GetArea.
            for (int i = _chart.Series.Count - 1; i >= 0; i--)
            {
                List<IHitArea> l;
                if (_map.TryGetValue(i, out l))
                {
                    for (int j = l.Count - 1; j >= 0; j--)
                    {
                        IHitArea area = l[j];

                        if ((area is LinesArea) && !testLines)
                            continue;

                        double distance = area.Distance(pt);
                        // A NaN distance never compares as smaller, so an area that returns NaN is
                        // never chosen.
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            hitResult = area;
                            if (minDistance == 0)
                                break;
                        }
                    }
                    if (minDistance == 0)
                        break;
                }
            }

            // Null when no area produced a distance below double.MaxValue.
            if (hitResult != null)
                return new HitResult { Area = hitResult, Distance = minDistance };
            return null;
        }

        public HitResult HitTestSeries(_Point pt, int seriesIndex, bool testLines = false)
        {
            IHitArea hitResult = null;
            double minDistance = double.MaxValue;

            List<IHitArea> l;
            if (_map.TryGetValue(seriesIndex, out l))
            {
                for (int j = l.Count - 1; j >= 0; j--)
                {
                    IHitArea area = l[j];

                    if ((area is LinesArea) && !testLines)
                        continue;

                    double distance = area.Distance(pt);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        hitResult = area;
                        if (minDistance == 0)
                            break;
                    }
                }
            }

            if (hitResult != null)
                return new HitResult { Area = hitResult, Distance = minDistance };
            return null;
        }

        public List<IHitArea> GetArea(int i)
        {
            // Returns null for an unknown series index. Otherwise it returns the stored list
            // itself, not a copy.
            if (_map == null || !_map.ContainsKey(i))
                return null;

            return _map[i];
        }
    }
}
