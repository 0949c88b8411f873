namespace C1.Chart
{
    /// <summary>
    /// Defines an object capable of converting colors into styles.
    /// </summary>
    /// <remarks>
    /// This interface allows to adjust colors used by object implementing it.
    /// Conversion happens each time when materialized style is available but new color is set.
    /// <para>
    /// For example, if we want to adjust colors of bars (declared by PointBrush property) as opacity is changed
    /// 
    /// <code><![CDATA[
    /// class MyChart : FlexChart
    /// {
    ///     protected object Convert(ISeries series, object o, string name)
    ///     {
    ///         if (name == "Style.fill")
    ///         {
    ///             var brush = o as System.Windows.Media.SolidColorBrush;
    ///             var alpha =  brush != null ? series.GetStyle("fill-opacity", "1") : "1";
    ///             double opacity;
    ///             if (double.TryParse(alpha, NumberStyles.Float, CultureInfo.InvariantCulture, out opacity) &amp;&amp;
    ///                 opacity != 1.0)
    ///             {
    ///                 var c = brush.Color;
    ///                 brush.Color = System.Windows.Media.Color.FromArgb((byte)(opacity * 255), c.R, c.G, c.B);
    ///             }
    ///         }
    ///         return o;
    ///     }
    /// }
    /// ]]></code>
    /// </para>
    /// </remarks>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IStyleConverter
    {
        /// <summary>
        /// This method is called to convert a color to the corresponding style.
        /// </summary>
        /// <param name="provider">The style provider to which conversion is applied.</param>
        /// <param name="style"></param>
        /// <param name="name">The style name.</param>
        /// <returns>The style converted.</returns>
        _Style Convert(IStyleProvider provider, _Style style, string name);
    }
}
