namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the settings of Circle annotation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface ICircle : IShape, IAnnotationBase, IStyleProvider
    {
        /// <summary>
        /// Gets or sets the radius of circle annotation.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.ICircle.Radius", "Gets or sets the radius of circle annotation.")]
        double Radius { get; set; }
    }
}
