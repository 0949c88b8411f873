/*
 * Draws a break-even chart from a model's fixed cost, variable cost and sales price. The
 * break-even quantity is FixedCost / (SalesPrice − VariableCost), and ten evenly spaced quantity
 * and revenue samples reaching toward 1.3 times that quantity set the right edge of every shape.
 * DrawBreakEven fills three triangles and then draws six lines, each only when its named style
 * exists. The legend helpers use indexes 0–8 for the same nine items, in the same order as the
 * drawing.
 */
using System;
using C1.Chart;

internal class BreakEvenRenderer
{
    private IBreakEvenData _model;

    public BreakEvenRenderer(IBreakEvenData parent)
    {
        _model = parent;
    }

    public double[] GetCurvePoints(int type)
    {
        double margin = _model.SalesPrice - _model.VariableCost;
        // With zero margin there is no break-even point, so null is returned, and DrawBreakEven
        // then draws nothing.
        if (margin == 0.0)
        {
            return null;
        }
        // Example: FixedCost 1000, SalesPrice 10, VariableCost 6 gives a margin of 4, a break-even
        // quantity of 250 and a maxQuantity of 325.
        double breakEvenQuantity = _model.FixedCost / margin;
        double maxQuantity = 1.3 * breakEvenQuantity;
        double[] points = new double[10];
        // The loop stops at i = 9, so the last sample is 0.9 × maxQuantity: 292.5 in the example,
        // not 325.
        for (int i = 0; i < 10; i++)
        {
            // Type 0 gives revenue and type 1 gives quantity. Any other type leaves all ten
            // entries at 0.
            switch (type)
            {
                case 0:
                    points[i] = i * maxQuantity / 10.0 * _model.SalesPrice;
                    break;
                case 1:
                    points[i] = i * maxQuantity / 10.0;
                    break;
            }
        }
        return points;
    }

    public void DrawBreakEven(IRenderEngine engine)
    {
        IChart chart = _model.Chart;
        IAxis axisX = chart.AxisX;
        IAxis axisY = chart.AxisY;
        double[] quantities = GetCurvePoints(1);
        double[] revenues = GetCurvePoints(0);
        if (quantities == null || revenues == null)
        {
            return;
        }
        double margin = _model.SalesPrice - _model.VariableCost;
        double breakEvenQuantity = _model.FixedCost / margin;
        // This simplifies to FixedCost + lastQuantity × VariableCost. In the example, 1000 + 2925
        // − 4 × 292.5 = 2755.
        double totalCost = _model.FixedCost + revenues[revenues.Length - 1] - margin * quantities[quantities.Length - 1];
        // The profit triangle joins revenue at the last quantity, the break-even point and total
        // cost at the last quantity. A style without a Fill skips it.
        _Style profitStyle = _model.GetStyle(null);
        if (profitStyle != null && profitStyle.Fill != null)
        {
            engine.SetFill(profitStyle.Fill);
            engine.DrawPolygon(new double[]
            {
        axisX.Convert(quantities[quantities.Length - 1]),
        axisX.Convert(breakEvenQuantity),
        axisX.Convert(quantities[quantities.Length - 1])
            }, new double[]
            {
        axisY.Convert(revenues[revenues.Length - 1]),
        axisY.Convert(breakEvenQuantity * _model.SalesPrice),
        axisY.Convert(totalCost)
            });
            // The fill is cleared before the next shape is set up.
            engine.SetFill(null);
        }
        // The loss triangle sits at quantity 0 (quantities[0] is always 0) and spans zero revenue,
        // the break-even point and the fixed cost.
        _Style lossStyle = _model.GetStyle("AltStyle");
        if (lossStyle != null && lossStyle.Fill != null)
        {
            engine.SetFill(lossStyle.Fill);
            engine.DrawPolygon(new double[]
            {
        axisX.Convert(quantities[0]),
        axisX.Convert(breakEvenQuantity),
        axisX.Convert(quantities[0])
            }, new double[]
            {
        axisY.Convert(0.0),
        axisY.Convert(breakEvenQuantity * _model.SalesPrice),
        axisY.Convert(_model.FixedCost)
            });
            engine.SetFill(null);
        }
        _Style safetyMarginStyle = _model.GetStyle("SafetyMargin");
        _Style salesRevenueStyle = _model.GetStyle("SalesRevenue");
        _Style totalCostStyle = _model.GetStyle("TotalCost");
        _Style fixedCostStyle = _model.GetStyle("FixedCost");
        _Style variableCostStyle = _model.GetStyle("VariableCost");
        _Style marginalProfitStyle = _model.GetStyle("MarginalProfit");
        _Style breakEvenStyle = _model.GetStyle("BreakEven");
        // At the break-even quantity the margin times the quantity equals FixedCost. This triangle
        // therefore lies between the marginal-profit line and the fixed-cost level past that
        // point.
        if (safetyMarginStyle != null && safetyMarginStyle.Fill != null)
        {
            engine.SetFill(safetyMarginStyle.Fill);
            engine.DrawPolygon(new double[]
            {
        axisX.Convert(quantities[quantities.Length - 1]),
        axisX.Convert(breakEvenQuantity),
        axisX.Convert(quantities[quantities.Length - 1])
            }, new double[]
            {
        axisY.Convert(quantities[quantities.Length - 1] * (_model.SalesPrice - _model.VariableCost)),
        axisY.Convert(_model.FixedCost),
        axisY.Convert(_model.FixedCost)
            });
            engine.SetFill(null);
        }
        // Each line below is drawn when its style exists, even if it has no Fill.
        if (salesRevenueStyle != null)
        {
            ApplyLineStyle(engine, salesRevenueStyle);
            engine.DrawLine(axisX.Convert(0.0), axisY.Convert(0.0), axisX.Convert(quantities[quantities.Length - 1]), axisY.Convert(revenues[revenues.Length - 1]));
        }
        if (totalCostStyle != null)
        {
            ApplyLineStyle(engine, totalCostStyle);
            engine.DrawLine(axisX.Convert(quantities[0]), axisY.Convert(_model.FixedCost), axisX.Convert(quantities[quantities.Length - 1]), axisY.Convert(totalCost));
        }
        if (fixedCostStyle != null)
        {
            ApplyLineStyle(engine, fixedCostStyle);
            engine.DrawLine(axisX.Convert(quantities[0]), axisY.Convert(_model.FixedCost), axisX.Convert(quantities[quantities.Length - 1]), axisY.Convert(_model.FixedCost));
        }
        if (variableCostStyle != null)
        {
            ApplyLineStyle(engine, variableCostStyle);
            engine.DrawLine(axisX.Convert(quantities[0]), axisY.Convert(0.0), axisX.Convert(quantities[quantities.Length - 1]), axisY.Convert(quantities[quantities.Length - 1] * _model.VariableCost));
        }
        if (marginalProfitStyle != null)
        {
            ApplyLineStyle(engine, marginalProfitStyle);
            engine.DrawLine(axisX.Convert(quantities[0]), axisY.Convert(0.0), axisX.Convert(quantities[quantities.Length - 1]), axisY.Convert(quantities[quantities.Length - 1] * (_model.SalesPrice - _model.VariableCost)));
        }
        // Draws a vertical drop from the break-even point to the quantity axis and a horizontal
        // line from it to the value axis.
        if (breakEvenStyle != null)
        {
            ApplyLineStyle(engine, breakEvenStyle);
            engine.DrawLine(axisX.Convert(breakEvenQuantity), axisY.Convert(0.0), axisX.Convert(breakEvenQuantity), axisY.Convert(breakEvenQuantity * _model.SalesPrice));
            engine.DrawLine(axisX.Convert(0.0), axisY.Convert(breakEvenQuantity * _model.SalesPrice), axisX.Convert(breakEvenQuantity), axisY.Convert(breakEvenQuantity * _model.SalesPrice));
        }
    }

