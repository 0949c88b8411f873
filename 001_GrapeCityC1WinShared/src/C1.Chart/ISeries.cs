namespace C1.Chart
{
    /// <summary>
    /// Interface specifying the chart series content.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISeries : IStyleProvider
    {
        /// <summary>
        /// The type of the series. ChartType defines how the data is rendered, like bar, line, area.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.ChartType", "Gets or sets the chart type.")]
        System.Nullable<ChartType> ChartType { get; set; }

        /// <summary>
        /// Determines whether to show the series, in plot area or in legend.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.Visibility", "Gets or sets the series visibility.")]
        SeriesVisibility Visibility { get; set; }

        /// <summary>
        /// Gets or sets the name of the series. The name will be showing in legend.
        /// </summary>
        /// <value>The name of the series, show in the legend when the chart's Legend's position is not None.</value>
        [C1.Win.Chart.Localization.C1Description("ISeries.Name", "Gets or sets the series name.")]
        string Name { get; set; }

        /// <summary>
        /// Gets an object representing the series' X axis.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.AxisX", "Gets or sets the series x-axis.")]
        IAxis AxisX { get; }

        /// <summary>
        /// Gets an object representing the series' Y axis.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.AxisY", "Gets or sets the series y-axis.")]
        IAxis AxisY { get; }

        /// <summary>
        /// Gets an object representing the series.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.Chart", "Gets or sets the chart.")]
        IChart Chart { get; set; }

        /// <summary>
        /// Retrieves values along given dimension.
        /// </summary>
        /// <param name="dim">Dimension (use 0 for X axis and 1 for Y axis).</param>
        /// <returns>Array of doubles.</returns>
        double[] GetValues(int dim);

        /// <summary>
        /// Retrieves the type of data dimension is bound to.
        /// </summary>
        /// <param name="dim">Dimension (use 0 for X axis and 1 for Y axis).</param>
        /// <returns></returns>
        DataType GetDataType(int dim);

        /// <summary>
        /// Returns name of legend item with the given index.
        /// </summary>
        /// <param name="index">Index of legend item</param>
        /// <returns>Name of legend item.</returns>
        string GetLegendItemName(int index);

        /// <summary>
        /// Returns name of legend group item with the given index.
        /// </summary>
        /// <param name="index">Index of legend item</param>
        /// <returns>Name of legend group item.</returns>
        string GetLegendItemGroup(int index);

        /// <summary>
        /// Returns image source of legend item with the given index.
        /// </summary>
        /// <param name="index">Index of legend item.</param>
        /// <param name="sz">Size of the image source.</param>
        /// <returns>
        /// Source of legend item image as a UIElement.
        /// This array can contain zeros or can have less elements then indexes given.
        /// In this case the legend will be auto-generated.
        /// </returns>
        object GetLegendItemImageSource(int index, ref _Size sz);

        /// <summary>
        /// Returns custom style of legend item with the given index.
        /// </summary>
        /// <param name="index">Index of legend item.</param>
        /// <returns>
        /// Style of legend item image.
        /// This array can contain zeros or can have less elements then indexes given.
        /// </returns>
        _Style GetLegendItemStyle(int index);

        /// <summary>
        /// Returns the count of legend items.
        /// </summary>
        /// <returns>Count of legend items.</returns>
        int GetLegendItemLength();

        /// <summary>
        /// Size of symbols.
        /// </summary>
        /// <returns>The size of symbols.</returns>
        [C1.Win.Chart.Localization.C1Description("ISeries.SymbolSize", "Gets the series symbol size.")]
        int SymbolSize { get; set; }

        /// <summary>
        /// SymbolMarker to use.
        /// </summary>
        /// <returns>Symbol marker to use.</returns>
        [C1.Win.Chart.Localization.C1Description("ISeries.SymbolMarker", "Gets the series symbol marker.")]
        SymbolMarker SymbolMarker { get; set; }

        /// <summary>
        /// Gets the bound object for a specified index.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        object GetItem(int i);

        /// <summary>
        /// Determines if series has a custom symbol rendering - in this case
        /// regular symbols are not rendered.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.HasCustomSymbol", "Whether the series has custom symbol rendering.")]
        bool HasCustomSymbol { get; }

        /// <summary>
        /// Performs custom symbol rendering.
        /// </summary>
        /// <param name="engine">Rendering engine.</param>
        /// <param name="i">Index </param>
        /// <param name="x">Pixel X.</param>
        /// <param name="y">Pixel Y.</param>
        bool OnSymbolRendering(IRenderEngine engine, int i, double x, double y);

        /// <summary>
        /// Finalizes custom symbol rendering. 
        /// </summary>
        /// <param name="engine">Rendering engine.</param>
        /// <param name="i">Index.</param>
        /// <param name="x">Pixel X.</param>
        /// <param name="y">Pixel Y.</param>
        void OnSymbolRendered(IRenderEngine engine, int i, double x, double y);

        /// <summary>
        /// The method is executed for every rendering of the series
        /// </summary>
        /// <param name="engine"></param>
        /// <returns></returns>
        bool OnRendering(IRenderEngine engine);

        /// <summary>
        /// The method is executed after every rendering of the series
        /// </summary>
        /// <param name="engine"></param>
        void OnRendered(IRenderEngine engine);

        /// <summary>
        /// The proprty for setting an object as a "data source" of the series.
        /// Simple Databinding.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.DataSource", "Gets or sets data source.")]
        object DataSource { get; set; }

        /// <summary>
        /// Defines which property of the bound object will be used for y-values. Simple Databinding.
        /// </summary>
        /// <remarks>Like "SomeValue" or "Some.Value" etc.</remarks>
        [C1.Win.Chart.Localization.C1Description("ISeries.Binding", "Gets or sets the binding.")]
        string Binding { get; set; }

        /// <summary>
        /// Defines which property of the bound object will be used for x-values. Simple Databinding.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.BindingX", "Gets or sets the x-binding.")]
        string BindingX { get; set; }

        /// <summary>
        /// Determines to which group of stacked series the chart series belongs.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.StackingGroup", "Gets or sets the group index for series, only effect in bar and column chart type.")]
        int StackingGroup { get; set; }

        /// <summary>
        /// Gets or sets the name of a legend group. Series with the same group will be placed in the same group of the legend.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("ISeries.LegendGroup", "Gets or sets the legend group title in which the series should be included.")]
        string LegendGroup { get; set; }

        /// <summary>
        /// Gets data rect of the series.
        /// </summary>
        /// <param name="currentRect">Current rect.</param>
        System.Nullable<_Rect> GetDataRect(_Rect currentRect);

        /// <summary>
        /// Get-only, so label settings are changed on the returned IDataLabel rather than by
        /// assigning a new one. Unlike the other members of this interface, it carries no
        /// C1Description attribute. ITreeMap declares a DataLabel member of the same type.
        /// </summary>
        IDataLabel DataLabel { get; }
    }
}
