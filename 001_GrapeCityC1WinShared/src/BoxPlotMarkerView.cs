/*
 * Splits a list of category/value pairs into one box-plot series per distinct category, using the
 * quartile and outlier settings passed in. The series are built once, in the constructor, and the
 * other members only read that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Chart;

internal class BoxPlotSeriesBuilder
{
    private IBoxWhiskerData _settings;

    private List<Tuple<object, double>> _values;

    private List<BoxPlotSeries> _series = new List<BoxPlotSeries>();

    public BoxPlotSeriesBuilder(IBoxWhiskerData settings, List<Tuple<object, double>> values)
    {
        _settings = settings;
        _values = values;
        BuildSeries();
    }

    private void BuildSeries()
    {
        // A null value list leaves the series list empty, so the count is 0 and every lookup
        // returns null.
        if (_values == null)
        {
            return;
        }
        // GroupBy keeps categories in order of first appearance and keeps each category's values
        // in input order, so series order follows the data.
        foreach (CategoryGroup<object, List<double>> group in (from g in _values.GroupBy(new Func<Tuple<object, double>, object>(i => i.Item1))
                                                               select new CategoryGroup<object, List<double>>(g.Key, (from i in g
                                                                                                                     select i.Item2).ToList())).ToList())
        {
            _series.Add(new BoxPlotSeries(group.Categroy, group.Values, _settings.QuartileCalculation, _settings.ShowOutliers));
        }
    }

    public List<BoxPlotSeries> GetSeries()
    {
        return _series;
    }

    public List<object> GetDistinctCategories(List<object> categories)
    {
        if (categories != null && categories.Count > 0)
        {
            // Grouping on the item itself removes duplicates and keeps first occurrences in order;
            // null or empty input is returned as the same list.
            return (from g in categories.GroupBy(new Func<object, object>(i => i))
                    select g.Key).ToList();
        }
        return categories;
    }

    public int GetSeriesCount()
    {
        return _series.Count;
    }

    public object GetSeriesAt(int index)
    {
        // Each block of nine indexes maps to one series: indexes 0–8 give series 0 and index 20
        // gives series 2; past the last series the result is null.
        int seriesIndex = index / 9;
        if (seriesIndex >= 0 && seriesIndex < _series.Count)
        {
            return _series[seriesIndex];
        }
        return null;
    }

    public double[] GetAllValues()
    {
        return (from i in _series
                from y in i.PointValues
                select y).ToArray();
    }
}
