using C1.Chart;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a Breakeven series in the <see cref="FlexChart"/> control.
    /// This series computes the break-even point of a company.<br/>
    /// Break-even point is the point where the total sale equals the total cost.
    /// Beyond this point the company starts making profit and before this the company is at loss.
    /// </summary>
    public class BreakEven : Series, IBreakEvenData, ISeries, IStyleProvider, IItemChartType
    {
        /// <summary>
        /// The three inputs start at 0, and each setter redraws only when the new value differs.
        /// Because NaN never equals itself, assigning NaN redraws on every assignment.
        /// </summary>
        private double _fixedCost;
        private double _variableCost;
        private double _salesPrice;
        private BreakEvenRenderer _data;

        /// <summary>
        /// Each series gets its own style instances, seeded from the renderer's color constants.
        /// The style properties have no setters, so callers change these instances in place.
        /// </summary>
        private ChartStyle _safetyMarginStyle = new ChartStyle()
        {
            FillColor = Color.FromArgb(BreakEvenRenderer.SafetyMarginColor)
        };
        private ChartStyle _salesRevenueStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.SalesRevenueColor),
            StrokeWidth = 3
        };
        private ChartStyle _totalCostStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.TotalCostColor),
            StrokeWidth = 3
        };
        private ChartStyle _fixedCostStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.FixedCostColor),
            StrokeWidth = 3
        };
        private ChartStyle _variableCostStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.VariableCostColor),
            StrokeWidth = 3
        };
        private ChartStyle _marginalProfitStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.MarginalProfitColor),
            StrokeWidth = 3
        };
        private ChartStyle _breakEvenStyle = new ChartStyle()
        {
            StrokeColor = Color.FromArgb(BreakEvenRenderer.BreakEvenColor),
            StrokeWidth = 3
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="BreakEven" /> class.
        /// </summary>
        public BreakEven()
        {
            // The renderer receives this series and must exist before anything else. GetValues,
            // OnRendered and the legend members all delegate to it.
            _data = new BreakEvenRenderer(this);

            // The series name and both fill colors come from renderer constants. Style fills the
            // profit area and AltStyle fills the loss area.
            Name = BreakEvenRenderer.SeriesNames;
            Style.FillColor = Color.FromArgb(BreakEvenRenderer.ProfitAreaColor);
            AltStyle = new ChartStyle() { FillColor = Color.FromArgb(BreakEvenRenderer.LossAreaColor) };

            // Tooltip displaying the 'YValue' of the series by default. Customization is possible.
            Tooltip = "{value}";
        }

        /// <summary>
        /// Gets or sets the fixed cost of the sales item. Fixed cost is the product cost that is constant across different sales quantities.<br/>
        /// The default value is 0.
        /// </summary>
        public double FixedCost
        {
            get
            {
                return _fixedCost;
            }
            set
            {
                // The equality check stops a redraw when the same number is assigned again.
                if (_fixedCost != value)
                {
                    _fixedCost = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the variable cost of the sales item. Variable cost is the product cost that changes with sales quantity.<br/>
        /// The default value is 0.
        /// </summary>
        public double VariableCost
        {
            get
            {
                return _variableCost;
            }
            set
            {
                if (_variableCost != value)
                {
                    _variableCost = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the actual unit price of the sales item.
        /// </summary>
        public double SalesPrice
        {
            get
            {
                return _salesPrice;
            }
            set
            {
                if (_salesPrice != value)
                {
                    _salesPrice = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the style of the safety margin of the chart.<br/>
        /// Link style name: <c>"SafetyMargin"</c>
        /// </summary>
        public ChartStyle SafetyMarginStyle
        {
            get
            {
                return _safetyMarginStyle;
            }
        }

        /// <summary>
        /// Gets the style of the sales revenue graph of the chart.<br/>
        /// Link style name: <c>"SalesRevenue"</c>
        /// </summary>
        public ChartStyle SalesRevenueStyle
        {
            get
            {
                return _salesRevenueStyle;
            }
        }

        /// <summary>
        /// Gets the style of the total cost graph of the chart.<br/>
        /// Link style name: <c>"TotalCost"</c>
        /// </summary>
        public ChartStyle TotalCostStyle
        {
            get
            {
                return _totalCostStyle;
            }
        }

        /// <summary>
        /// Gets the style of the fixed cost graph of the chart.<br/>
        /// Link style name: <c>"FixedCost"</c>
        /// </summary>
        public ChartStyle FixedCostStyle
        {
            get
            {
                return _fixedCostStyle;
            }
        }

        /// <summary>
        /// Gets the style of the variable cost graph of the chart.<br/>
        /// Link style name: <c>"VariableCost"</c>
        /// </summary>
        public ChartStyle VariableCostStyle
        {
            get
            {
                return _variableCostStyle;
            }
        }

        /// <summary>
        /// Gets the style of the marginal profit graph of the chart.<br/>
        /// Link style name: <c>"MarginalProfit"</c>
        /// </summary>
        public ChartStyle MarginalProfitStyle
        {
            get
            {
                return _marginalProfitStyle;
            }
        }

        /// <summary>
        /// Gets the style of the break-even point graph of the chart.<br/>
        /// Link style name: <c>"BreakEven"</c>
        /// </summary>
        public ChartStyle BreakEvenStyle
        {
            get
            {
                return _breakEvenStyle;
            }
        }

        /// <summary>
        /// Gets the x or y values.
        /// </summary>
        /// <param name="dim">
        /// The index of '0' if you wish to get values of x and
        /// the index of '1' if you wish to get values of y.
        /// </param>
        /// <returns>
        /// Returns an array containing the x or y values.
        /// </returns>
        public override double[] GetValues(int dim)
        {
            // The points are computed by the renderer rather than read from an item source: dim 0
            // gives x and 1 gives y.
            return this._data.GetCurvePoints(dim);
        }

        protected override void OnRendered(IRenderEngine e)
        {
            // The break-even overlay is drawn first, and the base handler runs after it.
            this._data.DrawBreakEven(e);
            base.OnRendered(e);
        }

        protected override ChartType? GetChartType()
        {
            // The whole series reports Line. Individual points get their own type from
            // IItemChartType.GetChartType.
            return ChartType.Line;
        }

        protected override C1.Chart._Style GetStyle(string name = null)
        {
            // These case labels must match the link style names in the property docs. The match is
            // case-sensitive, and null or unknown names fall through to the base style. Each call
            // converts the current ChartStyle, so in-place edits are picked up.
            switch (name)
            {
                case "SafetyMargin":
                    return SafetyMarginStyle.ToStyle();
                case "SalesRevenue":
                    return SalesRevenueStyle.ToStyle();
                case "TotalCost":
                    return TotalCostStyle.ToStyle();
                case "FixedCost":
                    return FixedCostStyle.ToStyle();
                case "VariableCost":
                    return VariableCostStyle.ToStyle();
                case "MarginalProfit":
                    return MarginalProfitStyle.ToStyle();
                case "BreakEven":
                    return BreakEvenStyle.ToStyle();
                default:
                    return base.GetStyle(name);
            }
        }

        /// <summary>
        /// The legend has as many items as the renderer reports, not one per series. The name and
        /// style members use the same index i.
        /// </summary>
        int ISeries.GetLegendItemLength()
        {
            return _data.GetSeriesCount();
        }

        string ISeries.GetLegendItemName(int i)
        {
            return _data.GetSeriesLabel(i);
        }

        C1.Chart._Style ISeries.GetLegendItemStyle(int i)
        {
            return _data.GetSeriesStyle(i);
        }

        ChartType IItemChartType.GetChartType(int pointIndex)
        {
            return _data.GetChartType(pointIndex);
        }
    }
}
