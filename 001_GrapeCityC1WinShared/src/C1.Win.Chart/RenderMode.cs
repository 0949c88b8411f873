namespace C1.Win.Chart
{
    /// <summary>
    /// Indicates the rendering mode in which the chart is being drawn.
    /// </summary>
    /// <remarks>
    /// Note that this enumeration is used only in the export scenario.
    /// </remarks>
    public enum RenderMode
    {
        /// <summary>
        /// The chart is drawn using System.Windows.Control API. This is the default value.
        /// </summary>
        Default,
        /// <summary>
        /// The chart is drawn using DirectX API.
        /// </summary>
        DirectX,
    }
}
