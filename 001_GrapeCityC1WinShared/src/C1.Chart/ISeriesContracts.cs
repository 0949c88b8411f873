namespace C1.Chart
{
    /// <summary>
    /// Contract of an error bar series.
    /// </summary>
    public interface IErrorBar : ISeries
    {
        ErrorBarDirection Direction { get; }
        ErrorAmount ErrorAmount { get; }
        double ErrorValue { get; }
        double CustomPlusErrorValue { get; }
        double CustomMinusErrorValue { get; }
        ErrorBarEndStyle EndStyle { get; }
    }

    /// <summary>
    /// A series whose values are distributed in bins.
    /// </summary>
    public interface IDistributionSeries
    {
        /// <summary>
        /// Gets the width of a bin (NaN for automatic).
        /// </summary>
        double BinWidth { get; }
    }

    /// <summary>
    /// Contract of a histogram series.
    /// </summary>
    public interface IHistogramSeries : IDistributionSeries
    {
        INormalCurve NormalCurve { get; }
        HistogramAppearance HistogramAppearance { get; }
        bool CumulativeMode { get; }
    }

    /// <summary>
    /// The normal distribution curve drawn over a histogram.
    /// </summary>
    public interface INormalCurve
    {
        bool Visible { get; }
    }

    /// <summary>
    /// Contract of a break-even series for its renderer.
    /// </summary>
    public interface IBreakEvenData : ISeries
    {
        double FixedCost { get; }
        double VariableCost { get; }
        double SalesPrice { get; }
    }

    /// <summary>
    /// A series whose points have each their own chart type.
    /// </summary>
    public interface IItemChartType
    {
        ChartType GetChartType(int pointIndex);
    }

    /// <summary>
    /// Selects the data points a series uses.
    /// </summary>
    public interface IDataPointFilter
    {
        bool Match(DataPoint p);
    }
}
