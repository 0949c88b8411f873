namespace C1.Win.Chart
{
    /// <summary>
    /// Specifies a value that determines how data sources bound via <see cref="FlexChart.Bindings"/> property are traversed.
    /// </summary>
    public enum BindingMode
    {
        /// <summary>
        /// Represents the traverse mode that is currently not set.
        /// </summary>
        NotSet,
        /// <summary>
        /// All bound data sources are traversed using <see cref="System.Windows.Forms.CurrencyManager"/>.
        /// </summary>
        CurrencyManager,
        /// <summary>
        /// Each bound data source is traversed independently if it's in Sync with the chart and all others are in Sync. Otherwise chart gets no data.
        /// </summary>
        Direct
    }
}
