/*
 * Shows a FlexChart as a radar or polar chart, with center, radius, point and angle conversion and
 * the polar flag all taken from the RadarChartRenderer that CreateChartRenderer builds and keeps.
 * Because of this, CreateChartRenderer must run before any IRadarChart member is read. ChartType,
 * StartAngle and Reversed call Redraw only when their value really changes. When the chart has
 * default data and no data source or X binding, the X items are six placeholder labels rather than
 * the base class's items.
 */
using C1.Chart;
using C1.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
namespace C1.Win.Chart
{
    using C1.Win.Chart.Localization;

    /// <summary>
    /// Represents charting control that renders radar chart.
    /// </summary>
    [C1Description("FlexRadar", "Represents a charting control that renders radar chart and polar chart.")]
    [ToolboxBitmap(typeof(FlexRadar), "FlexChart.png")]
    [Designer("C1.Win.Chart.Design.FlexRadarDesigner")]
    [ToolboxItem(true)]
    public class FlexRadar : FlexChart, IRadarChart, IChart
    {
        _Point IRadarChart.Center
        {
            get { return chartRenderer.Center; }
        }
        double IRadarChart.Radius
        {
            get { return chartRenderer.Radius; }
        }

        ChartType IChart.ChartType
        {
            get
            {
                // Maps the radar chart type onto the shared chart type enum, and any value not
                // listed here falls back to Line.
                switch (ChartType)
                {
                    case RadarChartType.Area:
                        return C1.Chart.ChartType.Area;
                    case RadarChartType.Line:
                        return C1.Chart.ChartType.Line;
                    case RadarChartType.LineSymbols:
                        return C1.Chart.ChartType.LineSymbols;
                    case RadarChartType.Scatter:
                        return C1.Chart.ChartType.Scatter;
                    default:
                        return C1.Chart.ChartType.Line;
                }
            }
            // Values assigned through the interface are ignored, so the chart type can only be
            // changed through the public ChartType property.
            set
            {
                // nop
            }
        }

        /// <summary>
        /// Stays null until CreateChartRenderer runs; every IRadarChart member reads it without a
        /// check.
        /// </summary>
        RadarChartRenderer chartRenderer;

        /// <summary>
        /// Creates chart renderer.
        /// </summary>
        /// <returns>chart renderer.</returns>
        public override ChartRenderer CreateChartRenderer()
        {
            chartRenderer = new RadarChartRenderer(this);
            return chartRenderer;
        }

        _Point IRadarChart.Convert(_Point p)
        {
            // Converts the point using the chart's current X and Y axes.
            return chartRenderer.Convert(p, AxisX, AxisY);
        }
        double IRadarChart.ConvertAngle(double angle)
        {
            return chartRenderer.ConvertAngle(angle);
        }
        bool IRadarChart.IsPolar
        {
            get { return chartRenderer.Polar; }
        }

        bool rev;
        double start;
        RadarChartType _chartType;

        /// <summary>
        /// Gets or sets chart type.
        /// </summary>
        [C1Description("FlexRadar.ChartType", "Gets or sets chart type.")]
        public RadarChartType ChartType
        {
            get { return _chartType; }
            set
            {
                // Skips Redraw when the same value is assigned again; StartAngle and Reversed use
                // the same check.
                if (_chartType != value)
                {
                    _chartType = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Gets or set the starting angle.
        /// </summary>
        [C1Description("FlexRadar.StartAngle", "Gets or set the starting angle.")]
        public double StartAngle
        {
            get { return start; }
            set
            {
                if (start != value)
                {
                    start = value;
                    Redraw();
                }
            }
        }

        List<object> _xLabels;

        private List<object> XLabels
        {
            get
            {
                if (_xLabels == null)
                {
                    // Built once on first use and kept afterwards; the six entries become the
                    // radar's category labels.
                    _xLabels = new List<object>() { "Item0", "Item1", "Item2", "Item3", "Item4", "Item5" };
                }

                return _xLabels;
            }
        }

        List<object> IChart.GetXItems()
        {
            // All three conditions must hold: default data, no data source and no X binding.
            // Otherwise the base class supplies the items.
            if (HasDefaultData() && DataSource == null && string.IsNullOrEmpty(BindingX))
                return XLabels;
            return base.GetXItems();
        }

        /// <summary>
        /// Gets or sets a value indicating direction of plotting.
        /// </summary>
        [C1Description("FlexRadar.Reversed", "Gets or sets a value indicating direction of plotting.")]
        public bool Reversed
        {
            get { return rev; }
            set
            {
                if (rev != value)
                {
                    rev = value;
                    Redraw();
                }
            }
        }

    }
}
