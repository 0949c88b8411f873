using System;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represent the trend line in FlexChart.
    /// </summary>
    public class TrendLine : Series, IDataPointFilter
    {
        TrendLineCalculator _calculator;


        /// <summary>
        /// Create an instance of TrendLine.
        /// </summary>
        public TrendLine()
        {
            _calculator = new TrendLineCalculator();
            // Any calculator setting change, made directly or through the properties below,
            // invalidates this series so the line is recomputed.
            _calculator.PropertyChanged += (s, e) =>
            {
                base.Invalidate();
            };
        }

        /// <summary>
        /// Gets or sets the fit type of trend line.
        /// </summary>
        [C1Description("TrendLine.FitType", "Gets or sets the fit type of trend line.")]
        public C1.Chart.FitType FitType
        {
            get
            {
                return _calculator.FitType;
            }
            set
            {
                _calculator.FitType = value;
            }
        }

        /// <summary>
        /// Gets or sets the order of trend line. The order defines number of terms in polynom equation.
        /// </summary>
        [C1Description("TrendLine.Order", "Gets or sets the order of trend line. The order defines number of terms in polynom equation.")]
        public int Order
        {
            get
            {
                return _calculator.Order;
            }
            set
            {
                _calculator.Order = value;
            }
        }

        /// <summary>
        /// Gets or sets the sample count for function calculation.
        /// </summary>
        [C1Description("TrendLine.SampleCount", "Gets or sets the sample count for function calculation.")]
        public int SampleCount
        {
            get
            {
                return _calculator.SampleCount;
            }
            set
            {
                _calculator.SampleCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimal x-value.
        /// </summary>
        [C1Description("TrendLine.MinX", "Gets or sets the minimal x-value.")]
        public double MinX
        {
            get
            {
                return _calculator.MinX;
            }
            set
            {
                _calculator.MinX = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximal x-value.
        /// </summary>
        [C1Description("TrendLine.MaxX", "Gets or sets the maximal x-value.")]
        public double MaxX
        {
            get
            {
                return _calculator.MaxX;
            }
            set
            {
                _calculator.MaxX = value;
            }
        }

        /// <summary>
        /// Gets the coefficients of equation.
        /// </summary>
        [C1Description("TrendLine.Coefficients", "Gets the coefficients of equation.")]
        public double[] Coefficients
        {
            get
            {
                return _calculator.Coeffs;
            }
        }

        /// <summary>
        /// Gets the value to plot in the chart.
        /// </summary>
        public override double[] GetValues(int dim)
        {
            // The fit is recalculated on every call, from x (dimension 1) and y (dimension 0).
            // Dimension 0 returns fitted y, 1 returns fitted x, and any other dimension returns
            // null.
            _calculator.Calculate(base.GetValues(1), base.GetValues(0));
            if (dim == 0)
            {
                return _calculator.YVals;
            }
            else
            {
                if (dim == 1)
                {
                    return _calculator.XVals;
                }
            }
            return null;
        }

        /// <summary>
        /// Function to calculate value at given x-value, linear interpolation will be implemented if FitType is none
        /// </summary>
        public double Approximate(double x)
        {
            // Coefficients are only computed when absent, so this can return a value from the most
            // recent calculation rather than the current data.
            if (_calculator.Coeffs == null)
            {
                _calculator.Calculate(base.GetValues(1), base.GetValues(0));
            }
            return FitFunctions.GetFunctionValue(FitType, _calculator.Coeffs, x);
        }

        /// <summary>
        /// Get statistics of trendline.
        /// </summary>
        public RegressionStatistics GetRegressionStatistics()
        {
            double[] xValues, yValues;
            xValues = base.GetValues(1);
            yValues = base.GetValues(0);
            _calculator.Calculate(xValues, yValues);
            // Throws if the series has no x-values.
            int n = xValues.Length;
            double[] approximatedYs = new double[n];
            for (int i = 0; i < n; i++)
            {
                approximatedYs[i] = Approximate(xValues[i]);
            }
            // Counts the fitted parameters used for degrees of freedom n - order. Polynom and
            // Fourier use Order + 1, e.g. Order 2 with 10 points gives 10 - 3 = 7. The Min, Max
            // and Average fits count 1; every other fit type counts 2.
            int order = 2;
            switch (FitType)
            {
                case FitType.Polynom:
                    order = this.Order + 1;
                    break;
                case FitType.Fourier:
                    order = this.Order + 1;
                    break;
                case FitType.MinX:
                case FitType.MinY:
                case FitType.MaxX:
                case FitType.MaxY:
                case FitType.AverageX:
                case FitType.AverageY:
                    order = 1;
                    break;
                default:
                    break;
            }
            return new RegressionStatistics(yValues, approximatedYs, n - order);
        }

        protected override void OnDataSourceChanged()
        {
            // The cache is cleared first so that anything the base handler triggers starts from an
            // empty cache rather than results from the old source.
            _calculator.ClearCache();
            base.OnDataSourceChanged();
        }

        protected override ChartType? GetChartType()
        {
            // Always drawn as a line, whatever chart type is set elsewhere.
            return ChartType.Line;
        }

        bool IDataPointFilter.Match(DataPoint p)
        {
            double[] _xvalues = base.GetValues(1);
            // DataX is rounded to 6 decimals and then matched exactly, e.g. 1.0000004 becomes 1.0
            // and matches an x-value of 1.0. With no x-values nothing matches.
            return _xvalues != null && _xvalues.Contains(Math.Round(p.DataX, 6));
        }
    }
}
