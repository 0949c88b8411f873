/*
 * Adapts a plain series to the histogram interfaces, reading appearance, cumulative mode and
 * normal-curve visibility from chart-level settings and reporting a NaN bin width so the plotter
 * uses its computed width.
 */
using C1.Chart;

internal class DefaultHistogramSeries : IHistogramSeries, IDistributionSeries {
  ISeries flexSeries;

  public DefaultHistogramSeries(ISeries series) {
    this.flexSeries = series;
  }

  public INormalCurve NormalCurve {
    get { return null; }
  }
  public bool ShowNormalCurve {
    get { return AxisHeaderHelper.GetValue<bool>(flexSeries.Chart, "HistogramNormalCurve", false); }
  }
  public HistogramAppearance HistogramAppearance {
    get { return AxisHeaderHelper.GetValue<HistogramAppearance>(flexSeries.Chart, "HistogramAppearance", HistogramAppearance.Histogram); }
  }
  public bool CumulativeMode {
    get { return AxisHeaderHelper.GetValue<bool>(flexSeries.Chart, "HistogramCumulativeMode", false); }
  }
  public double BinWidth {
    get { return double.NaN; }
  }
}
