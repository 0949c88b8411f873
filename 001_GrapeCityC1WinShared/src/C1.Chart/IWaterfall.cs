namespace C1.Chart
{
    /// <summary>
    /// This interface represents the Waterfall series.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IWaterfall : IStyleProvider, ISeries
    {
        /// <summary>
        /// Gets or sets a value that determines whether to show connector lines.
        /// </summary>
        /// <value>true if show; otherwise, false.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.ConnectorLines", "Gets or sets a value that determines whether to show connector lines.")]
        bool ConnectorLines { get; set; }

        /// <summary>
        /// Gets or sets the value of the property that contains the label of the intermediate total bar, it should be an array or a string.
        /// </summary>
        /// <value>The intermediate labels.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.IntermediateTotalLabels", "Gets or sets the value of the property that contains the label of the intermediate total bar, it should be an array or a string.")]
        object IntermediateTotalLabels { get; set; }

        /// <summary>
        /// Gets or sets the value of the property that contains the index for positions of the intermediate total bar.
        /// </summary>
        /// <value>The intermediate positions.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.IntermediateTotalPositions", "Gets or sets the value of the property that contains the index for positions of the intermediate total bar.")]
        System.Collections.Generic.IList<int> IntermediateTotalPositions { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether the given data is relative.
        /// </summary>
        /// <value>true if it is, otherwise, false.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.RelativeData", "Gets or sets a value that determines whether the given data is relative.")]
        bool RelativeData { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether to show the intermediate total bar.
        /// </summary>
        /// <value>true if show; otherwise, false.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.ShowIntermediateTotal", "Gets or sets a value that determines whether to show the intermediate total bar.")]
        bool ShowIntermediateTotal { get; set; }

        /// <summary>
        /// Gets or sets a value that determines whether show total bar.
        /// </summary>
        /// <value>true if show; otherwise, false.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.ShowTotal", "Gets or sets a value that determines whether show total bar.")]
        bool ShowTotal { get; set; }

        /// <summary>
        /// Gets or sets a value that determines the value of the start bar.
        /// </summary>
        /// <value>The start value.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.Start", "Gets or sets a value that determines the value of the start bar.")]
        double? Start { get; set; }

        /// <summary>
        /// Identifies the Start dependency property.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.StartLabel", "Identifies the Start dependency property.")]
        string StartLabel { get; set; }

        /// <summary>
        /// Gets or sets the label of the total bar.
        /// </summary>
        /// <value>The total label.</value>
        [C1.Win.Chart.Localization.C1Description("IWaterfall.TotalLabel", "Gets or sets the label of the total bar.")]
        string TotalLabel { get; set; }

        /// <summary>
        /// This is a member in its own right beside ISeries.GetValues, so do not assume it returns
        /// the same array as GetValues(1).
        /// </summary>
        double[] GetYValues();

        /// <summary>
        /// index is an int like the entries of IntermediateTotalPositions, so a position taken from
        /// that list can be passed straight in.
        /// </summary>
        bool IsIntermediateTotal(int index);

        /// <summary>
        /// This takes a List&lt;object&gt; rather than a read-only view, so an implementation may
        /// change the caller's list; pass a list that nothing else relies on.
        /// </summary>
        void UpdateXItems(System.Collections.Generic.List<object> items);
    }
}
