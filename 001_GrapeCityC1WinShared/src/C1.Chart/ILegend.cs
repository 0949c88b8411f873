namespace C1.Chart
{
    /// <summary>
    /// Contract of a chart legend for the renderers.
    /// </summary>
    public interface ILegend
    {
        Position Position { get; }
        Orientation Orientation { get; }
        string Title { get; }
        bool Reversed { get; }
        TextWrapping TextWrapping { get; }
        int ItemMaxWidth { get; }

        /// <summary>
        /// Gets the actual position of the legend for the chart size.
        /// </summary>
        Position GetPosition(double width, double height);

        _Size GetDesiredSize(IRenderEngine engine, double availableWidth, double availableHeight);

        void Render(IRenderEngine engine, Position pos, _Rect chartRect);

        /// <summary>
        /// Gets the index of the legend item at the point, -1 when none.
        /// </summary>
        int HitTest(double x, double y);
    }

    /// <summary>
    /// The scroll bar of a legend (an interface in spite of its name).
    /// </summary>
    public interface LegendScrollBase
    {
        LegendScrollBars ScrollBars { get; }
        _Size ScrollBarSize { get; }

        /// <summary>
        /// Shows the scroll bar in the boundary with the range and page size.
        /// </summary>
        void Scroll(_Rect boundary, int min, int max, int largeChange);

        /// <summary>
        /// Hides the scroll bar.
        /// </summary>
        void Divest();

        /// <summary>
        /// Gets or sets the scroll position.
        /// </summary>
        int ScrollValue { get; set; }
    }

    /// <summary>
    /// Contract of the data labels of a chart.
    /// </summary>
    public interface IDataLabel
    {
        LabelPosition Position { get; }
        string Content { get; }
        ContentOptions ContentOptions { get; }
        bool Border { get; }
        bool ConnectingLine { get; }
        int Offset { get; }
    }

    /// <summary>
    /// Contract of the data labels of a pie chart.
    /// </summary>
    public interface IPieDataLabel
    {
        PieLabelPosition Position { get; }
        string Content { get; }
        int Offset { get; }
        bool Border { get; }
        bool ConnectingLine { get; }
    }
}
