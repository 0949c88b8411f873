namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of Square annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ISquare : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the length of the square annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.ISquare.Length", "Gets or sets the length of the square annotation.")]
        double Length { get; set; }
    }
}
