namespace C1.Win.Input
{
    /// <summary>
    /// Specifies how the thumbs move when the mouse is pressed on the track outside them.
    /// </summary>
    public enum RangeSliderScrollBehavior
    {
        /// <summary>The nearest thumb moves by LargeChange towards the mouse.</summary>
        Thumb,
        /// <summary>The nearest thumb jumps to the mouse and follows it while the button is down.</summary>
        ThumbDirect,
        /// <summary>The whole range moves by LargeChange towards the mouse.</summary>
        Range
    }
}