    private void ApplyLineStyle(IRenderEngine engine, _Style style)
    {
        engine.SetStroke(style.Stroke);
        // A zero or negative thickness falls back to 3.
        engine.SetStrokeThickness((style.StrokeThickness > 0.0) ? style.StrokeThickness : 3.0);
    }

    public int GetSeriesCount()
    {
        // This matches the nine styles in GetSeriesStyle and the nine names in SeriesNames.
        return 9;
    }

    public string GetSeriesLabel(int index)
    {
        string result = null;
        // A comma-separated Name gives one trimmed label per index, and an index past the last
        // part yields null. A Name without a comma is used for every index, and a null or empty
        // Name yields null.
        if (!string.IsNullOrEmpty(_model.Name))
        {
            if (_model.Name.IndexOf(",") >= 0)
            {
                string[] names = _model.Name.Split(new char[]
                {
            ','
                });
                if (names != null && names.Length - 1 >= index)
                {
                    result = names[index].Trim();
                }
            }
            else
            {
                result = _model.Name;
            }
        }
        return result;
    }

    /// <summary>
    /// Gets the style of the item at the given index.
    /// </summary>
    /// <param name="styleIndex">The index of the item.</param>
    /// <returns>The style of the item, or null for an unknown index.</returns>
    public _Style GetSeriesStyle(int styleIndex)
    {
        // The index order matches the order in which DrawBreakEven fills and draws its items.
        switch (styleIndex)
        {
            case 0:
                return _model.GetStyle(null);
            case 1:
                return _model.GetStyle("AltStyle");
            case 2:
                return _model.GetStyle("SafetyMargin");
            case 3:
                return _model.GetStyle("SalesRevenue");
            case 4:
                return _model.GetStyle("TotalCost");
            case 5:
                return _model.GetStyle("FixedCost");
            case 6:
                return _model.GetStyle("VariableCost");
            case 7:
                return _model.GetStyle("MarginalProfit");
            case 8:
                return _model.GetStyle("BreakEven");
        }
        return null;
    }

    /// <summary>
    /// Gets the chart type for the legend item at the given index.
    /// </summary>
    /// <param name="legendIndex">The index of the legend item.</param>
    /// <returns>Area for the filled regions, Line for the other items.</returns>
    public ChartType GetChartType(int legendIndex)
    {
        // Indexes 0–2 are the profit, loss and safety-margin fills.
        if (legendIndex >= 3)
        {
            return ChartType.Line;
        }
        return ChartType.Area;
    }

    /// <summary>
    /// The names are in the same order as the GetSeriesStyle indexes.
    /// </summary>
    public static string SeriesNames = "Profit Area,Loss Area,Safety Margin,Sales Revenue,Total Cost,Fixed Cost,Variable Cost,Marginal Profit,Break Even";

    /// <summary>
    /// The color fields are signed 32-bit values, listed in the same order as SeriesNames.
    /// </summary>
    public static int ProfitAreaColor = -16744448;

    public static int LossAreaColor = -2130771968;

    public static int SafetyMarginColor = -7278960;

    public static int SalesRevenueColor = -16777077;

    public static int TotalCostColor = -65536;

    public static int FixedCostColor = -8355712;

    public static int VariableCostColor = -5658199;

    public static int MarginalProfitColor = -16751616;

    public static int BreakEvenColor = -5192482;
}
