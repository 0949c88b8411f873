/*
 * Defines a waterfall chart series whose settings and six named ChartStyle objects live on the
 * series itself. Value computation and legend entries are delegated to a WaterfallCalculator that
 * is created with a reference to this series. Every property setter that changes a value calls
 * Invalidate, and each style object's PropertyChanged also calls Invalidate, so any edit requests
 * a redraw. GetValues takes the base series values first and then passes them through the
 * calculator. GetStyle and SetStyle map the names Start, Total, IntermediateTotal, Rising, Falling
 * and ConnectorLine to the matching style object and leave every other name to the base Series.
 */
namespace C1.Win.Chart
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using C1.Chart;
    using C1.Win.Chart.Localization;

    /// <summary>
    /// Defines a Waterfall plot.
    /// </summary>
    public class Waterfall : Series, IWaterfall, IStyleProvider
    {
        bool _connectorLines;
        bool _relativeData;
        bool _showIntermediateTotal;
        /// <summary>
        /// Backing field for ShowTotal.
        /// </summary>
        bool _showToltal;
        /// <summary>
        /// Null means no starting value is set. The nullable comparison in the Start setter treats
        /// a change from null to 0 as a real change, so it invalidates.
        /// </summary>
        double? _start;
        /// <summary>
        /// The default label texts are fixed English strings set here, not taken from the localized
        /// string classes.
        /// </summary>
        string _startLabel = "Start";
        string _totalLabel = "Total";
        /// <summary>
        /// This list and the next start as null and are stored by reference. Invalidate fires only
        /// when a different list instance is assigned, so adding items to the existing list does
        /// not trigger it.
        /// </summary>
        IList<string> _intermediateTotalLabels;
        IList<int> _intermediateTotalPositions;
        ChartStyle _startStyle;
        ChartStyle _totalStyle;
        ChartStyle _risingStyle;
        ChartStyle _fallingStyle;
        ChartStyle _intermediateTotalStyle;
        ChartStyle _connectorLineStyle;
        /// <summary>
        /// Calculator that receives the values, X items and legend queries this series forwards to
        /// it.
        /// </summary>
        WaterfallCalculator _core;

        /// <summary>
        /// Initializes a new instance of the Waterfall class.
        /// </summary>
        public Waterfall()
        {
            // The calculator is created first with this series. The six styles are then created,
            // each with a PropertyChanged handler that calls Invalidate, so changing any property
            // of any style marks the series for redraw.
            this._core = new WaterfallCalculator(this);
            this._startStyle = new ChartStyle();
            this._startStyle.PropertyChanged += (s, e) => this.Invalidate();
            this._totalStyle = new ChartStyle();
            this._totalStyle.PropertyChanged += (s, e) => this.Invalidate();
            this._risingStyle = new ChartStyle();
            this._risingStyle.PropertyChanged += (s, e) => this.Invalidate();
            this._fallingStyle = new ChartStyle();
            this._fallingStyle.PropertyChanged += (s, e) => this.Invalidate();
            this._intermediateTotalStyle = new ChartStyle();
            this._intermediateTotalStyle.PropertyChanged += (s, e) => this.Invalidate();
            this._connectorLineStyle = new ChartStyle();
            this._connectorLineStyle.PropertyChanged += (s, e) => this.Invalidate();
        }

        /// <summary>
        /// Gets or sets a value that determines whether to show connector lines.
        /// </summary>
        [C1Description("Waterfall.ConnectorLines", "Gets or sets a value that determines whether to show connector lines.")]
        public bool ConnectorLines
        {
            get
            {
                return this._connectorLines;
            }
            set
            {
                // Assigning the current value does nothing, so Invalidate runs only on a real
                // change. The other value setters follow the same check-then-invalidate pattern.
                if (this._connectorLines != value)
                {
                    this._connectorLines = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of the text labels of the intermediate total bars.
        /// </summary>
        [C1Description("Waterfall.IntermediateTotalLabels", "Gets or sets the list of the text labels of the intermediate total bars.")]
        public IList<string> IntermediateTotalLabels
        {
            get
            {
                return this._intermediateTotalLabels;
            }
            set
            {
                // The comparison is by reference, so assigning a new list with the same contents
                // still counts as a change and calls Invalidate.
                if (this._intermediateTotalLabels != value)
                {
                    this._intermediateTotalLabels = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the list of the positions of the intermediate total bars.
        /// </summary>
        [C1Description("Waterfall.IntermediateTotalPositions", "Gets or sets the list of the positions of the intermediate total bars.")]
        public IList<int> IntermediateTotalPositions
        {
            get
            {
                return this._intermediateTotalPositions;
            }
            set
            {
                if (this._intermediateTotalPositions != value)
                {
                    this._intermediateTotalPositions = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the given data is relative.
        /// </summary>
        [C1Description("Waterfall.RelativeData", "Gets or sets a value that determines whether the given data is relative.")]
        public bool RelativeData
        {
            get
            {
                return this._relativeData;
            }
            set
            {
                if (this._relativeData != value)
                {
                    this._relativeData = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether to show the intermediate total bar.
        /// </summary>
        [C1Description("Waterfall.ShowIntermediateTotal", "Gets or sets a value that determines whether to show the intermediate total bar.")]
        public bool ShowIntermediateTotal
        {
            get
            {
                return this._showIntermediateTotal;
            }
            set
            {
                if (this._showIntermediateTotal != value)
                {
                    this._showIntermediateTotal = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether show total bar.
        /// </summary>
        [C1Description("Waterfall.ShowTotal", "Gets or sets a value that determines whether show total bar.")]
        public bool ShowTotal
        {
            get
            {
                return this._showToltal;
            }
            set
            {
                if (this._showToltal != value)
                {
                    this._showToltal = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting data value.
        /// </summary>
        [C1Description("Waterfall.Start", "Gets or sets the starting data value.")]
        public double? Start
        {
            get
            {
                return this._start;
            }
            set
            {
                // Lifted comparison on double?: null compared with 5 differs, and 5 compared with
                // 5 does not, so only the first case invalidates.
                if (this._start != value)
                {
                    this._start = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text label for starting data point.
        /// </summary>
        [C1Description("Waterfall.StartLabel", "Gets or sets the text label for starting data point.")]
        public string StartLabel
        {
            get
            {
                return this._startLabel;
            }
            set
            {
                // String inequality compares contents, so assigning an equal but separate string
                // does not invalidate.
                if (this._startLabel != value)
                {
                    this._startLabel = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text label for data point representing total value.
        /// </summary>
        [C1Description("Waterfall.TotalLabel", "Gets or sets the text label for data point representing total value.")]
        public string TotalLabel
        {
            get
            {
                return this._totalLabel;
            }
            set
            {
                if (this._totalLabel != value)
                {
                    this._totalLabel = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the style for the data points representing starting values.
        /// </summary>
        [C1Description("Waterfall.StartStyle", "Gets the style for the data points representing starting values.")]
        public ChartStyle StartStyle
        {
            // The styles are read-only. The instance created in the constructor stays for the
            // series' lifetime, so callers change its properties instead of replacing it, which
            // keeps the Invalidate handler attached.
            get
            {
                return this._startStyle;
            }
        }

        /// <summary>
        /// Gets the style for the data points representing total values.
        /// </summary>
        [C1Description("Waterfall.TotalStyle", "Gets the style for the data points representing total values.")]
        public ChartStyle TotalStyle
        {
            get
            {
                return this._totalStyle;
            }
        }

        /// <summary>
        /// Gets the style for the data points representing rising values.
        /// </summary>
        [C1Description("Waterfall.RisingStyle", "Gets the style for the data points representing rising values.")]
        public ChartStyle RisingStyle
        {
            get
            {
                return this._risingStyle;
            }
        }

        /// <summary>
        /// Gets the style for the data points representing falling values.
        /// </summary>
        [C1Description("Waterfall.FallingStyle", "Gets the style for the data points representing falling values.")]
        public ChartStyle FallingStyle
        {
            get
            {
                return this._fallingStyle;
            }
        }

        /// <summary>
        /// Gets the style for the data points representing intermediate total values.
        /// </summary>
        [C1Description("Waterfall.IntermediateTotalStyle", "Gets the style for the data points representing intermediate total values.")]
        public ChartStyle IntermediateTotalStyle
        {
            get
            {
                return this._intermediateTotalStyle;
            }            
        }

        /// <summary>
        /// Gets the style of connector lines.
        /// </summary>
        [C1Description("Waterfall.ConnectorLineStyle", "Gets the style of connector lines.")]
        public ChartStyle ConnectorLineStyle
        {
            get
            {
                return this._connectorLineStyle;
            }            
        }

        #region WaterFallCore
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override double[] GetValues(int dim)
        {
            // The base series values for the requested dimension are fetched first, and the
            // calculator then returns its own array computed from them and from dim.
            var values = base.GetValues(dim);
            return this._core.GetValues(values, dim);
        }
        #endregion WaterFallCore

        #region IWaterfall
        ChartType? ISeries.ChartType 
        {
            // The series always reports Column as its chart type, and the setter discards any
            // assigned value, so the type cannot be switched through ISeries.
            get { return ChartType.Column; }
            set { }
        }

        /// <summary>
        /// All three legend members go to the calculator, which supplies the count and the name and
        /// style for each index i, instead of the base series.
        /// </summary>
        int ISeries.GetLegendItemLength()
        {
            return _core.GetLegendItemLength();
        }

        string ISeries.GetLegendItemName(int i)
        {
            return _core.GetLegendItemName(i);
        }

        _Style ISeries.GetLegendItemStyle(int i)
        {
            return _core.GetLegendItemStyle(i);
        }

        /// <summary>
        /// These IWaterfall members forward directly to the calculator; this class keeps no copy of
        /// the X items or Y values.
        /// </summary>
        void IWaterfall.UpdateXItems(List<object> items)
        {
            _core.UpdateXItems(items);
        }

        double[] IWaterfall.GetYValues()
        {
            return _core.GetYValues();
        }

        bool IWaterfall.IsIntermediateTotal(int idx)
        {
            return _core.IsIntermediateTotal(idx);
        }
        #endregion IWaterfall

        #region IStyleProvider
        protected override _Style GetStyle(string name = null)
        {
            // Each named style is returned only when its ChartStyle has Fill or Stroke set;
            // otherwise null is returned, not the base style. For example, a RisingStyle with only
            // Stroke set yields RisingStyle.ToStyle(), while one with neither set yields null.
            if (name == "Start")
            {
                if (!IsChartStyleAvailable(this.StartStyle))
                {
                    return null;
                }
                return this.StartStyle.ToStyle();
            }
            if (name == "Total")
            {
                if (!IsChartStyleAvailable(this.TotalStyle))
                {
                    return null;
                }
                return this.TotalStyle.ToStyle();
            }
            if (name == "IntermediateTotal")
            {
                if (!IsChartStyleAvailable(this.IntermediateTotalStyle))
                {
                    return null;
                }
                return this.IntermediateTotalStyle.ToStyle();
            }
            if(name == "Rising")
            {
                if (!IsChartStyleAvailable(this.RisingStyle))
                {
                    return null;
                }
                return this.RisingStyle.ToStyle();
            }
            if(name == "Falling")
            {
                if (!IsChartStyleAvailable(this.FallingStyle))
                {
                    return null;
                }
                return this.FallingStyle.ToStyle();
            }
            if(name == "ConnectorLine")
            {
                if (!IsChartStyleAvailable(this.ConnectorLineStyle))
                {
                    return null;
                }
                return this.ConnectorLineStyle.ToStyle();
            }
            // Any other name, including the default null, is resolved by the base series.
            return base.GetStyle(name);
        }

        bool IsChartStyleAvailable(ChartStyle style)
        {
            // The null-conditional access makes a null style count as unavailable, and no property
            // other than Fill or Stroke makes a style available.
            return style?.Fill != null || style?.Stroke != null;
        }

        protected override void SetStyle(_Style style, string name)
        {
            // Mirror of GetStyle: each known name copies the incoming style into the existing
            // ChartStyle through FromStyle, which keeps that instance and its Invalidate handler.
            // The return stops the call from also reaching the base class.
            if (name == "Start")
            {
                this.StartStyle.FromStyle(style);
                return;
            }
            if (name == "Total")
            {
                this.TotalStyle.FromStyle(style);
                return;
            }
            if(name == "IntermediateTotal")
            {
                this.IntermediateTotalStyle.FromStyle(style);
                return;
            }
            if (name == "Rising")
            {
                this.RisingStyle.FromStyle(style);
                return;
            }
            if (name == "Falling")
            {
                this.FallingStyle.FromStyle(style);
                return;
            }
            if (name == "ConnectorLine")
            {
                this.ConnectorLineStyle.FromStyle(style);
                return;
            }
            base.SetStyle(style, name);
        }

        /// <summary>
        /// Untyped IWaterfall view of the label list. The setter casts with as, so a value that is
        /// not an IList&lt;string&gt; stores null, and unlike the public property it assigns
        /// directly without calling Invalidate.
        /// </summary>
        object IWaterfall.IntermediateTotalLabels 
        { 
            get => this._intermediateTotalLabels; 
            set => this._intermediateTotalLabels = value as IList<string>; 
        }
        #endregion IStyleProvider
    }
}
