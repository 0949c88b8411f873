namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies the side of the ribbon a toolbar is docked to.
    /// </summary>
    public enum ToolBarHorizontalAlignment
    {
        /// <summary>The toolbar is docked to the left.</summary>
        Left = 0,
        /// <summary>The toolbar is docked to the right.</summary>
        Right = 1,
    }
}
