using C1.Chart;
using C1.Win.Chart.Localization;
using System;
using System.ComponentModel;

namespace C1.Win.Chart
{
    /// <summary>
    /// Options for chart.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ChartOptions
    {
        /// <summary>
        /// The field initializers here must match the DefaultValue attributes below: 5, 30, 0.2,
        /// 0.2 and NaN. The designer uses those attributes to decide what to serialize and how to
        /// reset a property.
        /// </summary>
        private FunnelChartType _funnelType;
        private bool _histogramCumulativeMode, _histogramNormalCurve;
        private bool _interpolateNulls;
        /// <summary>
        /// Clusters default to 70 percent of the available width. ClusterSize has no DefaultValue
        /// attribute.
        /// </summary>
        private C1.Chart.ElementSize _clusterSize = new C1.Chart.ElementSize()
        {
            Value = 70,
            SizeType = C1.Chart.ElementSizeType.Percentage
        };
        private double _bubbleMinSize = 5;
        private double _bubbleMaxSize = 30;
        private double _funnelNeckWidth = 0.2, _funnelNeckHeight = 0.2;
        /// <summary>
        /// NaN means the series picks the bin width itself. Since NaN != NaN is always true,
        /// assigning NaN redraws even when the width is already NaN.
        /// </summary>
        private double _histogramBinWidth = double.NaN;
        private HistogramAppearance _histogramAppearance = HistogramAppearance.Histogram;
        /// <summary>
        /// This stays null after the parameterless constructor, and Invalidate does nothing until
        /// Chart is assigned.
        /// </summary>
        private FlexChart _chart;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartOptions" /> class.
        /// </summary>
        public ChartOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartOptions" /> class.
        /// </summary>
        /// <param name="chart">FlexChart control.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ChartOptions(FlexChart chart) 
        {
            this._chart = chart;
        }

        /// <summary>
        /// Gets or sets the instance of FlexChart.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public FlexChart Chart 
        {
            get
            {
                return this._chart;
            }
            set
            {
                // Assigning the chart does not redraw it.
                this._chart = value;
            }
        }

        /// <summary>
		/// Gets or sets a value indicating how to interpret missing values.
		/// </summary>
		/// <value>
		/// True: The chart will use interpolation to determine suitable value for the box.
		/// False: Missing values will be interpreted as zeros.
		/// </value>
		[DefaultValue(false)]
        [C1Description("ChartOptions.InterpolateNulls", "Gets or sets a value indicating how to interpret missing values.")]
        public bool InterpolateNulls
        {
            get
            {
                return _interpolateNulls;
            }
            set
            {
                if (_interpolateNulls != value)
                {
                    _interpolateNulls = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the cluster size for column and bar charts.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [C1Description("ChartOptions.ClusterSize", "Gets or sets the cluster size for column and bar charts.")]
        public ElementSize ClusterSize
        {
            get
            {
                return _clusterSize;
            }
            set
            {
                if (_clusterSize != value)
                {
                    _clusterSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimal symbol size for bubble chart.
        /// </summary>
        [DefaultValue(5d)]
        [C1Description("ChartOptions.BubbleMinSize", "Gets or sets the minimal symbol size for bubble chart.")]
        public double BubbleMinSize
        {
            get
            {
                return _bubbleMinSize;
            }
            set
            {
                // The minimum and maximum bubble sizes are stored independently; neither setter
                // looks at the other.
                if (_bubbleMinSize != value)
                {
                    _bubbleMinSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum symbol size for bubble chart.
        /// </summary>
        [DefaultValue(30d)]
        [C1Description("ChartOptions.BubbleMaxSize", "Gets or sets the maximum symbol size for bubble chart.")]
        public double BubbleMaxSize
        {
            get
            {
                return _bubbleMaxSize;
            }
            set
            {
                if (_bubbleMaxSize != value)
                {
                    _bubbleMaxSize = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the neck relative width for funnel chart.
        /// </summary>
        /// <remarks>
        /// Value should be between 0 and 1.
        /// </remarks>
        [DefaultValue(0.2d)]
        [C1Description("ChartOptions.FunnelNeckWidth", "Gets or sets the neck width for funnel chart.")]
        public double FunnelNeckWidth
        {
            get
            {
                return _funnelNeckWidth;
            }
            set
            {
                // The change test uses the raw value before clamping. For example, with 1 stored,
                // setting 5 passes the test, clamps back to 1 and still redraws. NaN passes both
                // range checks and is stored unchanged.
                if (_funnelNeckWidth != value)
                {
                    if (value < 0)
                        _funnelNeckWidth = 0;
                    else if (value > 1)
                        _funnelNeckWidth = 1;
                    else
                        _funnelNeckWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the neck relative height for funnel chart.
        /// </summary>
        /// <remarks>
        /// Value should be between 0 and 1.
        /// </remarks>
        [DefaultValue(0.2d)]
        [C1Description("ChartOptions.FunnelNeckHeight", "Gets or sets the neck height for funnel chart.")]
        public double FunnelNeckHeight
        {
            get
            {
                return _funnelNeckHeight;
            }
            set
            {
                if (_funnelNeckHeight != value)
                {
                    // This clamps the same way as FunnelNeckWidth: below 0 becomes 0, above 1
                    // becomes 1, and NaN is kept.
                    if (value < 0)
                        _funnelNeckHeight = 0;
                    else if (value > 1)
                        _funnelNeckHeight = 1;
                    else
                        _funnelNeckHeight = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the type of funnel chart.
        /// </summary>
        [DefaultValue(FunnelChartType.Default)]
        [C1Description("ChartOptions.FunnelType", "Gets or sets the type of funnel chart.")]
        public FunnelChartType FunnelType
        {
            get
            {
                return _funnelType;
            }
            set
            {
                if (_funnelType != value)
                {
                    _funnelType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets value indicating whether to display simple or cumulative bins frequencies.
        /// </summary>
        [DefaultValue(false)]
        public bool HistogramCumulativeMode
        {
            get
            {
                return _histogramCumulativeMode;
            }
            set
            {
                if (_histogramCumulativeMode != value)
                {
                    _histogramCumulativeMode = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets width of histogram bins.
        /// </summary>
        /// <remarks>
        /// Double.NaN was chosen as a default value. It means that series will calculate bins width automatically.
        /// </remarks>
        [DefaultValue(double.NaN)]
        public double HistogramBinWidth
        {
            get
            {
                return _histogramBinWidth;
            }
            set
            {
                if (_histogramBinWidth != value)
                {
                    _histogramBinWidth = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether to draw a normal curve of histogram data or not.
        /// </summary>
        [DefaultValue(false)]
        public bool HistogramNormalCurve
        {
            get
            {
                return _histogramNormalCurve;
            }
            set
            {
                if (_histogramNormalCurve != value)
                {
                    _histogramNormalCurve = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets appearance of series.
        /// </summary>
        /// <remarks>
        /// This property allows to draw histogram with <see cref="ChartType.Column"/> and <see cref="ChartType.Step"/> type.
        /// </remarks>
        [DefaultValue(HistogramAppearance.Histogram)]
        public HistogramAppearance HistogramAppearance
        {
            get
            {
                return _histogramAppearance;
            }
            set
            {
                if (_histogramAppearance != value)
                {
                    _histogramAppearance = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Invalidates the chart.
        /// </summary>
        protected void Invalidate()
        {
            // Property changes made before a chart is attached only update the fields.
            if (_chart != null)
            {
                _chart.Redraw();
            }
        }
    }
}
