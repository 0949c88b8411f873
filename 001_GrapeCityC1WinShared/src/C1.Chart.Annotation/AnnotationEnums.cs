namespace C1.Chart.Annotation
{
    /// <summary>
    /// Specifies how the annotation is attached to the chart.
    /// </summary>
    public enum AnnotationAttachment
    {
        DataIndex,
        DataCoordinate,
        Relative,
        Absolute
    }

    /// <summary>
    /// Specifies the position of the annotation relative to its location.
    /// </summary>
    public enum AnnotationPosition
    {
        /// <summary>
        /// Nonzero values are single bits, so sides can be combined: Top | Left gives 5.
        /// </summary>
        Center = 0,
        Top = 1,
        Bottom = 2,
        Left = 4,
        Right = 8
    }
}
