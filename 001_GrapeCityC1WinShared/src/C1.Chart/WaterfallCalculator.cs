using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// Computes the bars of a waterfall series: the start bar, the running total after each value,
    /// intermediate totals and the final total; and its legend items.
    /// </summary>
    internal class WaterfallCalculator
    {
        IWaterfall _series;
        double[] _yValues;
        HashSet<int> _intermediate = new HashSet<int>();

        public WaterfallCalculator(IWaterfall series)
        {
            _series = series;
        }

        /// <summary>
        /// Gets the values drawn: dimension 0 the running totals of all bars, dimension 1 the bar positions.
        /// </summary>
        public double[] GetValues(double[] values, int dim)
        {
            if (dim == 0)
            {
                Calculate(values);
                return _yValues;
            }
            if (dim == 1)
            {
                _series.GetValues(0);
                return Enumerable.Range(0, _yValues == null ? 0 : _yValues.Length).Select(i => (double)i).ToArray();
            }
            return values;
        }

        // builds the bars from the data values
        void Calculate(double[] values)
        {
            var bars = new List<double>();
            _intermediate.Clear();
            values = values ?? new double[0];
            var positions = _series.ShowIntermediateTotal && _series.IntermediateTotalPositions != null
                ? new HashSet<int>(_series.IntermediateTotalPositions) : new HashSet<int>();
            double total = 0;
            if (_series.Start.HasValue)
            {
                total = _series.Start.Value;
                bars.Add(total);
            }
            for (int i = 0; i <= values.Length; i++)
            {
                if (positions.Contains(i))
                {
                    _intermediate.Add(bars.Count);
                    bars.Add(total);
                }
                if (i == values.Length)
                    break;
                // relative data are changes added up; other data are the levels themselves
                double v = values[i];
                if (DataUtils.IsValid(v))
                    total = _series.RelativeData ? total + v : v;
                bars.Add(total);
            }
            if (_series.ShowTotal)
                bars.Add(total);
            _yValues = bars.ToArray();
        }

        /// <summary>
        /// Gets the running totals of the bars.
        /// </summary>
        public double[] GetYValues()
        {
            if (_yValues == null)
                _series.GetValues(0);
            return _yValues ?? new double[0];
        }

        public bool IsIntermediateTotal(int index)
        {
            return _intermediate.Contains(index);
        }

        /// <summary>
        /// Adds the labels of the start, intermediate total and total bars to the x items.
        /// </summary>
        public void UpdateXItems(List<object> items)
        {
            if (items == null)
                return;
            GetYValues();
            if (_series.Start.HasValue)
                items.Insert(0, _series.StartLabel);
            var labels = _series.IntermediateTotalLabels is string ? new[] { _series.IntermediateTotalLabels }
                : (_series.IntermediateTotalLabels as IEnumerable)?.Cast<object>().ToArray() ?? new object[0];
            int k = 0;
            foreach (var index in _intermediate.OrderBy(i => i))
            {
                items.Insert(System.Math.Min(index, items.Count), labels.Length == 0 ? null : labels[System.Math.Min(k++, labels.Length - 1)]);
            }
            if (_series.ShowTotal)
                items.Add(_series.TotalLabel);
        }

        // the bar kinds that have a style of their own, shown as legend items
        List<string> LegendKinds()
        {
            var kinds = new List<string>();
            if (_series.Start.HasValue)
                kinds.Add("Start");
            kinds.Add("Rising");
            kinds.Add("Falling");
            if (_series.ShowIntermediateTotal)
                kinds.Add("IntermediateTotal");
            if (_series.ShowTotal)
                kinds.Add("Total");
            return kinds.Where(k => _series.GetStyle(k) != null).ToList();
        }

        public int GetLegendItemLength()
        {
            return System.Math.Max(1, LegendKinds().Count);
        }

        public string GetLegendItemName(int index)
        {
            var kinds = LegendKinds();
            if (kinds.Count == 0)
                return _series.Name;
            switch (kinds[index])
            {
                case "Start": return _series.StartLabel;
                case "Total": return _series.TotalLabel;
                case "IntermediateTotal": return "Intermediate Total";
                default: return kinds[index];
            }
        }

        public _Style GetLegendItemStyle(int index)
        {
            var kinds = LegendKinds();
            return _series.GetStyle(kinds.Count == 0 ? null : kinds[index]);
        }
    }
}
