namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the base interface of annotations.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IAnnotationBase : IStyleProvider
    {
        /// <summary>
        /// Gets or sets the attachment of the annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.Attachment", "Gets or sets the attachment of the annotation.")]
        AnnotationAttachment Attachment
        {
            // PointIndex and SeriesIndex apply only under DataIndex, where Location may be null,
            // so changing Attachment changes which members position the annotation.
            get; set;
        }

        /// <summary>
        /// Gets or sets the position of annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.Position", "Gets or sets the position of annotation.")]
        AnnotationPosition Position
        {
            // Center is 0, so it is the value left when no Top, Bottom, Left or Right bit is set;
            // Top | Right gives 9.
            get; set;
        }

        /// <summary>
        /// Gets or sets the location of annotation.
        /// </summary>
        /// <remarks>
        /// This may be null when the attachment is DataIndex.
        /// </remarks>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.Location", "Gets or sets the location of annotation.")]
        _Point Location
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the data point index of the annotation. Applies only when the property is set to DataIndex.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.PointIndex", "Gets or sets the data point index of the annotation. Applies only when the property is set to DataIndex.")]
        int PointIndex
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the data series index of the annotation. Applies only when the is set to DataIndex.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.SeriesIndex", "Gets or sets the data series index of the annotation. Applies only when the is set to DataIndex.")]
        int SeriesIndex
        {
            // Together with PointIndex this names one data point; outside DataIndex attachment
            // neither index applies.
            get; set;
        }


        /// <summary>
        /// Gets or sets the tooltip of the annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.TooltipText", "Gets or sets the tooltip of the annotation.")]
        string TooltipText
        {
            get; set;
        }

        /// <summary>
        /// Gets the size of the annotation.
        /// </summary>
        _Size GetSize();

        /// <summary>
        /// Gets the bounding box in pixel coordinates.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationBase.Bounds", "Gets the bounding box in pixel coordinates.")]
        _Rect Bounds { get; }

        /// <summary>
        /// Calculates the distance from the given position to the bounding box.
        /// </summary>
        double Distance(double x, double y);
    }

}
