namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of the Polygon annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IPolygon : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets the collection of points of the polygon annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IPolygon.Points", "Gets the collection of points of the polygon annotation.")]
        System.Collections.Generic.List<_Point> Points { get; }

        /// <summary>
        /// Gets or sets a location where the center of the content should be. If this is null as its default value, will automatically locate the content.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IPolygon.ContentCenter", "Gets or sets a location where the center of the content should be. If this is null as its default value, will automatically locate the content.")]
        _Point? ContentCenter { get; set; }
    }
}
