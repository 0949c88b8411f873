using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// Gives the colors of a chart's palette.
    /// </summary>
    public interface IPalette
    {
        /// <summary>
        /// Gets the palette color (brush or ARGB int) for the item with the index.
        /// </summary>
        object GetColor(int index);
    }

    /// <summary>
    /// A chart whose brushes the render engines take as they are (System.Drawing brushes or ARGB ints).
    /// </summary>
    public interface IBrushConverter
    {
    }

    /// <summary>
    /// Base contract of all charts for the renderers.
    /// </summary>
    public interface IChartBase : IStyleProvider, IPalette, IBrushConverter
    {
        /// <summary>
        /// Gets the header text.
        /// </summary>
        string Header { get; }

        /// <summary>
        /// Gets the footer text.
        /// </summary>
        string Footer { get; }

        /// <summary>
        /// Gets the legend.
        /// </summary>
        ILegend Legend { get; }

        /// <summary>
        /// Gets what is selected when the user clicks the chart.
        /// </summary>
        ChartSelectionMode SelectionMode { get; }

        /// <summary>
        /// Gets the margins around the chart content.
        /// </summary>
        _Margin GetMargin();

        /// <summary>
        /// Raised before the chart is drawn.
        /// </summary>
        void OnRendering(IRenderEngine engine, double width, double height);

        /// <summary>
        /// Raised after the chart is drawn.
        /// </summary>
        void OnRendered(IRenderEngine engine, double width, double height);
    }

    /// <summary>
    /// Contract of a cartesian chart (FlexChart) for the renderers and plotters.
    /// </summary>
    public interface IChart : IChartBase
    {
        /// <summary>
        /// Gets the series of the chart.
        /// </summary>
        IList<ISeries> Series { get; }

        /// <summary>
        /// Gets the main x-axis.
        /// </summary>
        IAxis AxisX { get; }

        /// <summary>
        /// Gets the main y-axis.
        /// </summary>
        IAxis AxisY { get; }

        /// <summary>
        /// Gets or sets the default chart type of the series.
        /// </summary>
        ChartType ChartType { get; set; }

        /// <summary>
        /// Gets how the series are stacked.
        /// </summary>
        Stacking Stacking { get; }

        /// <summary>
        /// Gets the selected series.
        /// </summary>
        ISeries SelectedSeries { get; }

        /// <summary>
        /// Gets the index of the selected point.
        /// </summary>
        int SelectedIndex { get; }

        /// <summary>
        /// Gets the data labels of the series.
        /// </summary>
        IDataLabel DataLabel { get; }

        /// <summary>
        /// Gets all axes: AxisX, AxisY, then the axes of the series.
        /// </summary>
        List<IAxis> GetAxes();

        /// <summary>
        /// Gets whether x-axis is vertical (Bar charts).
        /// </summary>
        bool IsRotated();

        /// <summary>
        /// Gets a chart option by name (InterpolateNulls, ClusterSize, BubbleMinSize, FunnelNeckWidth, ...), null when unknown.
        /// </summary>
        object GetOption(string name);

        /// <summary>
        /// Gets the plot rectangle.
        /// </summary>
        _Rect GetPlotRect();

        /// <summary>
        /// Gets the plot areas.
        /// </summary>
        IList<IPlotArea> GetPlotAreas();

        /// <summary>
        /// Gets the plot margins; NaN members are automatic.
        /// </summary>
        _Margin GetPlotMargin();

        /// <summary>
        /// Gets the category x values (null when x values are numbers or dates).
        /// </summary>
        List<object> GetXItems();

        /// <summary>
        /// Raised before the series are drawn.
        /// </summary>
        void OnRenderingData(IRenderEngine engine);
    }

    /// <summary>
    /// Gives named metrics of a chart (for example "CustomPalette": 1 when the chart uses a custom palette).
    /// </summary>
    public interface IMetricProvider
    {
        /// <summary>
        /// Gets the metric with the name.
        /// </summary>
        double GetMetric(string name);
    }

    /// <summary>
    /// A render engine supplied by the user.
    /// </summary>
    public interface ICustomRenderEngine : IRenderEngine
    {
    }

    /// <summary>
    /// An element that is told before and after it is drawn.
    /// </summary>
    public interface ICustomRendering
    {
        /// <summary>
        /// Called before drawing; returns false to skip drawing.
        /// </summary>
        bool OnRendering(IRenderEngine engine);

        /// <summary>
        /// Called after drawing.
        /// </summary>
        void OnRendered(IRenderEngine engine);
    }
}
