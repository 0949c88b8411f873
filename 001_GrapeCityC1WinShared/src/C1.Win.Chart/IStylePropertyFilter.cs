namespace C1.Win.Chart
{
    /// <summary>
    /// A style that tells which of its properties are in use and should be serialized.
    /// </summary>
    public interface IStylePropertyFilter
    {
        /// <summary>
        /// Returns whether the property with the given name should be serialized.
        /// </summary>
        bool ShouldSerialize(string propertyName);
    }
}
