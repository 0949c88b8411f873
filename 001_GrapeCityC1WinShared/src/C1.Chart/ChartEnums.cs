namespace C1.Chart
{
    /// <summary>
    /// Specifies the type of chart.
    /// </summary>
    public enum ChartType
    {
        Column,
        Bar,
        Scatter,
        Line,
        LineSymbols,
        Area,
        Bubble,
        Candlestick,
        HighLowOpenClose,
        Spline,
        SplineSymbols,
        SplineArea,
        Step,
        StepSymbols,
        StepArea,
        Histogram,
        RangedHistogram,
        Funnel
    }

    /// <summary>
    /// Specifies the type of an axis.
    /// </summary>
    public enum AxisType
    {
        X,
        Y
    }

    /// <summary>
    /// Specifies the type of data values.
    /// </summary>
    public enum DataType
    {
        Number,
        Date
    }

    /// <summary>
    /// Specifies the chart element.
    /// </summary>
    public enum ChartElement
    {
        None,
        Header,
        Footer,
        Legend,
        ChartArea,
        PlotArea,
        AxisX,
        AxisY
    }

    /// <summary>
    /// Specifies what is selected when the user clicks the chart.
    /// </summary>
    public enum ChartSelectionMode
    {
        None,
        Point,
        Series
    }

    /// <summary>
    /// Specifies what is selected when the user clicks a pie.
    /// </summary>
    public enum PieSelectionMode
    {
        None,
        Point
    }

    /// <summary>
    /// Specifies the alignment of axis labels.
    /// </summary>
    public enum AxisLabelAlignment
    {
        Left,
        Center,
        Right,
        Top,
        Bottom
    }

    /// <summary>
    /// Specifies how the groups of an axis are separated.
    /// </summary>
    public enum AxisGroupSeparator
    {
        None,
        Grid,
        Vertical,
        Horizontal
    }

    /// <summary>
    /// Specifies the shape of a funnel chart.
    /// </summary>
    public enum FunnelChartType
    {
        Default,
        Rectangle
    }

    /// <summary>
    /// Specifies how a histogram is drawn.
    /// </summary>
    public enum HistogramAppearance
    {
        // flags: HistogramPlotter shows the bars or the polygon when the appearance has only that one
        Histogram = 1,
        FrequencyPolygon = 2
    }

    /// <summary>
    /// Specifies how the bins of a ranged histogram are made.
    /// </summary>
    public enum HistogramBinning
    {
        Automatic,
        NumberOfBins,
        BinWidth
    }

    /// <summary>
    /// Specifies where the ellipsis goes in text that is too long.
    /// </summary>
    public enum EllipsisFormat
    {
        End
    }

    /// <summary>
    /// Specifies the horizontal alignment of text.
    /// </summary>
    public enum HtmlTextAlignment
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Specifies the chart element being rendered.
    /// </summary>
    public enum RenderElement
    {
        Title,
        MajorGrid,
        MinorGrid
    }

    /// <summary>
    /// Specifies how data label content that does not fit is shown.
    /// </summary>
    public enum ContentOptions
    {
        None,
        Trim,
        WordWrap
    }

    /// <summary>
    /// Specifies the horizontal alignment of text to a point.
    /// </summary>
    public enum XAlign
    {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Specifies the vertical alignment of text to a point.
    /// </summary>
    public enum YAlign
    {
        Top,
        Center,
        Bottom
    }

    /// <summary>
    /// Specifies the side of an error value.
    /// </summary>
    public enum ErrorValueType
    {
        Plus,
        Minus
    }

    /// <summary>
    /// Specifies which error bars are drawn.
    /// </summary>
    public enum ErrorBarDirection
    {
        Both,
        Minus,
        Plus
    }

    /// <summary>
    /// Specifies how the error amount is calculated.
    /// </summary>
    public enum ErrorAmount
    {
        FixedValue,
        Percentage,
        StandardDeviation,
        StandardError,
        Custom
    }

    /// <summary>
    /// Specifies the end style of error bars.
    /// </summary>
    public enum ErrorBarEndStyle
    {
        Cap,
        NoCap
    }

    /// <summary>
    /// Specifies the fitting function of a trend line.
    /// </summary>
    public enum FitType
    {
        Linear,
        Exponent,
        Logarithmic,
        Power,
        Fourier,
        Polynom,
        MinX,
        MinY,
        MaxX,
        MaxY,
        AverageX,
        AverageY
    }
}
