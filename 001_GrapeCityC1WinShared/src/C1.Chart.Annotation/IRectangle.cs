namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of the Rectangle annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IRectangle : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the width of rectangle annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IRectangle.Width", "Gets or sets the width of rectangle annotation.")]
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of rectangle annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IRectangle.Height", "Gets or sets the height of rectangle annotation.")]
        double Height { get; set; }
    }
}
