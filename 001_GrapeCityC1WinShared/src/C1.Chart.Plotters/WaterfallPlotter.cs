/*
 * Draws waterfall series as columns through the base column plotter, supplying each bar's base and
 * style. It then reads back the bars' hit-test rectangles to add connector lines between them.
 */
using System.ComponentModel;
namespace C1.Chart.Plotters
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class WaterfallPlotter : ColumnPlotter
    {
        public WaterfallPlotter(IChart chart, DataInfo info)
            : base(chart, info)
        {
        }

        /// <summary>
        /// Bar i sits on the axis origin when it is the first bar, an intermediate total shown with
        /// ShowIntermediateTotal, or the last bar with ShowTotal on. Otherwise it sits on the
        /// previous y value. Example: values [10, 15, 12] with no totals give bar 2 the base 15.
        /// </summary>
        public override double GetSymbolOrigin(ISeries ser, double origin, int i, int len)
        {
            var wse = ser as IWaterfall;
            var values = wse.GetYValues();
           
            var intermPosistions = wse.IntermediateTotalPositions;
            if (i == 0)
            {

                return origin;
            }
            else if (wse.ShowIntermediateTotal && wse.IsIntermediateTotal(i))
            {
                return origin;
            }
            else if (i == len - 1 && wse.ShowTotal)
            {
                return origin;
            }
            else
            {
                return values[i - 1];
            }
        }
        /// <summary>
        /// Checks in order: Start for the first bar when Start is set, then IntermediateTotal, then
        /// Total for the last bar with ShowTotal, then Falling or Rising. The first bar is compared
        /// with the axis origin and later bars with the previous value; equal values count as
        /// Rising.
        /// </summary>
        public override _Style GetSymbolStyle(ISeries ser, int i, int len)
        {
            var wse = ser as IWaterfall;
            var values = wse.GetYValues();
            _Style style = null;
            if (i == 0)
            {
                if (wse.Start != null)
                {
                    style = wse.GetStyle("Start");
                    return style;
                }
            }
            if (wse.IsIntermediateTotal(i))
            {
                style = wse.GetStyle("IntermediateTotal");
            }
            else if (i == len - 1 && wse.ShowTotal)
            {
                style = wse.GetStyle("Total");
            }
            else if (i == 0)
            {
                double origin = _chart.AxisY.Origin;
                style = values[0] < origin ? wse.GetStyle("Falling") : wse.GetStyle("Rising");
            }
            else
            {
                if (values[i] < values[i - 1])
                {
                    style = wse.GetStyle("Falling");
                }
                else
                {
                    style = wse.GetStyle("Rising");
                }
            }
            return style;
        }

        public override void PlotSeries(IRenderEngine engine, ISeries series)
        {
            base.PlotSeries(engine, series);
            var wse = series as IWaterfall;
            // Connectors are placed from the series-0 areas recorded by the base plot, each read
            // as a RectArea. Without areas, no connectors are drawn.
            var areas = HitTester.GetArea(0);
            if (areas == null)
                return;
            var values = wse.GetYValues();
            var n = areas.Count;
            var rotated = _chart.IsRotated();
            var origin = _chart.AxisY.Origin;
            // falling tells DrawConnectorLine which edge of the previous bar to use. It starts
            // from the first value against the axis origin.
            bool falling = values[0] < origin;

            // connector lines
            if (wse.ConnectorLines)
            {
                var style = wse.GetStyle("ConnectorLine");
                var pre = areas[0];
                if (style != null)
                {
                    engine.SetStroke(style.Stroke);
                    engine.SetStrokePattern(style.StrokePattern);
                    engine.SetStrokeThickness(style.StrokeThickness);
                    engine.SetFill(style.Fill);
                }
                for (int i = 1; i < n; i++)
                {
                    // Intermediate totals are skipped, except at the last position, so the
                    // previous bar connects to the next bar after them. pre and falling advance
                    // only when a connector is drawn.
                    if (!wse.IsIntermediateTotal(i) || i == n - 1)
                    {
                        DrawConnectorLine(engine, rotated, ((pre as RectArea).Rect), ((areas[i] as RectArea).Rect), falling);
                        pre = areas[i];
                        falling = values[i] < values[i - 1];
                    }
                }
            }
        }

        /// <summary>
        /// Unrotated, this is a horizontal line at the previous bar's bottom edge when falling, or
        /// its top edge otherwise, running from that bar's left side to the current bar's right
        /// side. Rotated, it is a vertical line at the previous bar's left edge when falling, or
        /// its right edge otherwise, running from its bottom to the current bar's top.
        /// </summary>
        private void DrawConnectorLine(IRenderEngine engine, bool rotated, _Rect preArea, _Rect currArea, bool falling)
        {
            double p1x = 0, p1y = 0, p2x = 0, p2y = 0;

            if (rotated)
            {
                if (falling)
                {
                    p1x = preArea.Left;
                    p1y = preArea.Top + preArea.Height;
                    p2x = preArea.Left;
                    p2y = currArea.Top;
                }

                else
                {
                    p1x = preArea.Left + preArea.Width;
                    p1y = preArea.Top + preArea.Height;
                    p2x = preArea.Left + preArea.Width;
                    p2y = currArea.Top;
                }
            }
            else
            {
                if (falling)
                {
                    p1x = preArea.Left;
                    p1y = preArea.Top + preArea.Height;
                    p2x = currArea.Left + currArea.Width;
                    p2y = preArea.Top + preArea.Height;
                }
                else
                {
                    p1x = preArea.Left;
                    p1y = preArea.Top;
                    p2x = currArea.Left + currArea.Width;
                    p2y = preArea.Top;
                }
            }

            engine.DrawLine(p1x, p1y, p2x, p2y);
        }
    }
}
