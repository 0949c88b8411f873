using System;
using System.ComponentModel;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// Sorts values into bins of equal width and counts them (histogram series and plotter).
    /// </summary>
    internal class HistogramBinCalculator : INotifyPropertyChanged
    {
        double _binWidth = double.NaN;
        double _actualWidth = double.NaN;
        bool _cumulative;
        double[] _source;
        bool _dirty = true;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the bin width (NaN: about the square root of the count of values as number of bins);
        /// after a calculation the getter gives the width used.
        /// </summary>
        public double BinWidth
        {
            get { return DataUtils.IsValid(_binWidth) && _binWidth > 0 ? _binWidth : _actualWidth; }
            set
            {
                if (!value.Equals(_binWidth))
                {
                    _binWidth = value;
                    _dirty = true;
                    OnPropertyChanged("BinWidth");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the counts are cumulative.
        /// </summary>
        public bool CumulativeMode
        {
            get { return _cumulative; }
            set
            {
                if (value != _cumulative)
                {
                    _cumulative = value;
                    OnPropertyChanged("CumulativeMode");
                }
            }
        }

        /// <summary>
        /// Gets the count of values in each bin.
        /// </summary>
        public double[] XVals { get; private set; }

        /// <summary>
        /// Gets the cumulative count up to each bin.
        /// </summary>
        public double[] YVals { get; private set; }

        /// <summary>
        /// Gets the start of each bin (HistogramPlotter draws a bin from its start to start + BinWidth).
        /// </summary>
        public double[] FreqVals { get; private set; }

        /// <summary>
        /// Bins the values (the x values, else the y values) unless they were binned already.
        /// </summary>
        /// <param name="binWidth">A bin width that takes the place of <see cref="BinWidth"/>.</param>
        public void UpdateBindingHelper(double[] xValues, double[] yValues, ChartType? chartType, double? binWidth)
        {
            var source = xValues ?? yValues;
            if (!_dirty && source == _source && binWidth == null)
                return;
            _source = source;
            _dirty = false;
            var values = (source ?? new double[0]).Where(v => DataUtils.IsValid(v)).ToArray();
            if (values.Length == 0)
            {
                XVals = YVals = FreqVals = new double[0];
                return;
            }
            double min = values.Min(), max = values.Max();
            double width = binWidth ?? _binWidth;
            if (!DataUtils.IsValid(width) || width <= 0)
            {
                // a round width, bins aligned on it
                width = NiceWidth(max > min ? (max - min) / Math.Ceiling(Math.Sqrt(values.Length)) : 1);
                min = Math.Floor(min / width) * width;
            }
            _actualWidth = width;
            // the last bin holds the maximum
            int n = Math.Max(1, (int)Math.Ceiling((max - min) / width - 1e-9));
            var counts = new double[n];
            foreach (var v in values)
                counts[Math.Min(n - 1, (int)Math.Floor((v - min) / width))]++;
            XVals = counts;
            YVals = new double[n];
            FreqVals = new double[n];
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                sum += counts[i];
                YVals[i] = sum;
                FreqVals[i] = min + i * width;
            }
        }

        /// <summary>
        /// Rounds a bin width up to 1, 2, 2.5 or 5 times a power of ten.
        /// </summary>
        internal static double NiceWidth(double width)
        {
            double p = Math.Pow(10, Math.Floor(Math.Log10(width))), f = width / p;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 2.5 ? 2.5 : f <= 5 ? 5 : 10) * p;
        }

        /// <summary>
        /// Marks the values as changed so that the next update bins them again.
        /// </summary>
        public void OnDataBindingComplete()
        {
            _dirty = true;
        }

        void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
