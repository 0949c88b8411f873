namespace C1.Win.Ribbon
{
    /// <summary>
    /// Specifies the position of the text and the image of a ribbon item relative to each other.
    /// </summary>
    public enum TextImageRelation
    {
        /// <summary>The position depends on the size the item takes: image above text when large, before it when small.</summary>
        Automatic = 0,
        /// <summary>The image is drawn before the text.</summary>
        ImageBeforeText = 1,
        /// <summary>The image and the text share the same space; only the image is shown.</summary>
        Overlay = 2,
    }
}
