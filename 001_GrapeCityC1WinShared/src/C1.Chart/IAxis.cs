using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.Chart
{
    /// <summary>
    /// Contract of a chart axis for the renderers and plotters.
    /// </summary>
    public interface IAxis : IStyleProvider
    {
        AxisType AxisType { get; }
        IChart Chart { get; set; }
        Position Position { get; }
        string PlotAreaName { get; }
        IEnumerable ItemsSource { get; }
        string Binding { get; }
        string GroupNames { get; }
        Dictionary<double, string> CustomLabels { get; set; }

        double Min { get; }
        double Max { get; }
        double Origin { get; }
        bool Reversed { get; }
        double LogBase { get; }
        double MajorUnit { get; }
        double MinorUnit { get; }
        TimeUnits TimeUnit { get; }

        bool Labels { get; }
        double LabelAngle { get; }
        bool LabelMin { get; }
        bool LabelMax { get; }
        AxisLabelAlignment LabelAlignment { get; }
        OverlappingLabels OverlappingLabels { get; }
        int StaggeredLines { get; }
        string Format { get; }
        string Title { get; }
        int TickLength { get; }
        bool AxisLine { get; }
        TickMark MajorTickMarks { get; }
        TickMark MinorTickMarks { get; }
        bool MajorGrid { get; }
        bool MinorGrid { get; }

        AxisGroupSeparator GroupSeparator { get; }
        IAxisGroupProvider GroupProvider { get; }
        AxisLabelAlignment GroupTitleAlignment { get; }
        int GroupVisibilityLevel { get; }

        _Size DesiredSize { get; set; }
        _Size AnnoSize { get; set; }
        _Rect Rect { get; }
        bool HasOrigin { get; set; }

        /// <summary>
        /// Converts an axis value to a pixel position.
        /// </summary>
        double Convert(double val);

        /// <summary>
        /// Converts a pixel position to an axis value.
        /// </summary>
        double ConvertBack(double val);

        /// <summary>
        /// Gets the actual minimum.
        /// </summary>
        double GetMin();

        /// <summary>
        /// Gets the actual maximum.
        /// </summary>
        double GetMax();

        void UpdateActualLimits(DataType? dataType, double min, double max, List<string> labels, List<double> values);
        void SetCustomConversion(Func<double, double, double, double> convert, Func<double, double, double, double> convertBack);
        double GetHeight(IRenderEngine engine, double maxWidth);
        void Layout(_Rect axisRect, _Rect plotRect);
        void Render(IRenderEngine engine);
        void RenderPolar(IRenderEngine engine, IRadarChart chart);
        string FormatValue(double val);
        List<double> GetValues();
        _Style GetGroupStyle();
        void SetGroupStyle(_Style style);
    }

    /// <summary>
    /// Layout details of an axis (an interface in spite of its name).
    /// </summary>
    public interface AxisBase
    {
        double MarginLeft { get; }
        double MarginRight { get; }
        double MarginTop { get; }
        double MarginBottom { get; }
        bool HasHeader { get; }
        ICustomFormatter Formatter { get; }
        bool RoundLimits { get; }
        double TitleAngle { get; }
    }

    /// <summary>
    /// Provides the group levels and ranges of a grouped axis.
    /// </summary>
    public interface IAxisGroupProvider
    {
        /// <summary>
        /// Gets the number of group levels for the range.
        /// </summary>
        int GetLevels(IRange range);

        /// <summary>
        /// Gets the group ranges of the level (1-based).
        /// </summary>
        IList<IRange> GetRanges(IRange range, int level);
    }

    /// <summary>
    /// Provides the header text of each group level.
    /// </summary>
    public interface IAxisGroupHeaderProvider
    {
        string GetHeader(int level);
    }

    /// <summary>
    /// A data source that formats axis values itself.
    /// </summary>
    public interface IFormatValue
    {
        string Format(double value);
    }

    /// <summary>
    /// A plot area of a chart laid out in rows and columns.
    /// </summary>
    public interface IPlotArea
    {
        string Name { get; }
        int Row { get; }
        int Column { get; }
        GridLength Width { get; }
        GridLength Height { get; }
        _Rect Rect { get; set; }
    }
}
