namespace C1.Win.Input
{
    /// <summary>
    /// The look of a <see cref="C1Button"/>.
    /// </summary>
    public enum ButtonType
    {
        /// <summary>The standard button.</summary>
        Default,
        /// <summary>A button in the accent colour, for the main action.</summary>
        Accent,
        /// <summary>A button without background and border until the mouse is over it.</summary>
        Subtle
    }

    /// <summary>
    /// The element of a <see cref="C1Button"/>, which has a look.
    /// </summary>
    internal interface ButtonStateBase : IPressableElement
    {
        ButtonType ButtonType { get; set; }
    }
}
