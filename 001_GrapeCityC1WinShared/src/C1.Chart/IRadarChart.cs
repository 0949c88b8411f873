/*
 * Declares the geometry a radar chart exposes: its center and radius, start angle, reversed and
 * polar flags, and methods that convert a point and an angle.
 */
namespace C1.Chart
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IRadarChart : IChart, IChartBase, IStyleProvider, IPalette, IBrushConverter
    {
        [C1.Win.Chart.Localization.C1Description("IRadarChart.Center", "Gets the center.")]
        _Point Center { get; }

        /// <summary>
        /// Convert maps one _Point to another and ConvertAngle maps a single double; each
        /// implementation supplies the mapping.
        /// </summary>
        _Point Convert(_Point pt);

        double ConvertAngle(double val);

        [C1.Win.Chart.Localization.C1Description("IRadarChart.Radius", "Gets the radius.")]
        double Radius { get; }

        [C1.Win.Chart.Localization.C1Description("IRadarChart.StartAngle", "Gets or sets the starting angle.")]
        double StartAngle { get; set; }

        [C1.Win.Chart.Localization.C1Description("IRadarChart.Reversed", "Whether the chart is reversed.")]
        bool Reversed { get; }

        [C1.Win.Chart.Localization.C1Description("IRadarChart.IsPolar", "Whether the chart is polar.")]
        bool IsPolar { get; }
    }
}
