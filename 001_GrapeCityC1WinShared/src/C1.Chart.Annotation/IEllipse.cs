namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of the Ellipse annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IEllipse : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the width of ellipse annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IEllipse.Width", "Gets or sets the width of ellipse annotation.")]
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of ellipse annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IEllipse.Height", "Gets or sets the height of ellipse annotation.")]
        double Height { get; set; }

    }
}
