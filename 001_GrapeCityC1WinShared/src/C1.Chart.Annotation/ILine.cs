namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of the Line annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ILine : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the start point of line annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.ILine.Start", "Gets or sets the start point of line annotation.")]
        _Point Start { get; set; }

        /// <summary>
        /// Gets or sets the end point of line annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.ILine.End", "Gets or sets the end point of line annotation.")]
        _Point End { get; set; }
    }
}
