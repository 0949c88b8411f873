using System.Drawing;

namespace C1.Win.Chart
{
    /// <summary>
    /// Loads the colours of a chart and of its styles from theme settings, and resets them to the defaults.
    /// Keys are "C1Chart\FlexChart\" + name for the chart, prefix + "Fill", "Stroke", "StrokeWidth" for a style.
    /// </summary>
    internal abstract class ChartSerializerBase
    {
        const string k_chart = "C1Chart\\FlexChart\\";

        // the chart colours from the settings; missing keys keep the current values
        internal void Deserialize(ChartSettings settings, FlexChart chart)
        {
            chart.BackColor = settings.GetColor(k_chart + "BackColor", chart.BackColor);
            chart.ForeColor = settings.GetColor(k_chart + "ForeColor", chart.ForeColor);
        }

        // back to the default chart colours
        internal void ResetChartColors(FlexChart chart)
        {
            chart.ResetBackColor();
            chart.ResetForeColor();
        }

        internal static void Deserialize(ChartSettings settings, ChartStyle style, string prefixName)
        {
            var fill = settings.GetColor(prefixName + "Fill", Color.Empty);
            if (!fill.IsEmpty)
                style.FillColor = fill;
            var stroke = settings.GetColor(prefixName + "Stroke", Color.Empty);
            if (!stroke.IsEmpty)
                style.StrokeColor = stroke;
            style.StrokeWidth = settings.GetInt(prefixName + "StrokeWidth", (int)style.StrokeWidth);
        }

        internal static void ResetStyle(ChartStyle style)
        {
            style.Fill = null;
            style.Stroke = null;
        }
    }
}
