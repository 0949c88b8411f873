namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the base settings of the shape annotations.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IShape : IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the text of shape annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IShape.Content", "Gets or sets the text of shape annotation.")]
        string Content { get; set; }
    }

}
