namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Specifies scrollbar behavior
    /// </summary>
    public enum RangeSliderScrollBehavior
    {
        /// <summary>
        /// No reaction for scrollbar.
        /// </summary>
        None,
        /// <summary>
        /// Only scrollbar thumb is draggable.
        /// </summary>
        Thumb,
        /// <summary>
        /// Scrollbar and thumb is draggable.
        /// </summary>
        Range,
        /// <summary>
        /// The whole track scrolls the range.
        /// </summary>
        Track
    }
}
