using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// Computes the bins of a ranged histogram: by category, or numeric bins of a width
    /// (automatic, given, or from a number of bins) with optional underflow and overflow bins.
    /// </summary>
    internal class HistogramModel : INotifyPropertyChanged
    {
        HistogramBinning _mode = HistogramBinning.Automatic;
        /// <summary>
        /// NaN leaves the width or bound unset; the underflow and overflow bounds take effect only
        /// when shown and valid.
        /// </summary>
        double _binWidth = double.NaN, _overflowBin = double.NaN, _underflowBin = double.NaN;
        int _numberOfBins = 10;
        bool _showOverflowBin, _showUnderflowBin, _sortDescending;
        List<string> _labels = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public HistogramBinning mode
        {
            get { return _mode; }
            set { Set(ref _mode, value, "BinMode"); }
        }

        public double BinWidth
        {
            get { return _binWidth; }
            set { Set(ref _binWidth, value, "BinWidth"); }
        }

        /// <summary>
        /// Gets or sets the value above which values go to the overflow bin.
        /// </summary>
        public double OverflowBin
        {
            get { return _overflowBin; }
            set { Set(ref _overflowBin, value, "OverflowBin"); }
        }

        /// <summary>
        /// Gets or sets the value at or below which values go to the underflow bin.
        /// </summary>
        public double UnderflowBin
        {
            get { return _underflowBin; }
            set { Set(ref _underflowBin, value, "UnderflowBin"); }
        }

        /// <summary>
        /// Gets or sets the number of bins, the overflow and underflow bins included.
        /// </summary>
        public int NumberOfBins
        {
            get { return _numberOfBins; }
            // Values below 1 are stored as 1, so 0 or -3 becomes 1.
            set { Set(ref _numberOfBins, Math.Max(1, value), "NumberOfBins"); }
        }

        public bool ShowOverflowBin
        {
            get { return _showOverflowBin; }
            set { Set(ref _showOverflowBin, value, "ShowOverflowBin"); }
        }

        public bool ShowUnderflowBin
        {
            get { return _showUnderflowBin; }
            set { Set(ref _showUnderflowBin, value, "ShowUnderflowBin"); }
        }

        public bool SortDescending
        {
            get { return _sortDescending; }
            set { Set(ref _sortDescending, value, "SortDescending"); }
        }

        /// <summary>
        /// Gets the positions of the bins (0..n-1).
        /// </summary>
        public double[] XValues { get; private set; }

        /// <summary>
        /// Gets the count (or, by category, the sum) of each bin.
        /// </summary>
        public double[] YValues { get; private set; }

        /// <summary>
        /// Bins the values: by the category labels when given (summing the values of each category),
        /// else the values themselves.
        /// </summary>
        /// <param name="xValues">The x values of the series (binned when there are no y values).</param>
        /// <param name="values">The values of the series.</param>
        /// <param name="chartType">The chart type of the series.</param>
        /// <param name="xLabels">The category of each value, or null.</param>
        public void calculate(double[] xValues, double[] values, ChartType? chartType, List<string> xLabels)
        {
            var bins = new List<KeyValuePair<string, double>>();
            // Values fall back to the x values, then to an empty array, so nothing below meets
            // null.
            values = values ?? xValues ?? new double[0];
            if (xLabels != null)
            {
                // Stops at the shorter list; extra labels or values are ignored.
                for (int i = 0; i < xLabels.Count && i < values.Length; i++)
                {
                    // Bins keep the order in which each category first appears; repeated labels
                    // add into one bin.
                    int k = bins.FindIndex(b => b.Key == xLabels[i]);
                    // An invalid value adds 0, so its category still gets a bin.
                    double v = DataUtils.IsValid(values[i]) ? values[i] : 0;
                    if (k < 0)
                        bins.Add(new KeyValuePair<string, double>(xLabels[i], v));
                    else
                        bins[k] = new KeyValuePair<string, double>(xLabels[i], bins[k].Value + v);
                }
            }
            else
            {
                // Sorted ascending, so data[0] and the last item are the minimum and maximum.
                BinNumbers(values.Where(v => DataUtils.IsValid(v)).OrderBy(v => v).ToArray(), bins);
            }
            // Labels and values are reordered together; XValues stay 0..n-1 in the new order.
            if (_sortDescending)
                bins = bins.OrderByDescending(b => b.Value).ToList();
            _labels = bins.Select(b => b.Key).ToList();
            YValues = bins.Select(b => b.Value).ToArray();
            XValues = Enumerable.Range(0, bins.Count).Select(i => (double)i).ToArray();
        }

        void BinNumbers(double[] data, List<KeyValuePair<string, double>> bins)
        {
            if (data.Length == 0)
                return;
            bool under = _showUnderflowBin && DataUtils.IsValid(_underflowBin);
            bool over = _showOverflowBin && DataUtils.IsValid(_overflowBin);
            double start = under ? _underflowBin : data[0];
            double end = over ? _overflowBin : data[data.Length - 1];
            double width;
            if (_mode == HistogramBinning.BinWidth && _binWidth > 0)
                width = _binWidth;
            else if (_mode == HistogramBinning.NumberOfBins)
                width = (end - start) / Math.Max(1, _numberOfBins - (under ? 1 : 0) - (over ? 1 : 0));
            else
            {
                // Scott's normal reference rule
                double mean = data.Average();
                // Sample standard deviation (n-1). Max(1, …) keeps a single value from dividing by
                // zero.
                double sd = Math.Sqrt(data.Sum(v => (v - mean) * (v - mean)) / Math.Max(1, data.Length - 1));
                width = HistogramBinCalculator.NiceWidth(3.49 * sd / Math.Pow(data.Length, 1.0 / 3));
                // The start moves down to a multiple of the width (width 5, minimum 12 → 10),
                // unless the underflow bound fixes the start.
                if (!under && width > 0)
                    start = Math.Floor(start / width) * width;
            }
            // !(width > 0) also catches NaN. A zero, negative or NaN width, such as from all-equal
            // data, becomes 1.
            if (!(width > 0))
                width = 1;
            if (under)
                bins.Add(new KeyValuePair<string, double>("\u2264" + _underflowBin.ToString("G4"), data.Count(v => v <= _underflowBin)));
            // The 1e-9 tolerance stops an exact multiple from adding an empty bin: (10-0)/2.5
            // gives 4 bins, not 5. There is always at least one bin.
            int n = Math.Max(1, (int)Math.Ceiling((end - start) / width - 1e-9));
            for (int i = 0; i < n; i++)
            {
                // The last bin reaches end so the maximum is counted. Math.Max keeps hi from
                // falling below lo.
                double lo = start + i * width, hi = i == n - 1 ? Math.Max(end, lo) : start + (i + 1) * width;
                // Only the first inner bin is closed on the left, so the minimum is counted once.
                // With an underflow bin, values at the bound go there instead.
                bool first = i == 0 && !under;
                double count = data.Count(v => (first ? v >= lo : v > lo) && v <= hi);
                bins.Add(new KeyValuePair<string, double>((first ? "[" : "(") + lo.ToString("G4") + ", " + hi.ToString("G4") + "]", count));
            }
            if (over)
                bins.Add(new KeyValuePair<string, double>(">" + _overflowBin.ToString("G4"), data.Count(v => v > _overflowBin)));
        }

        /// <summary>
        /// Gets the label of each bin, such as "[1, 2]", "(2, 3]", "≤0" or ">10".
        /// </summary>
        public string[] ToStrings()
        {
            return _labels.ToArray();
        }

        /// <summary>
        /// Forgets the last result (the data has changed).
        /// </summary>
        public void ResetResult()
        {
            _labels.Clear();
            XValues = YValues = null;
        }

        void Set<T>(ref T field, T value, string name)
        {
            // The event is raised only on a real change.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
