namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the image annotation.
    /// </summary>
    public interface IImage : IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the source of image annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IImage.SourceImage", "Gets or sets the source of image annotation.")]
        object SourceImage { get; set; }

        /// <summary>
        /// Gets or sets the width of image annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IImage.Width", "Gets or sets the width of image annotation.")]
        double Width { get; set; }

        /// <summary>
        /// Gets or sets the height of image annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IImage.Height", "Gets or sets the height of image annotation.")]
        double Height { get; set; }
    }
}
