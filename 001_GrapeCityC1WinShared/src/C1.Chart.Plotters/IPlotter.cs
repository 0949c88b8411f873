namespace C1.Chart.Plotters
{
    /// <summary>
    /// Defines interface for plotters.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IPlotter
    {
        /// <summary>
        /// Gets the associated chart.
        /// </summary>
        IChart Chart { get; }

        /// <summary>
        /// Gets or sets hit tester to use
        /// </summary>
        HitTester HitTester { get; set; }

        /// <summary>
        /// Clears the state of the plotter.
        /// </summary>
        void Clear();

        /// <summary>
        /// Adjusts the limits of the plotted data taking its content into account.
        /// </summary>
        /// <param name="plotRect">Data rect on which to adjust limits, in chart coordinates.</param>
        /// <param name="dataTypeX">Type of the data on X axis or null if axis is the empty axis.</param>
        /// <param name="dataTypeY">Type of data on Y axis or null if axis is the empty axis.</param>
        /// <returns>Adjusted data rectangle.</returns>
        _Rect AdjustLimits(_Rect plotRect, DataType? dataTypeX, DataType? dataTypeY);

        /// <summary>
        /// Renders the plot of given chart content.
        /// </summary>
        /// <param name="engine">Rendering engine to use.</param>
        /// <param name="series"></param>
        void PlotSeries(IRenderEngine engine, ISeries series);

        /// <summary>
        /// Adjusts the layout for the elements specific for the plotter
        /// </summary>
        void AdjustLayout();
    }

    /// <summary>
    /// Plotter capabilities.
    /// </summary>
    [System.Flags]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum PlotterFlags
    {
        /// <summary>
        /// Plotter can't plot anything.
        /// Note that None is a valid value for all plotters.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Plotter can plot symbols (markers).
        /// </summary>
        Symbols = 0x01,
        /// <summary>
        /// Plotter can plot lines.
        /// </summary>
        Lines = 0x02,
        /// <summary>
        /// Plotter can plot splines.
        /// </summary>
        Splines = 0x04,
        /// <summary>
        /// Plotter can plot finance (x, high, low, open, close)
        /// </summary>
        Candle = 0x08,
        /// <summary>
        /// Plotter can plot step lines.
        /// </summary>
        Step = 0x10
    }
}
