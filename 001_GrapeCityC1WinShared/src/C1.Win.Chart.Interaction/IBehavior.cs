namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// The base interface for interaction (behavior) classes.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IBehavior
    {
        /// <summary>
        /// The associated FlexChart control.
        /// </summary>
        FlexChart Chart { get; set; }
        /// <summary>
        /// The attach and detach hooks take no arguments; the control is reached through Chart.
        /// </summary>
        void OnAttach();
        void OnDetach();
    }
}
