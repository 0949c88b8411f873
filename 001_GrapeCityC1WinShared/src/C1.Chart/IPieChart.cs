namespace C1.Chart
{
    /// <summary>
    /// Contract of a pie chart (FlexPie, Sunburst) for the renderers.
    /// </summary>
    public interface IPieChart : IChartBase
    {
        int SelectedIndex { get; }
        double SelectedItemOffset { get; }
        Position SelectedItemPosition { get; }
        bool Reversed { get; }
        double StartAngle { get; }
        double InnerRadius { get; }
        double Offset { get; }
        IPieDataLabel DataLabel { get; }

        double[] GetValues();
        string[] GetNames();
        string[] GetLegendLabels();
        object GetItem(int index);

        /// <summary>
        /// Called before a slice is drawn; returns false to skip it.
        /// </summary>
        bool OnSliceRendering(IRenderEngine engine, double cx, double cy, int index, double radius, double innerRadius, double startAngle, double sweep);

        /// <summary>
        /// Called after a slice is drawn.
        /// </summary>
        void OnSliceRendered(IRenderEngine engine, double cx, double cy, int index, double radius, double innerRadius, double startAngle, double sweep);
    }

    /// <summary>
    /// A pie chart that draws several pies, one for each group of values.
    /// </summary>
    public interface IMultiPieChart
    {
        /// <summary>
        /// Gets the number of pies.
        /// </summary>
        int NGroups { get; }

        /// <summary>
        /// Gets the values of the pie with the group index.
        /// </summary>
        double[] GetValues(int group);

        /// <summary>
        /// Gets the title of the pie with the group index.
        /// </summary>
        string GetGroupName(int group);
    }
}
