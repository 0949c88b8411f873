namespace C1.Chart
{
    /// <summary>
    /// An area of the chart that can be hit by the mouse.
    /// </summary>
    public interface IHitArea
    {
        /// <summary>
        /// Gets or sets extra user information associated with the area.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Checks whether the point lies inside the area.
        /// </summary>
        bool Contains(_Point pt);

        /// <summary>
        /// Gets the distance from the point to the area (NaN coordinates measure along the other axis only).
        /// </summary>
        double Distance(_Point pt);
    }

    /// <summary>
    /// Specifies how the value of an element size is taken.
    /// </summary>
    public enum ElementSizeType
    {
        /// <summary>
        /// The value is in pixels.
        /// </summary>
        Pixel,
        /// <summary>
        /// The value is a percentage of the available size.
        /// </summary>
        Percentage
    }
}
