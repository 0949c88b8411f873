namespace C1.Chart
{
    /// <summary>
    /// Represents a named range.
    /// </summary>
    public interface IRange
    {
        /// <summary>
        /// A string containing the name of the range / bucket.
        /// </summary>
        string Name {get;set; }

        /// <summary>
        /// The minimum (inclusive) value of the range / bucket.
        /// </summary>
        double Min { get; set; }

        /// <summary>
        /// The maximum (exclusive) value of the range / bucket.
        /// </summary>
        double Max { get; set; }
    }
}
