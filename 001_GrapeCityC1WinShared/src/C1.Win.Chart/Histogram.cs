/*
 * Turns a series' raw numbers into histogram bins by passing them to a HistogramBinCalculator and
 * then returning the calculator's results as the series values. Each GetValues call recomputes the
 * calculator from dimension 1 of the base values. Dimension 0 returns the bin positions, or YVals
 * in cumulative mode, and dimension 1 returns the frequencies. CumulativeMode and BinWidth are
 * stored only in the calculator, and its PropertyChanged event invalidates the series. The normal
 * curve and frequency polygon are styled through GetStyle by name.
 */
using System;
using C1.Chart;
using C1.Util;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a metadata describing the <see cref="T:FlexChart"/> Histogram series.
    /// </summary>
    public class Histogram : Series, IHistogramSeries
    {

        ChartStyle frequencyPolygonStyle;
        private HistogramBinCalculator _histogramBindingHelper;
        private NormalCurve _normalCurve;
        private HistogramAppearance histogramAppearance = HistogramAppearance.Histogram;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Histogram" /> class.
        /// </summary>
        public Histogram()
        {
            // Assigned through the property so that the default curve's PropertyChanged is hooked
            // to Invalidate as well.
            NormalCurve = new NormalCurve();
            this._histogramBindingHelper = new HistogramBinCalculator();
            this._histogramBindingHelper.PropertyChanged += (s, e) => Invalidate();
        }

        /// <inheritdoc/>
        public override double[] GetValues(int dim)
        {
            // Reads dimension 1 whatever dim was requested, because the raw numbers are the input
            // to binning and are passed as both the X and Y arguments.
            var xvalues = base.GetValues(1);

            this.UpdateBindingHelper(xvalues, xvalues);

            if (dim == 0)
            {
                // In cumulative mode, the calculator's YVals take the place of the bin X values
                // for dimension 0.
                if (this._histogramBindingHelper.CumulativeMode)
                {
                    return this._histogramBindingHelper.YVals;
                }

                return this._histogramBindingHelper.XVals;
            }
            if (dim == 1)
            {
                return this._histogramBindingHelper.FreqVals;
            }

            // Any dimension other than 0 or 1 has no histogram data.
            return null;
        }

        private void UpdateBindingHelper(double[] xValues, double[] yValues)
        {
            this._histogramBindingHelper.UpdateBindingHelper(xValues, yValues, this.GetChartType(), null);
        }

        /// <inheritdoc/>
        protected override void OnDataSourceChanged()
        {
            // The calculator is notified that binding has finished before the base class handles
            // the data source change.
            this._histogramBindingHelper.OnDataBindingComplete();
            base.OnDataSourceChanged();
        }

        /// <summary>
        /// A fixed Histogram type, which UpdateBindingHelper passes to the calculator on every
        /// recompute.
        /// </summary>
        protected override ChartType? GetChartType() => ChartType.Histogram;

        INormalCurve IHistogramSeries.NormalCurve =>  this.NormalCurve;

        /// <summary>
        /// Gets or sets the Appearance Type.
        /// </summary>
        [C1Description("Histogram.HistogramAppearance", "Gets or sets the Appearance Type.")]
        public HistogramAppearance HistogramAppearance {
            get
            {
                return this.histogramAppearance;
            }
            set
            {
                // Invalidates on every assignment, even when the value is unchanged.
                this.histogramAppearance = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the cumulative mode state
        /// </summary>
        [C1Description("Histogram.CumulativeMode", "Gets or sets the cumulative mode state")]
        public bool CumulativeMode
        {
            get
            {
                return this._histogramBindingHelper.CumulativeMode;
            }
            set
            {
                // Nothing is stored on the series. Any redraw comes from the calculator's
                // PropertyChanged handler wired in the constructor.
                this._histogramBindingHelper.CumulativeMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a positive decimal number for the range of a bin.
        /// </summary>
        [C1Description("Histogram.BinWidth", "Gets or sets a positive decimal number for the range of a bin.")]
        public double BinWidth
        {
            get
            {
                return this._histogramBindingHelper.BinWidth;
            }
            set
            {
                this._histogramBindingHelper.BinWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the Normal Curve
        /// </summary>
        [C1Description("Histogram.NormalCurve", "Gets or sets the Normal Curve")]
        public NormalCurve NormalCurve
        {
            get
            {
                return this._normalCurve;
            }

            set
            {
                this._normalCurve = value;
                // The value must not be null, since the handler is attached without a check. Each
                // assigned curve gets its own Invalidate handler.
                this._normalCurve.PropertyChanged += (s, o) => Invalidate();
            }
        }        
        
        /// <summary>
        /// Gets or sets the FrequencyPolygonStyle property.
        /// </summary>
        [C1Description("Histogram.FrequencyPolygonStyle", "Gets or sets the FrequencyPolygonStyle property.")]
        public ChartStyle FrequencyPolygonStyle
        {
            get
            {
                return frequencyPolygonStyle;
            }
            set
            {
                frequencyPolygonStyle = value;
                Invalidate();
            }
        }

        protected override _Style GetStyle(string name = null)
        {
            // For the NormalCurve name, the curve's style is returned only when the curve has a
            // style and is visible. Otherwise null is returned and the base style is not used.
            if (name == "NormalCurve" && NormalCurve != null)
            {
                var normalCurveStyle = ((IStyleProvider)NormalCurve).GetStyle();
                if (normalCurveStyle != null && NormalCurve.Visible)
                {
                    return normalCurveStyle;
                }
                return null;
            }
            if (name == "FrequencyPolygon" && FrequencyPolygonStyle != null)
            {
                // The ChartStyle is converted on each request. If FrequencyPolygonStyle is null,
                // this name falls through to the base style.
                return FrequencyPolygonStyle.ToStyle();
            }
            return base.GetStyle(name);
        }
    }
}
