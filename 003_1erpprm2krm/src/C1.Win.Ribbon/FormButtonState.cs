namespace C1.Win.Ribbon
{
    /// <summary>
    /// The state a caption button (minimize, maximize, close, help) is drawn in.
    /// </summary>
    internal enum FormButtonState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        /// <summary>
        /// Used both for disabled buttons and for any button while the form is inactive.
        /// </summary>
        Inactive = 3,
    }
}
