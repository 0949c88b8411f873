namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies how the ribbon shows its groups.
    /// </summary>
    public enum ViewMode
    {
        /// <summary>The classic ribbon: large and small items in groups.</summary>
        Full = 0,
        /// <summary>A single row of small items.</summary>
        Simplified = 1,
    }
}
