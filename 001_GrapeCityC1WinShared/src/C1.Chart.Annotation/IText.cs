namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the text annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IText : IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the text of the annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IText.Content", "Gets or sets the text of the annotation.")]
        string Content
        {
            // IText does not extend IShape, so this Content is separate from IShape.Content even
            // though the names match.
            get; set;
        }

    }
}
