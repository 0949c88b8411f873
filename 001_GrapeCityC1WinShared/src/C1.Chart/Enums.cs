namespace C1.Chart
{
    /// <summary>
    /// Specifies whether overlapping labels are shown or hidden.
    /// </summary>
    public enum LabelOverlapping
    {
        Hide,
        Show
    }

    /// <summary>
    /// Specifies the conditions under which labels are treated as overlapping.
    /// </summary>
    [System.Flags]
    public enum LabelOverlappingOptions
    {
        /// <summary>
        /// Flags: each value is a power of two so conditions combine with |; None (0) means no
        /// condition applies.
        /// </summary>
        None = 0,
        OverlapDataPoints = 1,
        OutsidePlotArea = 2
    }

    /// <summary>
    /// Specifies the position of a data label.
    /// </summary>
    public enum LabelPosition
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Center,
        Auto
    }

    /// <summary>
    /// Specifies the scroll bars of the legend.
    /// </summary>
    public enum LegendScrollBars
    {
        None,
        Vertical
    }

    /// <summary>
    /// Specifies the line pattern.
    /// </summary>
    public enum LinePatternEnum
    {
        Dash,
        DashDot,
        DashDotDot,
        Dot,
        /// <summary>
        /// Members take implicit values in declaration order, so None here is 4, not 0, and an
        /// unset field defaults to Dash. Reordering or inserting changes stored numbers.
        /// </summary>
        None,
        Solid
    }

    /// <summary>
    /// Specifies the dimensions used for measuring distances.
    /// </summary>
    public enum MeasureOption
    {
        X,
        Y,
        XY
    }

    /// <summary>
    /// Specifies the type of moving average.
    /// </summary>
    public enum MovingAverageType
    {
        Simple,
        Weighted,
        Exponential,
        Triangular
    }

    /// <summary>
    /// Specifies the orientation of an element.
    /// </summary>
    public enum Orientation
    {
        Auto,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Specifies how overlapping axis labels are handled.
    /// </summary>
    public enum OverlappingLabels
    {
        Auto,
        Show,
        Trim,
        WordWrap,
        /// <summary>
        /// None is an alias of Auto (both 0): they compare equal, and ToString may give either
        /// name.
        /// </summary>
        None = Auto
    }

    /// <summary>
    /// Specifies the color palette of the chart.
    /// </summary>
    public enum Palette
    {
        Standard,
        Cocoa,
        Coral,
        Dark,
        Highcontrast,
        Light,
        Midnight,
        Modern,
        Organic,
        Slate,
        Zen,
        Cyborg,
        Superhero,
        Flatly,
        Darkly,
        Cerulean,
        Custom
    }

    /// <summary>
    /// Specifies how overlapping pie labels are handled.
    /// </summary>
    public enum PieLabelOverlapping
    {
        Default,
        Trim,
        Hide
    }

    /// <summary>
    /// Specifies the position of a pie label.
    /// </summary>
    public enum PieLabelPosition
    {
        None,
        Inside,
        Center,
        Outside,
        Radial,
        Circular,
        Auto
    }

    /// <summary>
    /// Specifies the position of an element.
    /// </summary>
    public enum Position
    {
        /// <summary>
        /// Auto and None are not 0 here, so an unset Position field defaults to Left.
        /// </summary>
        Left,
        Right,
        Top,
        Bottom,
        Auto,
        None
    }

    /// <summary>
    /// Specifies the method of quartile calculation.
    /// </summary>
    public enum QuartileCalculation
    {
        InclusiveMedian,
        ExclusiveMedian
    }

    /// <summary>
    /// Specifies the type of radar chart.
    /// </summary>
    public enum RadarChartType
    {
        Line,
        Scatter,
        LineSymbols,
        Area
    }

    /// <summary>
    /// Specifies where the series is shown.
    /// </summary>
    public enum SeriesVisibility
    {
        Visible,
        Plot,
        Legend,
        Hidden
    }

    /// <summary>
    /// Specifies the attributes of a pie slice.
    /// </summary>
    [System.Flags]
    public enum SliceAttribute
    {
        /// <summary>
        /// Flags: powers of two, so Radius | Angle (5) sets both attributes.
        /// </summary>
        None = 0,
        Radius = 1,
        Sweep = 2,
        Angle = 4
    }

    /// <summary>
    /// Specifies whether and how series are stacked.
    /// </summary>
    public enum Stacking
    {
        None,
        Stacked,
        Stacked100pc
    }

    /// <summary>
    /// Specifies the shape of the series symbols.
    /// </summary>
    public enum SymbolMarker
    {
        Dot,
        Box,
        Circle,
        Cross,
        DiagCross,
        Diamond,
        HorizontalLine,
        InvertedTri,
        OpenDiamond,
        OpenInvertedTri,
        OpenTri,
        Square,
        Star,
        Tri,
        VerticalLine
    }

    /// <summary>
    /// Specifies how text is wrapped.
    /// </summary>
    public enum TextWrapping
    {
        None,
        Wrap,
        Truncate
    }

    /// <summary>
    /// Specifies the location of axis tick marks.
    /// </summary>
    public enum TickMark
    {
        None,
        Outside,
        Inside,
        Cross
    }

    /// <summary>
    /// Specifies the unit of time.
    /// </summary>
    public enum TimeUnits
    {
        /// <summary>
        /// An unset TimeUnits field defaults to Day, not None, which is 5.
        /// </summary>
        Day,
        Week,
        Month,
        Quarter,
        Year,
        None
    }

    /// <summary>
    /// Specifies the layout of the tree map.
    /// </summary>
    public enum TreeMapType
    {
        Squarified,
        Horizontal,
        Vertical
    }
}
