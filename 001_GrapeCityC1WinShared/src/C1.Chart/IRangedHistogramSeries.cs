namespace C1.Chart
{
    /// <summary>
    /// This interface represents the Distribution series.
    /// </summary>
    public interface IRangedHistogramSeries : IDistributionSeries
    {      
        /// <summary>
        /// How to sort the output bars.
        /// </summary>
        bool SortDescending { get; set; }

        /// <summary>
        /// Gets or sets the mode for distributing values into bins.
        /// </summary>
        HistogramBinning BinMode { get; set; }

        /// <summary>
        /// Gets or sets the number of x-categories (bins). Applies only when the NumberOfBins is set to Manual.
        /// </summary>
        int NumberOfBins { get; set; }

        /// <summary>
        /// Gets or sets if show the overflow bin. 
        /// </summary>
        bool ShowOverflowBin { get; set; }

        /// <summary>
        /// Gets or sets the Overflow threshold value for overflow bin. Applies only when the bin mode is set to Manual.  
        /// </summary>
        /// <returns>Default value is 0.</returns>
        double OverflowBin { get; set; }

        /// <summary>
        /// Gets or sets if show the underflow bin.
        /// </summary>
        bool ShowUnderflowBin { get; set; }

        /// <summary>
        /// Gets or sets the Underflow threshold value for underflow bin. Applies only when the bin mode is set to Manual.  
        /// </summary>
        /// <returns>Default value is 0.</returns>
        double UnderflowBin { get; set; }

        /// <summary>
        /// Returns an array of labels of the chart bins.
        /// </summary>
        /// <returns></returns>
        string[] GetXLabels();
    }
}
