namespace C1.Chart.Annotation
{
    /// <summary>
    /// Represents the interface that has the annotation layer.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IAnnotationLayer
    {
        /// <summary>
        /// Gets the annotation collection.
        /// </summary>
        [C1.Win.Chart.Localization.C1Description("Annotation.IAnnotationLayer.Annotations", "Gets the annotation collection.")]
        System.Collections.ObjectModel.ObservableCollection<IAnnotationBase> Annotations
        {
            // Get-only, so callers can add or remove annotations but cannot swap the collection
            // itself; being observable, its changes raise notifications.
            get;
        }
    }
}
