namespace C1.Chart
{
    /// <summary>
    /// Implements public API for styling objects. All "various" styles of the chart and chart relates
    /// objects are available via this interface.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IStyleProvider
    {
        /// <summary>
        /// Calling GetStyle() with no argument passes null as the name.
        /// </summary>
        _Style GetStyle(string name = null);
        /// <summary>
        /// Here name has no default, so callers must always pass it, even if it is null.
        /// </summary>
        void SetStyle(_Style style, string name);
    }
}
