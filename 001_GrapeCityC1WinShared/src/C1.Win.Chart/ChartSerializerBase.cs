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
        internal void Deserialize(ChartSettings t, FlexChart u)
        {
            u.BackColor = t.GetColor(k_chart + "BackColor", u.BackColor);
            u.ForeColor = t.GetColor(k_chart + "ForeColor", u.ForeColor);
        }

        // back to the default chart colours
        internal void Serialize(FlexChart t)
        {
            t.ResetBackColor();
            t.ResetForeColor();
        }

        internal static void Deserialize(ChartSettings t, ChartStyle u, string prefixName)
        {
            var fill = t.GetColor(prefixName + "Fill", Color.Empty);
            if (!fill.IsEmpty)
                u.FillColor = fill;
            var stroke = t.GetColor(prefixName + "Stroke", Color.Empty);
            if (!stroke.IsEmpty)
                u.StrokeColor = stroke;
            u.StrokeWidth = t.GetInt(prefixName + "StrokeWidth", (int)u.StrokeWidth);
        }

        internal static void Serialize(ChartStyle t)
        {
            t.Fill = null;
            t.Stroke = null;
        }
    }
}
